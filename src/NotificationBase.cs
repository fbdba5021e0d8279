/*
 * Implements a base for toolbox notifications whose displayed texts are held by a mailbox agent
 * rather than by the object itself. Load posts the load parameters to two parameter mailboxes,
 * runs the subclass's checkTriggering and buildHtml, looks up a localized title and body, and
 * posts one AddonStateRecord to the addonState agent. The interface properties read that record
 * back with a blocking PostAndReply, and fall back to empty text or the current UTC time until a
 * record exists. HandleCallbackAsync fetches the stored V3 parameters, runs the subclass's
 * handleAction, and sends any unsuccessful outcome or exception to logging and telemetry. The many
 * small FSharpFunc classes are the functions these steps hand to Choice.bind, Option.map and
 * Option.iterate, async building and printf-style formatting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using FSharpx.Control;

using AddOn.Interfaces.V1;
using Addon.Interfaces.V3;
using static Addon.Common.Utilities;
using static Addon.Common.UtilitiesV1;
using static Addon.Common.UtilitiesV3;

[CompilationMapping(SourceConstructFlags.Module)]
public static partial class NotificationBase
{
    //..................................................
    //
    // Stores and maintains specific notification state
    //
    //..................................................
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpMailboxProcessor<LoadParameterMsgsV3> parameterState
    {
        // Each read returns Diagnostics.AgentHost.ParameterMailbox. Load posts LoadParametersV3 to
        // it, and Status and HandleCallbackAsync later query it with GetAdapters messages, so
        // those reads find parameters only after a Load message has been posted.
        get
        {
            return Diagnostics.AgentHost.ParameterMailbox;
        }
    }

    /// <summary>
    /// Orders two records by title, short description, toast description, toast title and then
    /// display date, returning the first nonzero result. Html is left out because CompareTo
    /// compares it before calling here. Strings use ordinal comparison, so "B" sorts before "a"
    /// because 66 &lt; 97.
    /// </summary>
    internal static int CompareAddonStateRecords(NotificationBase.AddonStateRecord @this, NotificationBase.AddonStateRecord obj, Unit unitVar)
    {
        int num = string.CompareOrdinal(@this.titleText, obj.titleText);
        if (num != 0)
            return num;
        num = string.CompareOrdinal(@this.shortDescriptionText, obj.shortDescriptionText);
        if (num != 0)
            return num;
        num = string.CompareOrdinal(@this.toastDescriptionText, obj.toastDescriptionText);
        if (num != 0)
            return num;
        num = string.CompareOrdinal(@this.toastTitleText, obj.toastTitleText);
        if (num != 0)
            return num;
        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTime>(LanguagePrimitives.GenericComparer, @this.displayDateValue, obj.displayDateValue);
    }

    /// <summary>
    /// Uses the same field order as CompareAddonStateRecords, but compares the display dates with
    /// the supplied comparer instead of F#'s generic one; this serves the IStructuralComparable
    /// path.
    /// </summary>
    internal static int CompareAddonStateRecordsWithComparer(IComparer comp, NotificationBase.AddonStateRecord @this, NotificationBase.AddonStateRecord objTemp, Unit unitVar)
    {
        int num = string.CompareOrdinal(@this.titleText, objTemp.titleText);
        if (num != 0)
            return num;
        num = string.CompareOrdinal(@this.shortDescriptionText, objTemp.shortDescriptionText);
        if (num != 0)
            return num;
        num = string.CompareOrdinal(@this.toastDescriptionText, objTemp.toastDescriptionText);
        if (num != 0)
            return num;
        num = string.CompareOrdinal(@this.toastTitleText, objTemp.toastTitleText);
        if (num != 0)
            return num;
        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTime>(comp, @this.displayDateValue, objTemp.displayDateValue);
    }

    /// <summary>
    /// Folds the six fields into one hash, from the display date through to the HTML, which is the
    /// reverse of their declared order. Each step computes constant + fieldHash + (hash &lt;&lt; 6)
    /// + (hash &gt;&gt; 2), and a null string contributes 0. Because hash starts at 0, the first
    /// step reduces to constant + dateHash.
    /// </summary>
    internal static int HashAddonStateRecord(IEqualityComparer comp, NotificationBase.AddonStateRecord @this, Unit unitVar)
    {
        int hash = 0;
        hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, @this.displayDateValue) + ((hash << 6) + (hash >> 2)));
        // String contributions come from string.GetHashCode, which agrees with the ordinal
        // string.Equals used by Equals, so records that Equals treats as equal get equal string
        // terms.
        hash = -1640531527 + ((@this.toastTitleText != null ? @this.toastTitleText.GetHashCode() : 0) + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + ((@this.toastDescriptionText != null ? @this.toastDescriptionText.GetHashCode() : 0) + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + ((@this.shortDescriptionText != null ? @this.shortDescriptionText.GetHashCode() : 0) + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + ((@this.titleText != null ? @this.titleText.GetHashCode() : 0) + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + ((@this.htmlContent != null ? @this.htmlContent.GetHashCode() : 0) + ((hash << 6) + (hash >> 2)));
        return hash;
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static AutoCancelAgent<NotificationBase.AddonState> addonState
    {
        get
        {
            // This agent holds the current AddonStateRecord. ApplyNotificationStateFunc writes to
            // it through this property, and every text property and DisplayDate of
            // ToolboxNotificationBase read from it through this property.
            return Diagnostics.AgentHost.AddonStateAgent;
        }
    }

    /// <summary>
    /// One turn of the state agent's loop. The returned async waits for the next message while
    /// holding the current state in strings, and StateReplyHandler calls back here with the next
    /// state, so the loop recurses once per message. Delay defers the receive until the async
    /// actually runs.
    /// </summary>
    internal static FSharpAsync<TResult> RunStateAgent<TResult>(FSharpMailboxProcessor<NotificationBase.AddonState> inbox, FSharpOption<NotificationBase.AddonStateRecord> strings)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<TResult>(new NotificationBase.ReceiveStateDelay<TResult>(inbox, strings));
    }

    /// <summary>
    /// Maps the locale language to a text direction. The language is lower-cased with the invariant
    /// culture, so "AR" or "He" yield "rtl". Anything else yields "ltr" because the comparison is
    /// exact; "en" and "ar-SA" both give "ltr". A null language throws at ToLowerInvariant.
    /// </summary>
    public static string textDirection(LoadParametersV3 loadParameters)
    {
        IReaverAdapter.V1.LocaleV1 locale = loadParameters.reaverAdapter.GetLocale();
        string language = locale.language.ToLowerInvariant();
        if (string.Equals(language, "ar") || string.Equals(language, "he"))
            return "rtl";
        return "ltr";
    }

    /// <summary>
    /// Searches the manifest resource names for the first one that ends with resourceName, using an
    /// ordinal, case-sensitive match, and reads only that resource. OptionToChoice receives a
    /// DoNotTrigger carrying "failure_missing_resource" and the requested name as the alternative
    /// when nothing matches. For example, "Body.html" matches "Addon.Resources.Body.html".
    /// </summary>
    [CompilationArgumentCounts(new int[] {1, 1})]
    public static FSharpChoice<string, ChoiceMessage> loadResource(string resourceName, Assembly assembly)
    {
        return OptionToChoice<ChoiceMessage, string>(
            ChoiceMessage.NewDoNotTrigger(new Tuple<string, FSharpOption<string>>("failure_missing_resource", FSharpOption<string>.Some(resourceName))),
            OptionModule.Map<string, string>(new NotificationBase.ResourceReaderFunc(assembly), ArrayModule.TryFind<string>(new NotificationBase.ResourceNameMatcher(resourceName), assembly.GetManifestResourceNames())));
    }

    /// <summary>
    /// Reads a whole embedded resource as text, and the using block disposes the reader and the
    /// stream. The name must be an exact manifest name. GetManifestResourceStream returns null for
    /// an unknown name, and the StreamReader constructor then throws ArgumentNullException.
    /// loadResource passes only names taken from GetManifestResourceNames.
    /// </summary>
    public static string readResource(string resourceName, Assembly assembly)
    {
        using (System.IO.StreamReader reader = new System.IO.StreamReader(assembly.GetManifestResourceStream(resourceName)))
            return reader.ReadToEnd();
    }

    /// <summary>
    /// Turns the optional app state data store adapter into a Choice. The missing case is paired
    /// with a DoNotTrigger whose reason is "appstate_datastore_missing" and whose detail is None.
    /// </summary>
    public static FSharpChoice<IAppStateDataStoreAdapterV1, ChoiceMessage> getAppstate(LoadParametersV3 loadParameters)
    {
        return OptionToChoice<ChoiceMessage, IAppStateDataStoreAdapterV1>(
            ChoiceMessage.NewDoNotTrigger(new Tuple<string, FSharpOption<string>>("appstate_datastore_missing", (FSharpOption<string>)null)),
            loadParameters.appStateDataStoreAdapter);
    }

    /// <summary>
    /// Load throws this exception. It carries the notification that failed, so a catcher can read
    /// that notification's Id and Version.
    /// </summary>
    [Serializable]
    public sealed class NotificationException : Exception
    {
        public IToolboxCustomNotificationV3 notification;

        /// <summary>
        /// A None inner option becomes a null InnerException, and Some supplies the wrapped
        /// exception.
        /// </summary>
        public NotificationException(IToolboxCustomNotificationV3 notification, string message, FSharpOption<Exception> inner)
            : base(message, inner == null ? null : inner.Value)
        {
            this.notification = notification;
        }
    }

    /// <summary>
    /// Logs and reports an unsuccessful handleAction outcome. Precondition: arg must be Choice2Of2,
    /// because the first step casts without a check and a Choice1Of2 would throw
    /// InvalidCastException. HandleCallbackBodyFunc calls this only after it has tested for that
    /// case. Except goes only to exception telemetry, while Action and DoNotTrigger go to action
    /// telemetry with no property map.
    /// </summary>
    internal static void ReportActionOutcome(
        FSharpFunc<string, Unit> logger,
        FSharpFunc<string, FSharpFunc<FSharpOption<string>, FSharpFunc<FSharpOption<FSharpMap<string, string>>, Unit>>> telemetryAction,
        FSharpFunc<Exception, FSharpFunc<string, Unit>> telemetryException,
        FSharpChoice<Unit, ChoiceMessage> arg,
        Unit unitVar)
    {
        FSharpChoice<Unit, ChoiceMessage>.Choice2Of2 choice2Of2 = (FSharpChoice<Unit, ChoiceMessage>.Choice2Of2)arg;
        ChoiceMessage choiceMessage = choice2Of2.Item;
        if (choiceMessage is ChoiceMessage.Except)
        {
            ChoiceMessage.Except choiceMessageExcept = (ChoiceMessage.Except)choiceMessage;
            // Item2 is the message text and Item1 is the exception. Exception telemetry receives
            // both before the log line is written.
            string str = choiceMessageExcept.Item.Item2;
            Exception exception = choiceMessageExcept.Item.Item1;
            FSharpFunc<Exception, string>.InvokeFast<Unit>(telemetryException, exception, str);
            FSharpFunc<string, FSharpFunc<string, string>> fsharpFunc = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s: %s"));
            // The log line joins the message and exception.ToString() with ": ". A message "x"
            // logs as "x: " followed by the full exception text, including its stack trace.
            logger.Invoke(FSharpFunc<string, string>.InvokeFast<string>(new NotificationBase.CurryStringWrapperFour(fsharpFunc), str, exception.ToString()));
            return;
        }
        if (choiceMessage is ChoiceMessage.Action)
        {
            ChoiceMessage.Action action = (ChoiceMessage.Action)choiceMessage;
            FSharpOption<string> label = action.Item.Item2;
            AddonActionStrings addonActionStrings = action.Item.Item1;
            // Without a label the log line is just the action's ToString(). With the label "ok" it
            // becomes the action text followed by ": ok".
            if (label == null)
            {
                logger.Invoke(((object)addonActionStrings).ToString());
            }
            else
            {
                FSharpFunc<string, FSharpFunc<string, string>> fsharpFunc = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s: %s"));
                logger.Invoke(FSharpFunc<string, string>.InvokeFast<string>(new NotificationBase.CurryStringWrapperFive(fsharpFunc), ((object)addonActionStrings).ToString(), label.Value));
            }
            // Action telemetry uses the action's ToString() as the action name, passes the label
            // option unchanged, and passes None for the properties.
            FSharpFunc<string, FSharpOption<string>>.InvokeFast<FSharpOption<FSharpMap<string, string>>, Unit>(telemetryAction, ((object)addonActionStrings).ToString(), label, (FSharpOption<FSharpMap<string, string>>)null);
            return;
        }
        // Reached when the message is neither Except nor Action; any case other than DoNotTrigger
        // would make this cast throw InvalidCastException.
        ChoiceMessage.DoNotTrigger choiceMessageDoNotTrigger = (ChoiceMessage.DoNotTrigger)choiceMessage;
        string reason = choiceMessageDoNotTrigger.Item.Item1;
        FSharpOption<string> detail = choiceMessageDoNotTrigger.Item.Item2;
        if (detail == null)
        {
            logger.Invoke(reason);
        }
        else
        {
            // This format has a space before the colon. Reason "r" with detail "d" therefore logs
            // as "r : d", unlike the "%s: %s" used for actions and exceptions.
            FSharpFunc<string, FSharpFunc<string, string>> fsharpFunc = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s : %s"));
            logger.Invoke(FSharpFunc<string, string>.InvokeFast<string>(new NotificationBase.CurryStringWrapperThree(fsharpFunc), reason, detail.Value));
        }
        // The DoNotTrigger reason doubles as the telemetry action name, and its detail option
        // becomes the label.
        FSharpFunc<string, FSharpOption<string>>.InvokeFast<FSharpOption<FSharpMap<string, string>>, Unit>(telemetryAction, reason, detail, (FSharpOption<FSharpMap<string, string>>)null);
    }

    /// <summary>
    /// Immutable record of the six values a triggered notification shows: HTML, title, short
    /// description, toast description, toast title and display date. Equality, hashing and ordering
    /// are all structural over these fields, and strings are compared ordinally.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class AddonStateRecord : IEquatable<NotificationBase.AddonStateRecord>, IStructuralEquatable, IComparable<NotificationBase.AddonStateRecord>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The backing fields are internal, so the interface properties and comparison helpers of
        /// NotificationBase read them directly. Nothing in NotificationBase assigns them after the
        /// constructor.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string htmlContent;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string titleText;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string shortDescriptionText;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string toastDescriptionText;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string toastTitleText;

        /// <summary>
        /// When ApplyNotificationStateFunc builds the record, this value comes from
        /// TriggerInfo.DisplayDateValue.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal DateTime displayDateValue;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string Html
        {
            get
            {
                return htmlContent;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string Title
        {
            get
            {
                return titleText;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public string ShortDescription
        {
            get
            {
                return shortDescriptionText;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public string ToastDescription
        {
            get
            {
                return toastDescriptionText;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public string ToastTitle
        {
            get
            {
                return toastTitleText;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public DateTime DisplayDate
        {
            get
            {
                return displayDateValue;
            }
        }

        /// <summary>
        /// The parameter order matches the field indexes 0 to 5. ApplyNotificationStateFunc relies
        /// on this order when it passes the body twice and the title twice.
        /// </summary>
        public AddonStateRecord(
            string html,
            string title,
            string shortDescription,
            string toastDescription,
            string toastTitle,
            DateTime displayDate
          )
        {
            this.htmlContent = html;
            this.titleText = title;
            this.shortDescriptionText = shortDescription;
            this.toastDescriptionText = toastDescription;
            this.toastTitleText = toastTitle;
            this.displayDateValue = displayDate;
        }

        /// <summary>
        /// "%+A" prints the record structurally together with its field names.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<NotificationBase.AddonStateRecord, string>>(new PrintfFormat<FSharpFunc<NotificationBase.AddonStateRecord, string>, Unit, string, string, NotificationBase.AddonStateRecord>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders by Html first and hands the remaining fields to CompareAddonStateRecords. A null
        /// argument sorts after this record, returning 1. Example: with equal HTML, the titles
        /// "Alert" and "Blocked" return a negative number from the title comparison.
        /// </summary>
        public int CompareTo(NotificationBase.AddonStateRecord obj)
        {
            if (this == null)
                return obj == null ? 0 : -1;
            if (obj == null)
                return 1;
            int num;
            IComparer genericComparer = LanguagePrimitives.GenericComparer;
            num = string.CompareOrdinal(this.htmlContent, obj.htmlContent);
            if (num < 0)
                return num;
            if (num > 0)
                return num;
            return NotificationBase.CompareAddonStateRecords(this, obj, null);
        }

        /// <summary>
        /// Casts directly, so an argument that is not an AddonStateRecord throws
        /// InvalidCastException. A null argument takes the null path of the typed overload.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((NotificationBase.AddonStateRecord)obj);
        }

        /// <summary>
        /// Structural comparison in the same order as CompareTo, but the dates are compared with
        /// the supplied comparer. The cast at the top throws for arguments of another type.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            NotificationBase.AddonStateRecord inputTypes = (NotificationBase.AddonStateRecord)obj;
            if (this == null)
                return obj == null ? 0 : -1;
            if ((NotificationBase.AddonStateRecord)obj == null)
                return 1;
            int num = string.CompareOrdinal(this.htmlContent, inputTypes.htmlContent);
            if (num < 0)
                return num;
            if (num > 0)
                return num;
            return NotificationBase.CompareAddonStateRecordsWithComparer(comp, this, inputTypes, null);
        }

        /// <summary>
        /// Null-guarding entry point; HashAddonStateRecord does the field mixing.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this == null)
                return 0;
            return NotificationBase.HashAddonStateRecord(comp, this, null);
        }

        /// <summary>
        /// Uses F#'s generic equality comparer, which keeps GetHashCode consistent with the typed
        /// Equals.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Checks the fields in declared order and stops at the first difference. Strings use
        /// ordinal string.Equals, so two nulls are equal, and the date uses the supplied comparer.
        /// Null or another type returns false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this == null)
                return obj == null;
            NotificationBase.AddonStateRecord inputTypes = obj as NotificationBase.AddonStateRecord;
            if (inputTypes == null)
                return false;
            if (string.Equals(this.htmlContent, inputTypes.htmlContent))
            {
                if (string.Equals(this.titleText, inputTypes.titleText))
                {
                    if (string.Equals(this.shortDescriptionText, inputTypes.shortDescriptionText))
                    {
                        if (string.Equals(this.toastDescriptionText, inputTypes.toastDescriptionText))
                        {
                            if (string.Equals(this.toastTitleText, inputTypes.toastTitleText))
                                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<DateTime>(comp, this.displayDateValue, inputTypes.displayDateValue);
                            else
                                return false;
                        }
                        else
                            return false;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Same checks as the comparer overload, except that the date uses F#'s ER equality.
        /// DateTime equality compares ticks and ignores Kind, so a UTC value and a Local value with
        /// the same ticks count as equal.
        /// </summary>
        public bool Equals(NotificationBase.AddonStateRecord obj)
        {
            if (this == null)
            {
                if (obj != null)
                    return false;
                return true;
            }
            else
                if (obj == null)
                    return false;
            if (string.Equals(this.htmlContent, obj.htmlContent))
            {
                if (string.Equals(this.titleText, obj.titleText))
                {
                    if (string.Equals(this.shortDescriptionText, obj.shortDescriptionText))
                    {
                        if (string.Equals(this.toastDescriptionText, obj.toastDescriptionText))
                        {
                            if (string.Equals(this.toastTitleText, obj.toastTitleText))
                                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<DateTime>(this.displayDateValue, obj.displayDateValue);
                            else
                                return false;
                        }
                        else
                            return false;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns false, without throwing, for null and for objects of any other type.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            NotificationBase.AddonStateRecord anotherFailureType = obj as NotificationBase.AddonStateRecord;
            if (anotherFailureType != null)
                return this.Equals(anotherFailureType);
            return false;
        }
    }

    /// <summary>
    /// Message type of the state agent. SetState carries a new record to store, and GetState
    /// carries the reply channel that a reader blocks on. Tag is 0 for SetState and 1 for GetState,
    /// and the equality and hashing below dispatch on the runtime case.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class AddonState : IEquatable<NotificationBase.AddonState>, IStructuralEquatable
    {
        /// <summary>
        /// The internal constructor keeps new cases from being declared outside this assembly.
        /// </summary>
        [DebuggerNonUserCode]
        internal AddonState()
        {
        }

        /// <summary>
        /// Builds the message that replaces the agent's stored record. The record is stored as
        /// given, including null.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static NotificationBase.AddonState NewSetState(NotificationBase.AddonStateRecord item)
        {
            return new NotificationBase.AddonState.SetState(item);
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsSetState
        {
            [DebuggerNonUserCode]
            get
            {
                return this is AddonState.SetState;
            }
        }

        /// <summary>
        /// Builds a read request. The agent answers on item with its current option, which is None
        /// before the first SetState.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static NotificationBase.AddonState NewGetState(FSharpAsyncReplyChannel<FSharpOption<NotificationBase.AddonStateRecord>> item)
        {
            return new NotificationBase.AddonState.GetState(item);
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsGetState
        {
            [DebuggerNonUserCode]
            get
            {
                return this is AddonState.GetState;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                // Derived from the runtime type rather than stored, so any instance that is not
                // GetState reports 0.
                return this is AddonState.GetState ? 1 : 0;
            }
        }

        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            // Supplies the text the debugger shows through DebuggerDisplay.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<NotificationBase.AddonState, string>>(new PrintfFormat<FSharpFunc<NotificationBase.AddonState, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<NotificationBase.AddonState, string>>(new PrintfFormat<FSharpFunc<NotificationBase.AddonState, string>, Unit, string, string, NotificationBase.AddonState>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Mixes the case tag into the payload hash using the same constant and shifts as the
        /// record hash. For SetState the tag term (0 &lt;&lt; 6) + (0 &gt;&gt; 2) is 0, so the
        /// result is constant + recordHash. For GetState the tag term is (1 &lt;&lt; 6) + (1
        /// &gt;&gt; 2) = 64.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this == null)
                return 0;
            AddonState.SetState setState = this as AddonState.SetState;
            if (setState != null)
            {
                int tag = 0;
                return -1640531527 + (setState.item.GetHashCode(comp) + ((tag << 6) + (tag >> 2)));
            }
            // Any instance that is not SetState is cast to GetState here.
            AddonState.GetState getState = (AddonState.GetState)this;
            int getTag = 1;
            return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpAsyncReplyChannel<FSharpOption<NotificationBase.AddonStateRecord>>>(comp, getState.item) + ((getTag << 6) + (getTag >> 2)));
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Two messages are equal only when they are the same case with equal payloads. Records are
        /// compared structurally with the given comparer, and reply channels by generic equality. A
        /// null obj or another type returns false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                NotificationBase.AddonState anotherFailureType = obj as NotificationBase.AddonState;
                if (anotherFailureType != null)
                {
                    // The tags are recomputed from the runtime types; once they match, the payload
                    // casts below cannot fail.
                    int num1 = this is AddonState.GetState ? 1 : 0;
                    int num2 = anotherFailureType is AddonState.GetState ? 1 : 0;
                    if (num1 == num2)
                    {
                        NotificationBase.AddonState addonState1 = this;
                        NotificationBase.AddonState addonState2 = anotherFailureType;
                        if (addonState1 is AddonState.SetState)
                        {
                            return ((AddonState.SetState)addonState1).item.Equals((object)((AddonState.SetState)addonState2).item, comp);
                        }
                        AddonState.GetState inputTypes1 = (AddonState.GetState)addonState1;
                        AddonState.GetState inputTypes2 = (AddonState.GetState)addonState2;
                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpAsyncReplyChannel<FSharpOption<NotificationBase.AddonStateRecord>>>(comp, inputTypes1.item, inputTypes2.item);
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return obj == null;
        }

        /// <summary>
        /// Same logic as the comparer overload, but records use their typed Equals and reply
        /// channels use ER equality.
        /// </summary>
        public bool Equals(NotificationBase.AddonState obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num1 = this is AddonState.GetState ? 1 : 0;
                    int num2 = obj is AddonState.GetState ? 1 : 0;
                    if (num1 == num2)
                    {
                        NotificationBase.AddonState addonState1 = this;
                        NotificationBase.AddonState addonState2 = obj;
                        if (addonState1 is AddonState.SetState)
                        {
                            return ((AddonState.SetState)addonState1).item.Equals(((AddonState.SetState)addonState2).item);
                        }
                        AddonState.GetState inputTypes1 = (AddonState.GetState)addonState1;
                        AddonState.GetState inputTypes2 = (AddonState.GetState)addonState2;
                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpAsyncReplyChannel<FSharpOption<NotificationBase.AddonStateRecord>>>(inputTypes1.item, inputTypes2.item);
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return obj == null;
        }

        /// <summary>
        /// Returns false, without throwing, for null and for non-AddonState objects.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            NotificationBase.AddonState anotherFailureType = obj as NotificationBase.AddonState;
            if (anotherFailureType != null)
                return this.Equals(anotherFailureType);
            return false;
        }

        /// <summary>
        /// SetState case. Its item is readonly, so a message's payload cannot be swapped after the
        /// message is posted.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(NotificationBase.AddonState.SetStateDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class SetState : NotificationBase.AddonState
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly NotificationBase.AddonStateRecord item;

            [DebuggerNonUserCode]
            internal SetState(NotificationBase.AddonStateRecord item)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public NotificationBase.AddonStateRecord Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// GetState case. The agent replies on item once per message, and a reader blocked in
        /// PostAndReply waits for that reply.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(NotificationBase.AddonState.GetStateDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class GetState : NotificationBase.AddonState
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpAsyncReplyChannel<FSharpOption<NotificationBase.AddonStateRecord>> item;

            [DebuggerNonUserCode]
            internal GetState(FSharpAsyncReplyChannel<FSharpOption<NotificationBase.AddonStateRecord>> item)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public FSharpAsyncReplyChannel<FSharpOption<NotificationBase.AddonStateRecord>> Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Debugger proxy that exposes the SetState payload as Item.
        /// </summary>
        [SpecialName]
        internal class SetStateDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal NotificationBase.AddonState.SetState _obj;

            [DebuggerNonUserCode]
            public SetStateDebugView(NotificationBase.AddonState.SetState obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public NotificationBase.AddonStateRecord Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj.item;
                }
            }
        }

        /// <summary>
        /// Debugger proxy that exposes the GetState reply channel as Item.
        /// </summary>
        [SpecialName]
        internal class GetStateDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal NotificationBase.AddonState.GetState _obj;

            [DebuggerNonUserCode]
            public GetStateDebugView(NotificationBase.AddonState.GetState obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public FSharpAsyncReplyChannel<FSharpOption<NotificationBase.AddonStateRecord>> Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj.item;
                }
            }
        }
    }

    /// <summary>
    /// Entry function for a state agent. It starts the loop with None, so reads made before any
    /// SetState receive None.
    /// </summary>
    [Serializable]
    internal sealed class StateAgentStarter : FSharpFunc<FSharpMailboxProcessor<NotificationBase.AddonState>, FSharpAsync<Unit>>
    {
        [DebuggerNonUserCode]
        internal StateAgentStarter()
        {
        }

        public override FSharpAsync<Unit> Invoke(FSharpMailboxProcessor<NotificationBase.AddonState> inbox)
        {
            return NotificationBase.RunStateAgent<Unit>(inbox, (FSharpOption<NotificationBase.AddonStateRecord>)null);
        }
    }

    /// <summary>
    /// Handles one received message and returns the next turn of the loop.
    /// </summary>
    [Serializable]
    internal sealed class StateReplyHandler<TResult> : FSharpFunc<NotificationBase.AddonState, FSharpAsync<TResult>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpMailboxProcessor<NotificationBase.AddonState> inbox;
        /// <summary>
        /// The state as it was before the current message was processed.
        /// </summary>
        public FSharpOption<NotificationBase.AddonStateRecord> strings;

        [DebuggerNonUserCode]
        internal StateReplyHandler(FSharpMailboxProcessor<NotificationBase.AddonState> inbox, FSharpOption<NotificationBase.AddonStateRecord> strings)
        {
            this.inbox = inbox;
            this.strings = strings;
        }

        /// <summary>
        /// SetState replaces the state with Some(record) and sends no reply. GetState replies with
        /// the current state and keeps it unchanged. Both branches continue through RunStateAgent;
        /// no message ends the loop.
        /// </summary>
        public override FSharpAsync<TResult> Invoke(NotificationBase.AddonState message)
        {
            FSharpOption<NotificationBase.AddonStateRecord> copy;
            if (message is AddonState.SetState)
            {
                AddonState.SetState inputTypes = (AddonState.SetState)message;
                copy = FSharpOption<NotificationBase.AddonStateRecord>.Some(inputTypes.item);
            }
            else
            {
                AddonState.GetState inputTypes = (AddonState.GetState)message;
                FSharpAsyncReplyChannel<FSharpOption<NotificationBase.AddonStateRecord>> replyChannel = inputTypes.item;
                // The reply goes out before the next receive is set up, so a blocked reader is
                // released as soon as its own message is handled.
                replyChannel.Reply(strings);
                copy = strings;
            }
            return NotificationBase.RunStateAgent<TResult>(inbox, copy);
        }
    }

    /// <summary>
    /// Deferred body of RunStateAgent: it waits for one message and binds that message to a
    /// StateReplyHandler that holds the current state.
    /// </summary>
    [Serializable]
    internal sealed class ReceiveStateDelay<TResult> : FSharpFunc<Unit, FSharpAsync<TResult>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpMailboxProcessor<NotificationBase.AddonState> inbox;
        public FSharpOption<NotificationBase.AddonStateRecord> strings;

        [DebuggerNonUserCode]
        internal ReceiveStateDelay(FSharpMailboxProcessor<NotificationBase.AddonState> inbox, FSharpOption<NotificationBase.AddonStateRecord> strings)
        {
            this.inbox = inbox;
            this.strings = strings;
        }

        public override FSharpAsync<TResult> Invoke(Unit unitVar)
        {
            // Receive with a None timeout uses the mailbox's DefaultTimeout, which is infinite
            // unless someone changes it.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind<NotificationBase.AddonState, TResult>(this.inbox.Receive((FSharpOption<int>)null), new NotificationBase.StateReplyHandler<TResult>(inbox, strings));
        }
    }

    /// <summary>
    /// Passes one string argument on to an inner function; it is the second stage that
    /// IntStringCurryWrapper returns.
    /// </summary>
    [Serializable]
    internal sealed class CallbackStringWrapper : FSharpFunc<string, string>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, string> inner;

        [DebuggerNonUserCode]
        internal CallbackStringWrapper(FSharpFunc<string, string> inner)
        {
            this.inner = inner;
        }

        public override string Invoke(string arg)
        {
            return this.inner.Invoke(arg);
        }
    }

    /// <summary>
    /// Applies the int argument to a curried int-then-string function and wraps the remaining
    /// one-argument function in CallbackStringWrapper.
    /// </summary>
    [Serializable]
    internal sealed class IntStringCurryWrapper : FSharpFunc<int, FSharpFunc<string, string>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<int, FSharpFunc<string, string>> inner;

        [DebuggerNonUserCode]
        internal IntStringCurryWrapper(FSharpFunc<int, FSharpFunc<string, string>> inner)
        {
            this.inner = inner;
        }

        public override FSharpFunc<string, string> Invoke(int arg)
        {
            FSharpFunc<string, string> fsharpFunc1 = this.inner.Invoke(arg);
            return new NotificationBase.CallbackStringWrapper(fsharpFunc1);
        }
    }

    /// <summary>
    /// Applies the first string argument of a curried string-int-string function and wraps the
    /// remainder in IntStringCurryWrapper, so each argument is supplied by a separate Invoke.
    /// </summary>
    [Serializable]
    internal sealed class StringIntCurryWrapper : FSharpFunc<string, FSharpFunc<int, FSharpFunc<string, string>>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, FSharpFunc<int, FSharpFunc<string, string>>> inner;

        [DebuggerNonUserCode]
        internal StringIntCurryWrapper(FSharpFunc<string, FSharpFunc<int, FSharpFunc<string, string>>> inner)
        {
            this.inner = inner;
        }

        public override FSharpFunc<int, FSharpFunc<string, string>> Invoke(string arg)
        {
            FSharpFunc<int, FSharpFunc<string, string>> fsharpFunc1 = this.inner.Invoke(arg);
            return new NotificationBase.IntStringCurryWrapper(fsharpFunc1);
        }
    }

    /// <summary>
    /// Binds readResource to a fixed assembly so that Option.map can call it with only the name
    /// that ResourceNameMatcher found.
    /// </summary>
    [Serializable]
    internal sealed class ResourceReaderFunc : FSharpFunc<string, string>
    {
        public Assembly assembly;

        [DebuggerNonUserCode]
        internal ResourceReaderFunc(Assembly assembly)
        {
            this.assembly = assembly;
        }

        public override string Invoke(string r)
        {
            return NotificationBase.readResource(r, assembly);
        }
    }

    [Serializable]
    internal sealed partial class ResourceNameMatcher : FSharpFunc<string, bool>
    {
        public string resourceName;

        [DebuggerNonUserCode]
        internal ResourceNameMatcher(string resourceName)
        {
            this.resourceName = resourceName;
        }

        /// <summary>
        /// Predicate for ArrayModule.TryFind. It is an ordinal suffix test, so any manifest name
        /// ending in exactly these characters matches, and the first match in
        /// GetManifestResourceNames order wins.
        /// </summary>
        public override bool Invoke(string name)
        {
            return name.EndsWith(this.resourceName, StringComparison.Ordinal);
        }
    }

    /// <summary>
    /// Base class that concrete notifications derive from. A subclass supplies checkTriggering,
    /// handleAction and buildHtml. This class implements the interface around them with a fixed
    /// Rank, Level and Category, texts backed by the state agent, and status stored in the app
    /// state data store. The id and version given to the constructor appear in every log and
    /// telemetry call through the interface's Id and Version.
    /// </summary>
    [Serializable]
    [AbstractClass]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public abstract class ToolboxNotificationBase : IToolboxCustomNotificationV3
    {
        internal string notificationId;

        internal int notificationVersion;

        /// <summary>
        /// Stores the identity that the interface's Id and Version return; these values tag log
        /// messages and telemetry.
        /// </summary>
        protected ToolboxNotificationBase(string notificationId, int notificationVersion)
        {
            this.notificationId = notificationId;
            this.notificationVersion = notificationVersion;
        }

        /// <summary>
        /// Decides whether the notification shows. Choice1Of2 carries the TriggerInfo whose
        /// DisplayDateValue becomes the display date, and Choice2Of2 stops Load with that outcome.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 1})]
        public abstract FSharpChoice<TestInterfaces.TriggerInfo, ChoiceMessage> checkTriggering(LoadParametersV3 p0, IToolboxCustomNotificationV3 p1);

        /// <summary>
        /// HandleCallbackAsync calls this with the event name and argument pairs. Any Choice2Of2
        /// result is logged and sent to telemetry, and exceptions are caught there rather than
        /// rethrown.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 1, 1, 1})]
        public abstract FSharpChoice<Unit, ChoiceMessage> handleAction(string p0, IEnumerable<Tuple<string, string>> p1, LoadParametersV3 p2, IToolboxCustomNotificationV3 p3);

        /// <summary>
        /// Produces the HTML that Load stores. It receives the assembly that contains
        /// NotificationBase, which TranslateTitleFunc also uses for the translation lookups.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 1, 1, 1})]
        public abstract FSharpChoice<string, ChoiceMessage> buildHtml(LoadParametersV3 p0, IToolboxCustomNotificationV3 p1, Assembly p2, TestInterfaces.TriggerInfo p3);

        string IToolboxCustomNotificationV3.Id
        {
            get
            {
                return this.notificationId;
            }
        }

        int IToolboxCustomNotificationV3.Version
        {
            get
            {
                return this.notificationVersion;
            }
        }

        /// <summary>
        /// The same fixed rank applies to every notification derived from this class.
        /// </summary>
        int IToolboxCustomNotificationV3.Rank
        {
            get
            {
                return 208;
            }
        }

        DateTime IToolboxCustomNotificationV3.DisplayDate
        {
            get
            {
                // Each read sends its own GetState request and blocks until the agent replies.
                // Before a record is stored the date falls back to DateTime.UtcNow, so it differs
                // from one read to the next.
                FSharpOption<NotificationBase.AddonStateRecord> option = NotificationBase.addonState.PostAndReply<FSharpOption<NotificationBase.AddonStateRecord>>(new NotificationBase.GetStateChannelFunc(), (FSharpOption<int>)null);
                DateTime displayDate;
                if (option != null)
                {
                    FSharpOption<NotificationBase.AddonStateRecord> fsharpOption = option;
                    displayDate = fsharpOption.Value.displayDateValue;
                }
                else
                    displayDate = DateTime.UtcNow;
                return displayDate;
            }
        }

        string IToolboxCustomNotificationV3.Title
        {
            get
            {
                // Falls back to string.Empty when no record is stored. All the Get*StateFunc
                // classes build the same GetState message, so each read fetches the whole record
                // and keeps one field.
                FSharpOption<NotificationBase.AddonStateRecord> option = NotificationBase.addonState.PostAndReply<FSharpOption<NotificationBase.AddonStateRecord>>(new NotificationBase.GetTitleStateFunc(), (FSharpOption<int>)null);
                string t;
                if (option != null)
                {
                    FSharpOption<NotificationBase.AddonStateRecord> fsharpOption = option;
                    t = fsharpOption.Value.titleText;
                }
                else
                    t = string.Empty;
                return t;
            }
        }

        string IToolboxCustomNotificationV3.ShortDescription
        {
            get
            {
                // Same round trip as Title, taking the short description, which Load fills with
                // the translated body.
                FSharpOption<NotificationBase.AddonStateRecord> option = NotificationBase.addonState.PostAndReply<FSharpOption<NotificationBase.AddonStateRecord>>(new NotificationBase.GetShortDescriptionStateFunc(), (FSharpOption<int>)null);
                string sd;
                if (option != null)
                {
                    FSharpOption<NotificationBase.AddonStateRecord> fsharpOption = option;
                    sd = fsharpOption.Value.shortDescriptionText;
                }
                else
                    sd = string.Empty;
                return sd;
            }
        }

        string IToolboxCustomNotificationV3.ToastDescription
        {
            get
            {
                // Same round trip as Title. The toast description holds the same body text as the
                // short description.
                FSharpOption<NotificationBase.AddonStateRecord> option = NotificationBase.addonState.PostAndReply<FSharpOption<NotificationBase.AddonStateRecord>>(new NotificationBase.GetToastDescriptionStateFunc(), (FSharpOption<int>)null);
                string td;
                if (option != null)
                {
                    FSharpOption<NotificationBase.AddonStateRecord> fsharpOption = option;
                    td = fsharpOption.Value.toastDescriptionText;
                }
                else
                    td = string.Empty;
                return td;
            }
        }

        string IToolboxCustomNotificationV3.ToastTitle
        {
            get
            {
                // Same round trip as Title. The toast title holds the same text as Title.
                FSharpOption<NotificationBase.AddonStateRecord> option = NotificationBase.addonState.PostAndReply<FSharpOption<NotificationBase.AddonStateRecord>>(new NotificationBase.GetToastTitleStateFunc(), (FSharpOption<int>)null);
                string th;
                if (option != null)
                {
                    FSharpOption<NotificationBase.AddonStateRecord> fsharpOption = option;
                    th = fsharpOption.Value.toastTitleText;
                }
                else
                    th = string.Empty;
                return th;
            }
        }

        ToolboxNotificationLevelV3 IToolboxCustomNotificationV3.Level
        {
            get
            {
                return ToolboxNotificationLevelV3.Warning;
            }
        }

        ToolboxNotificationCategoryV3 IToolboxCustomNotificationV3.Category
        {
            get
            {
                return ToolboxNotificationCategoryV3.General;
            }
        }

        /// <summary>
        /// The read status lives in the app state data store under the key
        /// "notification.System.Scan.Warn.status". Missing parameters, a missing adapter, a missing
        /// entry and "unread" all give Unread. "read" and "dismissed" map to their statuses, and
        /// any other stored text, including "Read" with a capital letter, gives Deleted.
        /// </summary>
        ToolboxNotificationStatusV3 IToolboxCustomNotificationV3.Status
        {
            get
            {
                // Blocking round trip to the parameter mailbox for the LoadParametersV3 that Load
                // posted.
                FSharpOption<LoadParametersV3> option1 = NotificationBase.parameterState.PostAndReply<FSharpOption<LoadParametersV3>>(new NotificationBase.GetAdaptersMsgFuncV3(), (FSharpOption<int>)null);
                if (option1 == null)
                    return ToolboxNotificationStatusV3.Unread;
                LoadParametersV3 parametersV3 = option1.Value;
                FSharpOption<IAppStateDataStoreAdapterV1> stateDataStoreAdapter = parametersV3.appStateDataStoreAdapter;
                if (stateDataStoreAdapter == null)
                    return ToolboxNotificationStatusV3.Unread;
                IAppStateDataStoreAdapterV1 dataStoreAdapterV1 = stateDataStoreAdapter.Value;
                FSharpOption<string> other = dataStoreAdapterV1.RequestEntry("notification.System.Scan.Warn.status");
                if (other == null || string.Equals(other.Value, "unread"))
                    return ToolboxNotificationStatusV3.Unread;
                if (string.Equals(other.Value, "read"))
                    return ToolboxNotificationStatusV3.Read;
                if (string.Equals(other.Value, "dismissed"))
                    return ToolboxNotificationStatusV3.Dismissed;
                return ToolboxNotificationStatusV3.Deleted;
            }
        }

        string IToolboxCustomNotificationV3.HTML
        {
            get
            {
                // Returns string.Empty until Load has stored a record.
                FSharpOption<NotificationBase.AddonStateRecord> option = NotificationBase.addonState.PostAndReply<FSharpOption<NotificationBase.AddonStateRecord>>(new NotificationBase.GetHtmlStateFunc(), (FSharpOption<int>)null);
                if (option == null)
                    return string.Empty;
                FSharpOption<NotificationBase.AddonStateRecord> fsharpOption = option;
                return fsharpOption.Value.htmlContent;
            }
        }

        /// <summary>
        /// Runs the trigger pipeline: checkTriggering, then buildHtml, then the localized title and
        /// body, with the last step posting the record to addonState. Returns (true, "") when every
        /// step succeeds. A DoNotTrigger or Action outcome returns false together with a message.
        /// An Except outcome or any thrown exception surfaces as NotificationException.
        /// </summary>
        Tuple<bool, string> IToolboxCustomNotificationV3.Load(LoadParametersV3 loadParameters)
        {
            // Both parameter mailboxes are loaded before triggering. Mailbox messages are
            // processed in order, so the adapter requests made later in this call, and by Status
            // and HandleCallbackAsync, queue behind these Load messages. The V1 mailbox receives
            // only the logger adapter.
            NotificationBase.parameterState.Post(LoadParameterMsgsV3.NewLoad(loadParameters));
            ParameterStateV1.Post(LoadParameterMsgs.NewLoad(new LoadParametersV1(loadParameters.loggerAdapter)));
            IToolboxCustomNotificationV3 notification = this;
            try
            {
                // Choice.bind runs BuildHtmlBindFunc only when checkTriggering succeeded.
                // Otherwise the Choice2Of2 passes through unchanged to the case analysis below.
                FSharpChoice<Unit, ChoiceMessage> fsharpChoice = FSharpx.Choice.bind<TestInterfaces.TriggerInfo, Unit, ChoiceMessage>(new NotificationBase.BuildHtmlBindFunc(this, loadParameters, notification), this.checkTriggering(loadParameters, notification));
                Tuple<bool, string> tuple;
                if (fsharpChoice is FSharpChoice<Unit, ChoiceMessage>.Choice2Of2)
                {
                    FSharpChoice<Unit, ChoiceMessage>.Choice2Of2 choice2Of2 = (FSharpChoice<Unit, ChoiceMessage>.Choice2Of2)fsharpChoice;
                    ChoiceMessage choiceMessage1 = choice2Of2.Item;
                    ChoiceMessage choiceMessage2 = choiceMessage1;
                    if (choiceMessage2 is ChoiceMessage.Except)
                    {
                        ChoiceMessage.Except choiceMessageExcept = (ChoiceMessage.Except)choiceMessage1;
                        string str = choiceMessageExcept.Item.Item2;
                        Exception exception = choiceMessageExcept.Item.Item1;
                        // The Except outcome supplies its own message and exception, which become
                        // the NotificationException message and inner exception.
                        throw new NotificationBase.NotificationException(notification, str, FSharpOption<Exception>.Some(exception));
                    }
                    if (!(choiceMessage2 is ChoiceMessage.Action))
                    {
                        ChoiceMessage.DoNotTrigger choiceMessageDoNotTrigger = (ChoiceMessage.DoNotTrigger)choiceMessage1;
                        string str1 = choiceMessageDoNotTrigger.Item.Item1;
                        FSharpOption<string> fsharpOption = choiceMessageDoNotTrigger.Item.Item2;
                        // A DoNotTrigger without detail returns the bare reason. With reason "r"
                        // and detail "d" the message becomes "r: d".
                        if (fsharpOption == null)
                            return new Tuple<bool, string>(false, str1);
                        FSharpOption<string> fsharpOption1 = fsharpOption;
                        string str2 = fsharpOption1.Value;
                        FSharpFunc<string, FSharpFunc<string, string>> fsharpFunc = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s: %s"));
                        return new Tuple<bool, string>(false, FSharpFunc<string, string>.InvokeFast<string>(new NotificationBase.CurryTranslatedBodyFunc(fsharpFunc), str1, str2));
                    }
                    ChoiceMessage.Action action = (ChoiceMessage.Action)choiceMessage1;
                    FSharpOption<string> fsharpOption2 = action.Item.Item2;
                    AddonActionStrings addonActionStrings = action.Item.Item1;
                    // An Action outcome also counts as not triggered. Its text and optional label
                    // are formatted the same way as DoNotTrigger, for example "action: label".
                    if (fsharpOption2 == null)
                        return new Tuple<bool, string>(false, ((object)addonActionStrings).ToString());
                    FSharpOption<string> fsharpOption3 = fsharpOption2;
                    string str3 = fsharpOption3.Value;
                    FSharpFunc<string, FSharpFunc<string, string>> fsharpFunc1 = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s: %s"));
                    tuple = new Tuple<bool, string>(false, FSharpFunc<string, string>.InvokeFast<string>(new NotificationBase.CurryTranslatedActionFunc(fsharpFunc1), ((object)addonActionStrings).ToString(), str3));
                }
                else
                    tuple = new Tuple<bool, string>(true, "");
                return tuple;
            }
            catch (Exception ex)
            {
                // The NotificationException from the Except branch is rethrown unchanged. Anything
                // else, such as a failure inside buildHtml or a translation lookup, is wrapped
                // with this notification and its original message.
                if (ex is NotificationBase.NotificationException)
                    throw;
                else
                    throw new NotificationBase.NotificationException(notification, ex.Message, FSharpOption<Exception>.Some(ex));
            }
        }

        [CompilationArgumentCounts(new int[] {1, 1})]
        FSharpAsync<Unit> IToolboxCustomNotificationV3.HandleCallbackAsync(string notificationEvent, IEnumerable<Tuple<string, string>> arguments)
        {
            // Returns a cold async: nothing runs, including the parameter lookup, until the caller
            // starts it.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new NotificationBase.HandleCallbackFunc(this, notificationEvent, arguments));
        }

        /// <summary>
        /// Disposes the mailbox returned by parameterState, which is
        /// Diagnostics.AgentHost.ParameterMailbox. The addonState agent is not disposed here.
        /// </summary>
        void IDisposable.Dispose()
        {
            ((IDisposable)NotificationBase.parameterState).Dispose();
        }
    }

    /// <summary>
    /// Turns the reply channel from PostAndReply into a GetState message. GetTitleStateFunc and the
    /// other Get*StateFunc classes build the identical message and differ only in which property
    /// uses them.
    /// </summary>
    [Serializable]
    internal sealed class GetStateChannelFunc : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<NotificationBase.AddonStateRecord>>, NotificationBase.AddonState>
    {
        [DebuggerNonUserCode]
        internal GetStateChannelFunc()
        {
        }

        public override NotificationBase.AddonState Invoke(FSharpAsyncReplyChannel<FSharpOption<NotificationBase.AddonStateRecord>> rc)
        {
            return NotificationBase.AddonState.NewGetState(rc);
        }
    }

    [Serializable]
    internal sealed class GetTitleStateFunc : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<NotificationBase.AddonStateRecord>>, NotificationBase.AddonState>
    {
        [DebuggerNonUserCode]
        internal GetTitleStateFunc()
        {
        }

        public override NotificationBase.AddonState Invoke(FSharpAsyncReplyChannel<FSharpOption<NotificationBase.AddonStateRecord>> rc)
        {
            return NotificationBase.AddonState.NewGetState(rc);
        }
    }

    [Serializable]
    internal sealed class GetShortDescriptionStateFunc : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<NotificationBase.AddonStateRecord>>, NotificationBase.AddonState>
    {
        [DebuggerNonUserCode]
        internal GetShortDescriptionStateFunc()
        {
        }

        public override NotificationBase.AddonState Invoke(FSharpAsyncReplyChannel<FSharpOption<NotificationBase.AddonStateRecord>> rc)
        {
            return NotificationBase.AddonState.NewGetState(rc);
        }
    }

    [Serializable]
    internal sealed class GetToastDescriptionStateFunc : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<NotificationBase.AddonStateRecord>>, NotificationBase.AddonState>
    {
        [DebuggerNonUserCode]
        internal GetToastDescriptionStateFunc()
        {
        }

        public override NotificationBase.AddonState Invoke(FSharpAsyncReplyChannel<FSharpOption<NotificationBase.AddonStateRecord>> rc)
        {
            return NotificationBase.AddonState.NewGetState(rc);
        }
    }

    [Serializable]
    internal sealed class GetToastTitleStateFunc : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<NotificationBase.AddonStateRecord>>, NotificationBase.AddonState>
    {
        [DebuggerNonUserCode]
        internal GetToastTitleStateFunc()
        {
        }

        public override NotificationBase.AddonState Invoke(FSharpAsyncReplyChannel<FSharpOption<NotificationBase.AddonStateRecord>> rc)
        {
            return NotificationBase.AddonState.NewGetState(rc);
        }
    }

    /// <summary>
    /// Builds the GetAdapters request that asks the V3 parameter mailbox for its stored
    /// LoadParametersV3 option; Status uses it.
    /// </summary>
    [Serializable]
    internal sealed class GetAdaptersMsgFuncV3 : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<LoadParametersV3>>, LoadParameterMsgsV3>
    {
        [DebuggerNonUserCode]
        internal GetAdaptersMsgFuncV3()
        {
        }

        public override LoadParameterMsgsV3 Invoke(FSharpAsyncReplyChannel<FSharpOption<LoadParametersV3>> rc)
        {
            return LoadParameterMsgsV3.NewGetAdapters(rc);
        }
    }

    [Serializable]
    internal sealed class GetHtmlStateFunc : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<NotificationBase.AddonStateRecord>>, NotificationBase.AddonState>
    {
        [DebuggerNonUserCode]
        internal GetHtmlStateFunc()
        {
        }

        public override NotificationBase.AddonState Invoke(FSharpAsyncReplyChannel<FSharpOption<NotificationBase.AddonStateRecord>> rc)
        {
            return NotificationBase.AddonState.NewGetState(rc);
        }
    }

    /// <summary>
    /// Final step of Load's pipeline. It receives the translated body and stores the finished
    /// record in the state agent.
    /// </summary>
    [Serializable]
    internal sealed class ApplyNotificationStateFunc : FSharpFunc<string, FSharpChoice<Unit, ChoiceMessage>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public TestInterfaces.TriggerInfo triggerInfo;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string html;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string title;

        [DebuggerNonUserCode]
        internal ApplyNotificationStateFunc(TestInterfaces.TriggerInfo triggerInfo, string html, string title)
        {
            this.triggerInfo = triggerInfo;
            this.html = html;
            this.title = title;
        }

        public override FSharpChoice<Unit, ChoiceMessage> Invoke(string body)
        {
            // The title fills both the title and the toast title, and the body fills both
            // descriptions. Post returns without waiting, but any later PostAndReply to the same
            // agent queues behind this message and so sees the new record.
            NotificationBase.addonState.Post(NotificationBase.AddonState.NewSetState(new NotificationBase.AddonStateRecord(this.html, this.title, body, body, this.title, this.triggerInfo.DisplayDateValue)));
            // Success is Choice1Of2 with unit, which Load turns into (true, "").
            return FSharpChoice<Unit, ChoiceMessage>.NewChoice1Of2((Unit)null);
        }
    }

    [Serializable]
    internal sealed class StringWrapperTwo : FSharpFunc<string, string>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, string> inner;

        [DebuggerNonUserCode]
        internal StringWrapperTwo(FSharpFunc<string, string> inner)
        {
            this.inner = inner;
        }

        public override string Invoke(string arg)
        {
            return this.inner.Invoke(arg);
        }
    }

    /// <summary>
    /// Partially applies a two-string printf function. The first Invoke takes the language and
    /// StringWrapperTwo takes "Body", so language "fr" yields "warning: fr_Body_missing".
    /// </summary>
    [Serializable]
    internal sealed class CurryStringWrapper : FSharpFunc<string, FSharpFunc<string, string>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, FSharpFunc<string, string>> inner;

        [DebuggerNonUserCode]
        internal CurryStringWrapper(FSharpFunc<string, FSharpFunc<string, string>> inner)
        {
            this.inner = inner;
        }

        public override FSharpFunc<string, string> Invoke(string arg)
        {
            FSharpFunc<string, string> fsharpFunc1 = this.inner.Invoke(arg);
            return new NotificationBase.StringWrapperTwo(fsharpFunc1);
        }
    }

    /// <summary>
    /// Writes a warning under the notification's Id and Version through a V1 logger adapter. It is
    /// applied with Option.iterate, so nothing is logged when no V1 parameters are stored.
    /// </summary>
    [Serializable]
    internal sealed class WarnLoggerAction : FSharpFunc<ILoggerAdapterV1, Unit>
    {
        public IToolboxCustomNotificationV3 notification;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string msg;

        [DebuggerNonUserCode]
        internal WarnLoggerAction(IToolboxCustomNotificationV3 notification, string msg)
        {
            this.notification = notification;
            this.msg = msg;
        }

        public override Unit Invoke(ILoggerAdapterV1 logger)
        {
            logger.Warn(notification.Id, notification.Version, msg);
            return (Unit)null;
        }
    }

    /// <summary>
    /// Takes the logger adapter out of LoadParametersV1 for Option.map.
    /// </summary>
    [Serializable]
    internal sealed class LoggerAdapterSelector : FSharpFunc<LoadParametersV1, ILoggerAdapterV1>
    {
        [DebuggerNonUserCode]
        internal LoggerAdapterSelector()
        {
        }

        public override ILoggerAdapterV1 Invoke(LoadParametersV1 p)
        {
            return p.loggerAdapter;
        }
    }

    /// <summary>
    /// Builds the GetAdapters request for the V1 parameter mailbox, which Load filled with the
    /// logger adapter.
    /// </summary>
    [Serializable]
    internal sealed class GetAdaptersMsgFuncV1 : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>>, LoadParameterMsgs>
    {
        [DebuggerNonUserCode]
        internal GetAdaptersMsgFuncV1()
        {
        }

        public override LoadParameterMsgs Invoke(FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>> rc)
        {
            return LoadParameterMsgs.NewGetAdapters(rc);
        }
    }

    /// <summary>
    /// Info-level counterpart of WarnLoggerAction, with the same Id and Version tagging.
    /// </summary>
    [Serializable]
    internal sealed class InfoLoggerAction : FSharpFunc<ILoggerAdapterV1, Unit>
    {
        public IToolboxCustomNotificationV3 notification;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string msg;

        [DebuggerNonUserCode]
        internal InfoLoggerAction(IToolboxCustomNotificationV3 notification, string msg)
        {
            this.notification = notification;
            this.msg = msg;
        }

        public override Unit Invoke(ILoggerAdapterV1 logger)
        {
            logger.Info(notification.Id, notification.Version, msg);
            return (Unit)null;
        }
    }

    /// <summary>
    /// Same selection as LoggerAdapterSelector; used for the info message in TranslateBodyFunc.
    /// </summary>
    [Serializable]
    internal sealed class LoggerAdapterSelectorTwo : FSharpFunc<LoadParametersV1, ILoggerAdapterV1>
    {
        [DebuggerNonUserCode]
        internal LoggerAdapterSelectorTwo()
        {
        }

        public override ILoggerAdapterV1 Invoke(LoadParametersV1 p)
        {
            return p.loggerAdapter;
        }
    }

    /// <summary>
    /// Same request as GetAdaptersMsgFuncV1; used for the info message in TranslateBodyFunc.
    /// </summary>
    [Serializable]
    internal sealed class GetAdaptersV1FuncTwo : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>>, LoadParameterMsgs>
    {
        [DebuggerNonUserCode]
        internal GetAdaptersV1FuncTwo()
        {
        }

        public override LoadParameterMsgs Invoke(FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>> rc)
        {
            return LoadParameterMsgs.NewGetAdapters(rc);
        }
    }

    /// <summary>
    /// Third step of Load's pipeline. Given the translated title, it looks up the localized body
    /// and passes it to ApplyNotificationStateFunc.
    /// </summary>
    [Serializable]
    internal sealed class TranslateBodyFunc : FSharpFunc<string, FSharpChoice<Unit, ChoiceMessage>>
    {
        public IToolboxCustomNotificationV3 notification;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public TestInterfaces.TriggerInfo triggerInfo;

        public Assembly assembly;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string html;

        public string language;

        [DebuggerNonUserCode]
        internal TranslateBodyFunc(IToolboxCustomNotificationV3 notification, TestInterfaces.TriggerInfo triggerInfo, Assembly assembly, string html, string language)
        {
            this.notification = notification;
            this.triggerInfo = triggerInfo;
            this.assembly = assembly;
            this.html = html;
            this.language = language;
        }

        /// <summary>
        /// The body is looked up first in the locale language, then in "en" if that lookup reported
        /// DoNotTrigger. Except and Action results from the first lookup are not retried. If "en"
        /// also fails, its Choice2Of2 passes through bind, and Load reports it.
        /// </summary>
        public override FSharpChoice<Unit, ChoiceMessage> Invoke(string title)
        {
            NotificationBase.ApplyNotificationStateFunc fn = new NotificationBase.ApplyNotificationStateFunc(this.triggerInfo, this.html, title);
            FSharpChoice<string, ChoiceMessage> fsharpChoice1 = GetTranslation("Body", this.language, this.assembly);
            FSharpChoice<string, ChoiceMessage> fsharpChoice2;
            if (fsharpChoice1 is FSharpChoice<string, ChoiceMessage>.Choice2Of2)
            {
                FSharpChoice<string, ChoiceMessage>.Choice2Of2 choice2Of2 = (FSharpChoice<string, ChoiceMessage>.Choice2Of2)fsharpChoice1;
                // Only a missing translation triggers the fallback. It logs a warning such as
                // "warning: de_Body_missing" and an info line naming "en" before retrying. Each
                // log call makes its own blocking PostAndReply to ParameterStateV1.
                if (choice2Of2.Item is ChoiceMessage.DoNotTrigger)
                {
                    FSharpFunc<string, FSharpFunc<string, string>> fsharpFunc = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("warning: %s_%s_missing"));
                    string msg = FSharpFunc<string, string>.InvokeFast<string>(new NotificationBase.CurryStringWrapper(fsharpFunc), this.language, "Body");
                    OptionModule.Iterate<ILoggerAdapterV1>(new NotificationBase.WarnLoggerAction(this.notification, msg), OptionModule.Map<LoadParametersV1, ILoggerAdapterV1>(new NotificationBase.LoggerAdapterSelector(), ParameterStateV1.PostAndReply<FSharpOption<LoadParametersV1>>(new NotificationBase.GetAdaptersMsgFuncV1(), (FSharpOption<int>)null)));
                    msg = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Attempting to retrieve default language: %s")).Invoke("en");
                    OptionModule.Iterate<ILoggerAdapterV1>(new NotificationBase.InfoLoggerAction(this.notification, msg), OptionModule.Map<LoadParametersV1, ILoggerAdapterV1>(new NotificationBase.LoggerAdapterSelectorTwo(), ParameterStateV1.PostAndReply<FSharpOption<LoadParametersV1>>(new NotificationBase.GetAdaptersV1FuncTwo(), (FSharpOption<int>)null)));
                    fsharpChoice2 = GetTranslation("Body", "en", this.assembly);
                }
                else
                    fsharpChoice2 = fsharpChoice1;
            }
            else
                fsharpChoice2 = fsharpChoice1;
            // Bind calls ApplyNotificationStateFunc, and so stores the record, only when a body
            // was found.
            return FSharpx.Choice.bind<string, Unit, ChoiceMessage>(fn, fsharpChoice2);
        }
    }

    [Serializable]
    internal sealed class StringWrapperThree : FSharpFunc<string, string>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, string> inner;

        [DebuggerNonUserCode]
        internal StringWrapperThree(FSharpFunc<string, string> inner)
        {
            this.inner = inner;
        }

        public override string Invoke(string arg)
        {
            return this.inner.Invoke(arg);
        }
    }

    /// <summary>
    /// Title counterpart of CurryStringWrapper: language "fr" with "Title" yields "warning:
    /// fr_Title_missing".
    /// </summary>
    [Serializable]
    internal sealed class CurryStringWrapperTwo : FSharpFunc<string, FSharpFunc<string, string>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, FSharpFunc<string, string>> inner;

        [DebuggerNonUserCode]
        internal CurryStringWrapperTwo(FSharpFunc<string, FSharpFunc<string, string>> inner)
        {
            this.inner = inner;
        }

        public override FSharpFunc<string, string> Invoke(string arg)
        {
            FSharpFunc<string, string> fsharpFunc1 = this.inner.Invoke(arg);
            return new NotificationBase.StringWrapperThree(fsharpFunc1);
        }
    }

    /// <summary>
    /// Warning logger for the missing-title case; same behaviour as WarnLoggerAction.
    /// </summary>
    [Serializable]
    internal sealed class WarnLoggerActionTwo : FSharpFunc<ILoggerAdapterV1, Unit>
    {
        public IToolboxCustomNotificationV3 notification;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string msg;

        [DebuggerNonUserCode]
        internal WarnLoggerActionTwo(IToolboxCustomNotificationV3 notification, string msg)
        {
            this.notification = notification;
            this.msg = msg;
        }

        public override Unit Invoke(ILoggerAdapterV1 logger)
        {
            logger.Warn(notification.Id, notification.Version, msg);
            return (Unit)null;
        }
    }

    /// <summary>
    /// Logger selection for the title warning, identical to LoggerAdapterSelector.
    /// </summary>
    [Serializable]
    internal sealed class LoggerAdapterSelectorThree : FSharpFunc<LoadParametersV1, ILoggerAdapterV1>
    {
        [DebuggerNonUserCode]
        internal LoggerAdapterSelectorThree()
        {
        }

        public override ILoggerAdapterV1 Invoke(LoadParametersV1 p)
        {
            return p.loggerAdapter;
        }
    }

    /// <summary>
    /// V1 GetAdapters request for the title warning.
    /// </summary>
    [Serializable]
    internal sealed class GetAdaptersV1FuncThree : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>>, LoadParameterMsgs>
    {
        [DebuggerNonUserCode]
        internal GetAdaptersV1FuncThree()
        {
        }

        public override LoadParameterMsgs Invoke(FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>> rc)
        {
            return LoadParameterMsgs.NewGetAdapters(rc);
        }
    }

    /// <summary>
    /// Info logger for the title fallback; same behaviour as InfoLoggerAction.
    /// </summary>
    [Serializable]
    internal sealed class InfoLoggerActionTwo : FSharpFunc<ILoggerAdapterV1, Unit>
    {
        public IToolboxCustomNotificationV3 notification;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string msg;

        [DebuggerNonUserCode]
        internal InfoLoggerActionTwo(IToolboxCustomNotificationV3 notification, string msg)
        {
            this.notification = notification;
            this.msg = msg;
        }

        public override Unit Invoke(ILoggerAdapterV1 logger)
        {
            logger.Info(notification.Id, notification.Version, msg);
            return (Unit)null;
        }
    }

    /// <summary>
    /// Logger selection for the title fallback info message.
    /// </summary>
    [Serializable]
    internal sealed class LoggerAdapterSelectorFour : FSharpFunc<LoadParametersV1, ILoggerAdapterV1>
    {
        [DebuggerNonUserCode]
        internal LoggerAdapterSelectorFour()
        {
        }

        public override ILoggerAdapterV1 Invoke(LoadParametersV1 p)
        {
            return p.loggerAdapter;
        }
    }

    /// <summary>
    /// V1 GetAdapters request for the title fallback info message.
    /// </summary>
    [Serializable]
    internal sealed class GetAdaptersV1FuncFour : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>>, LoadParameterMsgs>
    {
        [DebuggerNonUserCode]
        internal GetAdaptersV1FuncFour()
        {
        }

        public override LoadParameterMsgs Invoke(FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>> rc)
        {
            return LoadParameterMsgs.NewGetAdapters(rc);
        }
    }

    /// <summary>
    /// Second step of Load's pipeline. It receives buildHtml's HTML, looks up the localized title
    /// and continues with TranslateBodyFunc.
    /// </summary>
    [Serializable]
    internal sealed class TranslateTitleFunc : FSharpFunc<string, FSharpChoice<Unit, ChoiceMessage>>
    {
        public LoadParametersV3 loadParameters;

        public IToolboxCustomNotificationV3 notification;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public TestInterfaces.TriggerInfo triggerInfo;

        public Assembly assembly;

        [DebuggerNonUserCode]
        internal TranslateTitleFunc(LoadParametersV3 loadParameters, IToolboxCustomNotificationV3 notification, TestInterfaces.TriggerInfo triggerInfo, Assembly assembly)
        {
            this.loadParameters = loadParameters;
            this.notification = notification;
            this.triggerInfo = triggerInfo;
            this.assembly = assembly;
        }

        public override FSharpChoice<Unit, ChoiceMessage> Invoke(string html)
        {
            // The locale language is used as the translation key exactly as given, without the
            // lower-casing that textDirection applies. It is captured once, so the title and body
            // lookups use the same language.
            string language = this.loadParameters.reaverAdapter.GetLocale().language;
            NotificationBase.TranslateBodyFunc fw = new NotificationBase.TranslateBodyFunc(this.notification, this.triggerInfo, this.assembly, html, language);
            FSharpChoice<string, ChoiceMessage> fsharpChoice1 = GetTranslation("Title", language, this.assembly);
            FSharpChoice<string, ChoiceMessage> fsharpChoice2;
            if (fsharpChoice1 is FSharpChoice<string, ChoiceMessage>.Choice2Of2)
            {
                FSharpChoice<string, ChoiceMessage>.Choice2Of2 choice2Of2 = (FSharpChoice<string, ChoiceMessage>.Choice2Of2)fsharpChoice1;
                // Same fallback rule as the body: only DoNotTrigger retries with "en". For
                // example, locale "fr" with no title logs "warning: fr_Title_missing" and then
                // retries.
                if (choice2Of2.Item is ChoiceMessage.DoNotTrigger)
                {
                    FSharpFunc<string, FSharpFunc<string, string>> fsharpFunc = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("warning: %s_%s_missing"));
                    string msg = FSharpFunc<string, string>.InvokeFast<string>(new NotificationBase.CurryStringWrapperTwo(fsharpFunc), language, "Title");
                    OptionModule.Iterate<ILoggerAdapterV1>(new NotificationBase.WarnLoggerActionTwo(this.notification, msg), OptionModule.Map<LoadParametersV1, ILoggerAdapterV1>(new NotificationBase.LoggerAdapterSelectorThree(), ParameterStateV1.PostAndReply<FSharpOption<LoadParametersV1>>(new NotificationBase.GetAdaptersV1FuncThree(), (FSharpOption<int>)null)));
                    msg = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Attempting to retrieve default language: %s")).Invoke("en");
                    OptionModule.Iterate<ILoggerAdapterV1>(new NotificationBase.InfoLoggerActionTwo(this.notification, msg), OptionModule.Map<LoadParametersV1, ILoggerAdapterV1>(new NotificationBase.LoggerAdapterSelectorFour(), ParameterStateV1.PostAndReply<FSharpOption<LoadParametersV1>>(new NotificationBase.GetAdaptersV1FuncFour(), (FSharpOption<int>)null)));
                    fsharpChoice2 = GetTranslation("Title", "en", this.assembly);
                }
                else
                    fsharpChoice2 = fsharpChoice1;
            }
            else
                fsharpChoice2 = fsharpChoice1;
            // Continues to the body lookup only when a title was found; otherwise the failure
            // becomes Load's outcome.
            return FSharpx.Choice.bind<string, Unit, ChoiceMessage>(fw, fsharpChoice2);
        }
    }

    [Serializable]
    internal sealed partial class BuildHtmlBindFunc : FSharpFunc<TestInterfaces.TriggerInfo, FSharpChoice<Unit, ChoiceMessage>>
    {
        /// <summary>
        /// The subclass instance whose buildHtml is called, together with the Load arguments it
        /// needs.
        /// </summary>
        public NotificationBase.ToolboxNotificationBase @this;
        public LoadParametersV3 loadParameters;
        public IToolboxCustomNotificationV3 notification;

        [DebuggerNonUserCode]
        internal BuildHtmlBindFunc(NotificationBase.ToolboxNotificationBase @this, LoadParametersV3 loadParameters, IToolboxCustomNotificationV3 notification)
        {
            this.@this = @this;
            this.loadParameters = loadParameters;
            this.notification = notification;
        }

        public override FSharpChoice<Unit, ChoiceMessage> Invoke(TestInterfaces.TriggerInfo triggerInfo)
        {
            // GetExecutingAssembly returns the assembly containing NotificationBase, not
            // necessarily the one defining the subclass. That assembly is passed to buildHtml and
            // also used for the translation lookups.
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            // Chains buildHtml into the title step, so a failed buildHtml skips the translation
            // and state steps.
            return FSharpx.Choice.bind<string, Unit, ChoiceMessage>(new NotificationBase.TranslateTitleFunc(this.loadParameters, this.notification, triggerInfo, executingAssembly), this.@this.buildHtml(this.loadParameters, this.notification, executingAssembly, triggerInfo));
        }
    }

    [Serializable]
    internal sealed class CallbackStringWrapperTwo : FSharpFunc<string, string>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, string> inner;

        [DebuggerNonUserCode]
        internal CallbackStringWrapperTwo(FSharpFunc<string, string> inner)
        {
            this.inner = inner;
        }

        public override string Invoke(string arg)
        {
            return this.inner.Invoke(arg);
        }
    }

    /// <summary>
    /// Formats the DoNotTrigger message that Load returns: reason first, then detail, through "%s:
    /// %s".
    /// </summary>
    [Serializable]
    internal sealed class CurryTranslatedBodyFunc : FSharpFunc<string, FSharpFunc<string, string>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, FSharpFunc<string, string>> inner;

        [DebuggerNonUserCode]
        internal CurryTranslatedBodyFunc(FSharpFunc<string, FSharpFunc<string, string>> inner)
        {
            this.inner = inner;
        }

        public override FSharpFunc<string, string> Invoke(string arg)
        {
            FSharpFunc<string, string> fsharpFunc1 = this.inner.Invoke(arg);
            return new NotificationBase.CallbackStringWrapperTwo(fsharpFunc1);
        }
    }

    [Serializable]
    internal sealed class CallbackStringWrapperThree : FSharpFunc<string, string>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, string> inner;

        [DebuggerNonUserCode]
        internal CallbackStringWrapperThree(FSharpFunc<string, string> inner)
        {
            this.inner = inner;
        }

        public override string Invoke(string arg)
        {
            return this.inner.Invoke(arg);
        }
    }

    /// <summary>
    /// Formats the Action message that Load returns: action text first, then label, through "%s:
    /// %s".
    /// </summary>
    [Serializable]
    internal sealed class CurryTranslatedActionFunc : FSharpFunc<string, FSharpFunc<string, string>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, FSharpFunc<string, string>> inner;

        [DebuggerNonUserCode]
        internal CurryTranslatedActionFunc(FSharpFunc<string, FSharpFunc<string, string>> inner)
        {
            this.inner = inner;
        }

        public override FSharpFunc<string, string> Invoke(string arg)
        {
            FSharpFunc<string, string> fsharpFunc1 = this.inner.Invoke(arg);
            return new NotificationBase.CallbackStringWrapperThree(fsharpFunc1);
        }
    }

    /// <summary>
    /// GetAdapters request that HandleCallbackFunc uses to fetch the stored LoadParametersV3.
    /// </summary>
    [Serializable]
    internal sealed class GetAdaptersV3Func : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<LoadParametersV3>>, LoadParameterMsgsV3>
    {
        [DebuggerNonUserCode]
        internal GetAdaptersV3Func()
        {
        }

        public override LoadParameterMsgsV3 Invoke(FSharpAsyncReplyChannel<FSharpOption<LoadParametersV3>> rc)
        {
            return LoadParameterMsgsV3.NewGetAdapters(rc);
        }
    }

    /// <summary>
    /// Logger used for callbacks. It writes every message at Error level with the captured id and
    /// version, including action and DoNotTrigger outcomes.
    /// </summary>
    [Serializable]
    internal sealed class ErrorLoggerAction : FSharpFunc<string, Unit>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ILoggerAdapterV1 loggerAdapter;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string id;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int version;

        [DebuggerNonUserCode]
        internal ErrorLoggerAction(ILoggerAdapterV1 loggerAdapter, string id, int version)
        {
            this.loggerAdapter = loggerAdapter;
            this.id = id;
            this.version = version;
        }

        public override Unit Invoke(string message)
        {
            this.loggerAdapter.Error(this.id, this.version, message);
            return (Unit)null;
        }
    }

    /// <summary>
    /// Telemetry action function: the action name, optional label and optional properties go to
    /// TrackAddonAction together with the captured id and version.
    /// </summary>
    [Serializable]
    internal sealed class TrackActionTelemetryFunc : OptimizedClosures.FSharpFunc<string, FSharpOption<string>, FSharpOption<FSharpMap<string, string>>, Unit>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ITelemetryAdapterV1 telemetryAdapter;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string id;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int version;

        [DebuggerNonUserCode]
        internal TrackActionTelemetryFunc(ITelemetryAdapterV1 telemetryAdapter, string id, int version)
        {
            this.telemetryAdapter = telemetryAdapter;
            this.id = id;
            this.version = version;
        }

        public override Unit Invoke(
          string action,
          FSharpOption<string> label,
          FSharpOption<FSharpMap<string, string>> properties)
        {
            this.telemetryAdapter.TrackAddonAction(this.id, this.version, action, label, properties);
            return (Unit)null;
        }
    }

    /// <summary>
    /// Exception telemetry function; it passes the exception and a message to TrackException.
    /// </summary>
    [Serializable]
    internal sealed class TrackExceptionTelemetryFunc : OptimizedClosures.FSharpFunc<Exception, string, Unit>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ITelemetryAdapterV1 telemetryAdapter;

        [DebuggerNonUserCode]
        internal TrackExceptionTelemetryFunc(ITelemetryAdapterV1 telemetryAdapter)
        {
            this.telemetryAdapter = telemetryAdapter;
        }

        public override Unit Invoke(Exception exception, string message)
        {
            this.telemetryAdapter.TrackException(exception, message);
            return (Unit)null;
        }
    }

    [Serializable]
    internal sealed partial class HandleCallbackBodyFunc : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        /// <summary>
        /// Captures the subclass instance, the callback arguments, the stored parameters and the
        /// three reporting functions built by HandleCallbackFunc.
        /// </summary>
        public NotificationBase.ToolboxNotificationBase @this;

        public string notificationEvent;

        public IEnumerable<Tuple<string, string>> arguments;

        public IToolboxCustomNotificationV3 notification;

        public LoadParametersV3 loadParameters;

        public FSharpFunc<string, Unit> logger;

        public FSharpFunc<string, FSharpFunc<FSharpOption<string>, FSharpFunc<FSharpOption<FSharpMap<string, string>>, Unit>>> telemetryAction;

        public FSharpFunc<Exception, FSharpFunc<string, Unit>> telemetryException;

        [DebuggerNonUserCode]
        internal HandleCallbackBodyFunc(NotificationBase.ToolboxNotificationBase @this, string notificationEvent, IEnumerable<Tuple<string, string>> arguments, IToolboxCustomNotificationV3 notification, LoadParametersV3 loadParameters, FSharpFunc<string, Unit> logger, FSharpFunc<string, FSharpFunc<FSharpOption<string>, FSharpFunc<FSharpOption<FSharpMap<string, string>>, Unit>>> telemetryAction, FSharpFunc<Exception, FSharpFunc<string, Unit>> telemetryException)
        {
            this.@this = @this;
            this.notificationEvent = notificationEvent;
            this.arguments = arguments;
            this.notification = notification;
            this.loadParameters = loadParameters;
            this.logger = logger;
            this.telemetryAction = telemetryAction;
            this.telemetryException = telemetryException;
        }

        /// <summary>
        /// Runs the subclass's handleAction synchronously inside the async. Success is silent. A
        /// Choice2Of2 is passed to ReportActionOutcome, which meets that method's precondition.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            FSharpChoice<Unit, ChoiceMessage> fsharpChoice = this.@this.handleAction(this.notificationEvent, this.arguments, this.loadParameters, this.notification);
            if (fsharpChoice is FSharpChoice<Unit, ChoiceMessage>.Choice2Of2)
            {
                NotificationBase.ReportActionOutcome(this.logger, this.telemetryAction, this.telemetryException, fsharpChoice, (Unit)null);
            }
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }

    /// <summary>
    /// Catch handler for the callback body. It logs "handlecallbackasync_exception: " plus the
    /// exception text at Error level, tracks the exception, and then completes normally, so the
    /// caller's async never sees the exception.
    /// </summary>
    [Serializable]
    internal sealed class HandleCallbackExceptionFunc : FSharpFunc<Exception, FSharpAsync<Unit>>
    {
        public FSharpFunc<string, Unit> logger;
        public FSharpFunc<Exception, FSharpFunc<string, Unit>> telemetryException;

        [DebuggerNonUserCode]
        internal HandleCallbackExceptionFunc(FSharpFunc<string, Unit> logger, FSharpFunc<Exception, FSharpFunc<string, Unit>> telemetryException)
        {
            this.logger = logger;
            this.telemetryException = telemetryException;
        }

        public override FSharpAsync<Unit> Invoke(Exception exception)
        {
            this.logger.Invoke(PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("handlecallbackasync_exception: %s")).Invoke(((object)exception).ToString()));
            this.telemetryException.Invoke(exception).Invoke("handlecallbackasync_exception");
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }

    [Serializable]
    internal sealed partial class HandleCallbackFunc : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public NotificationBase.ToolboxNotificationBase @this;

        public string notificationEvent;

        public IEnumerable<Tuple<string, string>> arguments;

        [DebuggerNonUserCode]
        internal HandleCallbackFunc(NotificationBase.ToolboxNotificationBase @this, string notificationEvent, IEnumerable<Tuple<string, string>> arguments)
        {
            this.@this = @this;
            this.notificationEvent = notificationEvent;
            this.arguments = arguments;
        }

        /// <summary>
        /// Looks up the stored LoadParametersV3. When none is stored because Load was never posted,
        /// the callback completes at once without calling handleAction or logging anything.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            IToolboxCustomNotificationV3 notification = this.@this;
            FSharpOption<LoadParametersV3> option = NotificationBase.parameterState.PostAndReply<FSharpOption<LoadParametersV3>>(new NotificationBase.GetAdaptersV3Func(), (FSharpOption<int>)null);
            if (option != null)
            {
                FSharpOption<LoadParametersV3> option1 = option;
                LoadParametersV3 loadParametersV3_1 = option1.Value;
                FSharpFunc<string, Unit> msg;
                ILoggerAdapterV1 objectArg1 = loadParametersV3_1.loggerAdapter;
                string id = notification.Id;
                int version = notification.Version;
                // The reporting functions are built once per callback from the stored adapters and
                // are shared by the body and the exception handler.
                msg = new NotificationBase.ErrorLoggerAction(objectArg1, id, version);
                FSharpFunc<string, FSharpFunc<FSharpOption<string>, FSharpFunc<FSharpOption<FSharpMap<string, string>>, Unit>>> telemetryAction;
                ITelemetryAdapterV1 objectArg2 = loadParametersV3_1.telemetryAdapter;
                id = notification.Id;
                version = notification.Version;
                telemetryAction = new NotificationBase.TrackActionTelemetryFunc(objectArg2, id, version);
                ITelemetryAdapterV1 objectArg3 = loadParametersV3_1.telemetryAdapter;
                FSharpFunc<Exception, FSharpFunc<string, Unit>> telemetryException = new NotificationBase.TrackExceptionTelemetryFunc(objectArg3);
                FSharpAsyncBuilder asyncBuilder = ExtraTopLevelOperators.DefaultAsyncBuilder;
                // TryWith guards only the delayed body. Exceptions raised while fetching the
                // parameters or building the functions above are not caught by
                // HandleCallbackExceptionFunc.
                return asyncBuilder.TryWith<Unit>(ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new NotificationBase.HandleCallbackBodyFunc(this.@this, this.notificationEvent, this.arguments, notification, loadParametersV3_1, msg, telemetryAction, telemetryException)), new NotificationBase.HandleCallbackExceptionFunc(msg, telemetryException));
            }
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }

    [Serializable]
    internal sealed class StringWrapperFour : FSharpFunc<string, string>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, string> inner;

        [DebuggerNonUserCode]
        internal StringWrapperFour(FSharpFunc<string, string> inner)
        {
            this.inner = inner;
        }

        public override string Invoke(string arg)
        {
            return this.inner.Invoke(arg);
        }
    }

    /// <summary>
    /// Formats the DoNotTrigger log line in ReportActionOutcome, reason then detail, through "%s :
    /// %s".
    /// </summary>
    [Serializable]
    internal sealed class CurryStringWrapperThree : FSharpFunc<string, FSharpFunc<string, string>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, FSharpFunc<string, string>> inner;

        [DebuggerNonUserCode]
        internal CurryStringWrapperThree(FSharpFunc<string, FSharpFunc<string, string>> inner)
        {
            this.inner = inner;
        }

        public override FSharpFunc<string, string> Invoke(string arg)
        {
            FSharpFunc<string, string> fsharpFunc1 = this.inner.Invoke(arg);
            return new NotificationBase.StringWrapperFour(fsharpFunc1);
        }
    }

    [Serializable]
    internal sealed class StringWrapperFive : FSharpFunc<string, string>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, string> inner;

        [DebuggerNonUserCode]
        internal StringWrapperFive(FSharpFunc<string, string> inner)
        {
            this.inner = inner;
        }

        public override string Invoke(string arg)
        {
            return this.inner.Invoke(arg);
        }
    }

    /// <summary>
    /// Formats the Except log line in ReportActionOutcome, message then exception text, through
    /// "%s: %s".
    /// </summary>
    [Serializable]
    internal sealed class CurryStringWrapperFour : FSharpFunc<string, FSharpFunc<string, string>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, FSharpFunc<string, string>> inner;

        [DebuggerNonUserCode]
        internal CurryStringWrapperFour(FSharpFunc<string, FSharpFunc<string, string>> inner)
        {
            this.inner = inner;
        }

        public override FSharpFunc<string, string> Invoke(string arg)
        {
            FSharpFunc<string, string> fsharpFunc1 = this.inner.Invoke(arg);
            return new NotificationBase.StringWrapperFive(fsharpFunc1);
        }
    }

    [Serializable]
    internal sealed class StringWrapperSix : FSharpFunc<string, string>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, string> inner;

        [DebuggerNonUserCode]
        internal StringWrapperSix(FSharpFunc<string, string> inner)
        {
            this.inner = inner;
        }

        public override string Invoke(string arg)
        {
            return this.inner.Invoke(arg);
        }
    }

    /// <summary>
    /// Formats the Action log line in ReportActionOutcome, action text then label, through "%s:
    /// %s".
    /// </summary>
    [Serializable]
    internal sealed class CurryStringWrapperFive : FSharpFunc<string, FSharpFunc<string, string>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, FSharpFunc<string, string>> inner;

        [DebuggerNonUserCode]
        internal CurryStringWrapperFive(FSharpFunc<string, FSharpFunc<string, string>> inner)
        {
            this.inner = inner;
        }

        public override FSharpFunc<string, string> Invoke(string arg)
        {
            FSharpFunc<string, string> fsharpFunc1 = this.inner.Invoke(arg);
            return new NotificationBase.StringWrapperSix(fsharpFunc1);
        }
    }
}
