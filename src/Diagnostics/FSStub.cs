/*
 * Sets up two process-wide agents and provides helpers for scan-warning notifications: a
 * per-language date/time format lookup, a record of trigger details, and a table that turns result
 * text into constant names. AgentHost fills its two read-only static fields once, in its static
 * constructor, so the first touch of any AgentHost member starts the add-on state agent.
 * TriggerInfo holds a display date, a scan date and a result constant, and it compares, hashes and
 * tests equality on all three. DefaultHelper, reached through IHelper, normalises free-text result
 * keys and returns the matching upper-case constant, or None for text it does not know.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Addon.Common;
using FSharpx.Control;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using static NotificationBase;

namespace Diagnostics
{
    /// <summary>
    /// Holds the shared mailbox and state agent; both are static, so every caller in the process
    /// sees the same two instances.
    /// </summary>
    internal static class AgentHost
    {
        /// <summary>
        /// Hidden from debugger variable windows, like every attributed field in this file; the
        /// attribute has no effect on runtime behaviour.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpMailboxProcessor<UtilitiesV3.LoadParameterMsgsV3> ParameterMailbox;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly AutoCancelAgent<AddonState> AddonStateAgent;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int Counter;

        /// <summary>
        /// Runs once, before the first access to any AgentHost member. If either assignment throws,
        /// the type fails to initialise and every later access to AgentHost throws
        /// TypeInitializationException.
        /// </summary>
        static AgentHost()
        {
            // Assigned before the agent is started, so ParameterMailbox is already set by the time
            // the state agent exists.
            AgentHost.ParameterMailbox = UtilitiesV3.ParameterStateV3;
            // The agent is started as soon as the type initialises, not when it is first used;
            // StateAgentStarter supplies what it runs on.
            AgentHost.AddonStateAgent = AutoCancelAgent<AddonState>.Start(new StateAgentStarter());
        }
    }
}

/// <summary>
/// Marked as an F# module, so F# reflection and F# callers see these static members as module
/// functions and nested types.
/// </summary>
[CompilationMapping(SourceConstructFlags.Module)]
public static class TestInterfaces
{
    /// <summary>
    /// The three keys share one dotted prefix and differ only in their last segment. As const
    /// fields, their values are copied into calling assemblies at build time, so a changed value
    /// reaches callers only when those callers are rebuilt.
    /// </summary>
    [Literal]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public const string statusKey = "notification.System.Scan.Warn.status";

    /// <summary>
    /// Key for the display date, paired with statusKey under the same prefix.
    /// </summary>
    [Literal]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public const string displayDateKey = "notification.System.Scan.Warn.display.date";

    /// <summary>
    /// Key for the latest warning date, third key under the shared prefix.
    /// </summary>
    [Literal]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public const string latestWarningDateKey = "notification.System.Scan.Warn.latest.warning.date";

    /// <summary>
    /// Maps a language code to a .NET date/time format string. The match is exact and ignores case,
    /// so "EN" gives "M/d/yyyy h:mm tt", while a regional tag such as "en-US" matches nothing and
    /// gets "g". A null language throws at the lowercasing step.
    /// </summary>
    public static string getDateTimeFormat(string language)
    {
        // Lowercasing with the invariant culture keeps the comparisons below independent of the
        // current culture; "ZH-TW" becomes "zh-tw" and matches the Chinese branch.
        string text = language.ToLowerInvariant();
        bool flag = string.Equals(text, "de");
        string result;
        if (flag)
        {
            // German-style order with a 24-hour clock and no leading zeros on day or month, e.g.
            // 5.3.2024 14:07.
            result = "d.M.yyyy HH:mm";
        }
        else
        {
            bool flag2 = string.Equals(text, "en");
            if (flag2)
            {
                // Only this branch uses a 12-hour clock with an AM/PM designator ("tt").
                result = "M/d/yyyy h:mm tt";
            }
            else
            {
                bool flag3 = string.Equals(text, "es");
                if (flag3)
                {
                    // Spanish uses an unpadded hour "H", unlike the "HH" of the French, Italian
                    // and Portuguese branch below; 9:05 prints as "9:05" here and "09:05" there.
                    result = "d/M/yyyy H:mm";
                }
                else
                {
                    bool flag4 = string.Equals(text, "ja");
                    if (flag4)
                    {
                        // The only pattern with zero-padded month and day, in year-first order.
                        result = "yyyy/MM/dd HH:mm";
                    }
                    else
                    {
                        bool flag5 = string.Equals(text, "nl");
                        if (flag5)
                        {
                            // Dutch order uses dashes as separators, unlike the slashes of the
                            // other day-first patterns.
                            result = "d-M-yyyy HH:mm";
                        }
                        else
                        {
                            // French, Italian and Portuguese share one day-first pattern.
                            bool flag6 = string.Equals(text, "fr") || string.Equals(text, "it") || string.Equals(text, "pt");
                            if (flag6)
                            {
                                result = "d/M/yyyy HH:mm";
                            }
                            else
                            {
                                // Both Chinese tags share one year-first pattern, without padding
                                // on month or day.
                                bool flag7 = string.Equals(text, "zh-cn") || string.Equals(text, "zh-tw");
                                if (flag7)
                                {
                                    result = "yyyy/M/d HH:mm";
                                }
                                else
                                {
                                    // Any other code, including the empty string, falls back to
                                    // the standard "g" pattern, whose output depends on the
                                    // culture used when formatting.
                                    result = "g";
                                }
                            }
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Record of one trigger, with three values set once by the constructor and exposed through
    /// read-only properties. Ordering, hashing and equality all work on the same three fields.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TriggerInfo : IEquatable<TestInterfaces.TriggerInfo>, IStructuralEquatable, IComparable<TestInterfaces.TriggerInfo>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Backing store for DisplayDate; it is internal, so code in the same assembly can read it
        /// directly.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal DateTime DisplayDateValue;

        /// <summary>
        /// Backing store for ScanDate.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal DateTime ScanDateValue;

        /// <summary>
        /// Backing store for ResultConstant; it may be null, and the hash and compare code handle
        /// that case.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string ResultConstantValue;

        /// <summary>
        /// The index in the mapping attribute gives the field's position in the record; DisplayDate
        /// is first and so decides ordering first.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public DateTime DisplayDate
        {
            get
            {
                return this.DisplayDateValue;
            }
        }

        /// <summary>
        /// Second record field, and the first tie-breaker in CompareTo.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public DateTime ScanDate
        {
            get
            {
                return this.ScanDateValue;
            }
        }

        /// <summary>
        /// Third record field, compared ordinally as the last tie-breaker.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public string ResultConstant
        {
            get
            {
                return this.ResultConstantValue;
            }
        }

        /// <summary>
        /// Stores the arguments as given, with no checks; a null resultConstant is accepted.
        /// </summary>
        public TriggerInfo(DateTime displayDate, DateTime scanDate, string resultConstant)
        {
            this.DisplayDateValue = displayDate;
            this.ScanDateValue = scanDate;
            this.ResultConstantValue = resultConstant;
        }

        /// <summary>
        /// Formats the record with the F# "%+A" structured printer, listing its fields by name.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TestInterfaces.TriggerInfo, string>>(new PrintfFormat<FSharpFunc<TestInterfaces.TriggerInfo, string>, Unit, string, string, TestInterfaces.TriggerInfo>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Typed comparison; it passes F#'s generic comparer to the three-step comparison below.
        /// </summary>
        public int CompareTo(TestInterfaces.TriggerInfo obj)
        {
            return this.CompareTo(obj, LanguagePrimitives.GenericComparer);
        }

        /// <summary>
        /// Casts before comparing, so an argument of any other type throws InvalidCastException
        /// instead of returning a result.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((TestInterfaces.TriggerInfo)obj);
        }

        /// <summary>
        /// Orders by DisplayDate, then ScanDate, then ResultConstant; each step returns as soon as
        /// it finds a difference. Two triggers with equal dates are ordered only by their result
        /// text.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            TestInterfaces.TriggerInfo triggerInfo = (TestInterfaces.TriggerInfo)obj;
            // A null other instance sorts before this one, so this returns 1.
            bool flag = triggerInfo == null;
            if (flag)
            {
                return 1;
            }
            // Display dates that differ settle the order at once; later fields are not looked at.
            int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTime>(comp, this.DisplayDateValue, triggerInfo.DisplayDateValue);
            if (num != 0)
            {
                return num;
            }
            // Reached only when the display dates are equal.
            int num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTime>(comp, this.ScanDateValue, triggerInfo.ScanDateValue);
            if (num2 != 0)
            {
                return num2;
            }
            // Ordinal comparison uses raw character codes, so "WARNING" sorts before "warning",
            // and a null constant sorts before any non-null one.
            return string.CompareOrdinal(this.ResultConstantValue, triggerInfo.ResultConstantValue);
        }

        /// <summary>
        /// Mixes the fields in reverse order of their declaration. Each step adds the field's hash
        /// to shifted copies of the running value, so the same values in different fields give
        /// different hashes.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            // A null constant contributes 0, and hashing a null string never throws here; it uses
            // the string's own hash, matching the ordinal string.Equals used by both Equals
            // methods.
            int textHash = this.ResultConstantValue != null ? this.ResultConstantValue.GetHashCode() : 0;
            // With num starting at 0, the shifts add nothing, so after this step num is the
            // constant plus the string's hash. With a null string, num is just the constant.
            num = -1640531527 + (textHash + ((num << 6) + (num >> 2)));
            // The scan date is folded in through the comparer that was passed in.
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, this.ScanDateValue) + ((num << 6) + (num >> 2)));
            // The display date is folded in last, so it is the field most spread by the shifts.
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, this.DisplayDateValue) + ((num << 6) + (num >> 2)));
            return num;
        }

        /// <summary>
        /// Uses F#'s generic equality comparer, so the result matches the one-argument form used by
        /// hash-based collections.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Structural equality through a supplied comparer for the dates. Any non-TriggerInfo,
        /// including null, gives false, and the string is always compared ordinally, whatever
        /// comparer is passed.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            TestInterfaces.TriggerInfo triggerInfo = obj as TestInterfaces.TriggerInfo;
            bool flag = triggerInfo != null;
            return flag
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<DateTime>(comp, this.DisplayDateValue, triggerInfo.DisplayDateValue)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<DateTime>(comp, this.ScanDateValue, triggerInfo.ScanDateValue)
                && string.Equals(this.ResultConstantValue, triggerInfo.ResultConstantValue);
        }

        /// <summary>
        /// Typed equality: all three fields must match. It stops at the first difference, and a
        /// null argument gives false.
        /// </summary>
        public bool Equals(TestInterfaces.TriggerInfo obj)
        {
            bool flag = obj != null;
            return flag
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<DateTime>(this.DisplayDateValue, obj.DisplayDateValue)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<DateTime>(this.ScanDateValue, obj.ScanDateValue)
                && string.Equals(this.ResultConstantValue, obj.ResultConstantValue);
        }

        /// <summary>
        /// Returns false for null or another type before calling the typed Equals, so it agrees
        /// with GetHashCode.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            TestInterfaces.TriggerInfo triggerInfo = obj as TestInterfaces.TriggerInfo;
            bool flag = triggerInfo != null;
            return flag && this.Equals(triggerInfo);
        }

    }

    /// <summary>
    /// Default IHelper implementation. The method is implemented explicitly, so it can be called
    /// only through an IHelper reference, not on a DefaultHelper variable.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class DefaultHelper : IHelper
    {
        /// <summary>
        /// Normalises the key and then tests fixed phrases one at a time. The first match returns
        /// Some with the phrase in upper case and without spaces; no match returns None. A null key
        /// throws at the normalising step.
        /// </summary>
        FSharpOption<string> IHelper.MapKeyToConstant(string key)
        {
            // Trimming and invariant lowercasing make "  Timed Out " match "timed out" and give
            // Some "TIMEDOUT". Inner spacing is not normalised, so "timed  out" with two spaces
            // does not match.
            string text = key.ToLowerInvariant().Trim();
            bool flag = string.Equals(text, "warning");
            FSharpOption<string> result;
            if (flag)
            {
                // Each constant is the matched phrase in upper case with its spaces removed; this
                // first one is the one-word case.
                result = FSharpOption<string>.Some("WARNING");
            }
            else
            {
                bool flag2 = string.Equals(text, "indeterminate");
                if (flag2)
                {
                    result = FSharpOption<string>.Some("INDETERMINATE");
                }
                else
                {
                    bool flag3 = string.Equals(text, "timed out");
                    if (flag3)
                    {
                        // "timed out" becomes "TIMEDOUT": the space is dropped, not replaced with
                        // an underscore.
                        result = FSharpOption<string>.Some("TIMEDOUT");
                    }
                    else
                    {
                        bool flag4 = string.Equals(text, "max time exceeded");
                        if (flag4)
                        {
                            result = FSharpOption<string>.Some("MAXTIMEEXCEEDED");
                        }
                        else
                        {
                            bool flag5 = string.Equals(text, "exec failed");
                            if (flag5)
                            {
                                result = FSharpOption<string>.Some("EXECFAILED");
                            }
                            else
                            {
                                bool flag6 = string.Equals(text, "module failed to start");
                                if (flag6)
                                {
                                    result = FSharpOption<string>.Some("MODULEFAILEDTOSTART");
                                }
                                else
                                {
                                    bool flag7 = string.Equals(text, "unknown error");
                                    if (flag7)
                                    {
                                        result = FSharpOption<string>.Some("UNKNOWNERROR");
                                    }
                                    else
                                    {
                                        bool flag8 = string.Equals(text, "internal error");
                                        if (flag8)
                                        {
                                            result = FSharpOption<string>.Some("INTERNALERROR");
                                        }
                                        else
                                        {
                                            bool flag9 = string.Equals(text, "exited abnormally");
                                            if (flag9)
                                            {
                                                result = FSharpOption<string>.Some("EXITEDABNORMALLY");
                                            }
                                            else
                                            {
                                                bool flag10 = string.Equals(text, "insufficient privilege");
                                                if (flag10)
                                                {
                                                    result = FSharpOption<string>.Some("INSUFFICIENTPRIVILEGE");
                                                }
                                                else
                                                {
                                                    bool flag11 = string.Equals(text, "no test");
                                                    if (flag11)
                                                    {
                                                        result = FSharpOption<string>.Some("NOTEST");
                                                    }
                                                    else
                                                    {
                                                        bool flag12 = string.Equals(text, "no module");
                                                        if (flag12)
                                                        {
                                                            result = FSharpOption<string>.Some("NOMODULE");
                                                        }
                                                        else
                                                        {
                                                            bool flag13 = string.Equals(text, "duplicate guid");
                                                            if (flag13)
                                                            {
                                                                result = FSharpOption<string>.Some("DUPLICATEGUID");
                                                            }
                                                            else
                                                            {
                                                                bool flag14 = string.Equals(text, "no indicator");
                                                                if (flag14)
                                                                {
                                                                    result = FSharpOption<string>.Some("NOINDICATOR");
                                                                }
                                                                else
                                                                {
                                                                    bool flag15 = string.Equals(text, "test not available in demo");
                                                                    if (flag15)
                                                                    {
                                                                        result = FSharpOption<string>.Some("TESTNOTAVAILABLEINDEMO");
                                                                    }
                                                                    else
                                                                    {
                                                                        bool flag16 = string.Equals(text, "no cable");
                                                                        if (flag16)
                                                                        {
                                                                            result = FSharpOption<string>.Some("NOCABLE");
                                                                        }
                                                                        else
                                                                        {
                                                                            bool flag17 = string.Equals(text, "no connection");
                                                                            if (flag17)
                                                                            {
                                                                                result = FSharpOption<string>.Some("NOCONNECTION");
                                                                            }
                                                                            else
                                                                            {
                                                                                // Unlike its neighbours, this phrase is matched only
                                                                                // as the single word "nodialtone", so the spaced
                                                                                // form "no dial tone" yields None.
                                                                                bool flag18 = string.Equals(text, "nodialtone");
                                                                                if (flag18)
                                                                                {
                                                                                    result = FSharpOption<string>.Some("NODIALTONE");
                                                                                }
                                                                                else
                                                                                {
                                                                                    bool flag19 = string.Equals(text, "no signal");
                                                                                    if (flag19)
                                                                                    {
                                                                                        result = FSharpOption<string>.Some("NOSIGNAL");
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        bool flag20 = string.Equals(text, "low signal strength");
                                                                                        if (flag20)
                                                                                        {
                                                                                            result = FSharpOption<string>.Some("LOWSIGNALSTRENGTH");
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            bool flag21 = string.Equals(text, "incorrect media");
                                                                                            if (flag21)
                                                                                            {
                                                                                                result = FSharpOption<string>.Some("INCORRECTMEDIA");
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                bool flag22 = string.Equals(text, "no media");
                                                                                                if (flag22)
                                                                                                {
                                                                                                    result = FSharpOption<string>.Some("NOMEDIA");
                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    bool flag23 = string.Equals(text, "cannot run");
                                                                                                    if (flag23)
                                                                                                    {
                                                                                                        result = FSharpOption<string>.Some("CANNOTRUN");
                                                                                                    }
                                                                                                    else
                                                                                                    {
                                                                                                        bool flag24 = string.Equals(text, "device busy");
                                                                                                        if (flag24)
                                                                                                        {
                                                                                                            result = FSharpOption<string>.Some("DEVICEBUSY");
                                                                                                        }
                                                                                                        else
                                                                                                        {
                                                                                                            bool flag25 = string.Equals(text, "device aborted");
                                                                                                            if (flag25)
                                                                                                            {
                                                                                                                result = FSharpOption<string>.Some("DEVICEABORTED");
                                                                                                            }
                                                                                                            else
                                                                                                            {
                                                                                                                bool flag26 = string.Equals(text, "no device");
                                                                                                                if (flag26)
                                                                                                                {
                                                                                                                    result = FSharpOption<string>.Some("NODEVICE");
                                                                                                                }
                                                                                                                else
                                                                                                                {
                                                                                                                    bool flag27 = string.Equals(text, "misconfigured");
                                                                                                                    if (flag27)
                                                                                                                    {
                                                                                                                        result = FSharpOption<string>.Some("MISCONFIGURED");
                                                                                                                    }
                                                                                                                    else
                                                                                                                    {
                                                                                                                        bool flag28 = string.Equals(text, "device not testable");
                                                                                                                        if (flag28)
                                                                                                                        {
                                                                                                                            result = FSharpOption<string>.Some("DEVICENOTTESTABLE");
                                                                                                                        }
                                                                                                                        else
                                                                                                                        {
                                                                                                                            bool flag29 = string.Equals(text, "device disabled");
                                                                                                                            if (flag29)
                                                                                                                            {
                                                                                                                                result = FSharpOption<string>.Some("DEVICEDISABLED");
                                                                                                                            }
                                                                                                                            else
                                                                                                                            {
                                                                                                                                // Null is how F# represents None for an option, so
                                                                                                                                // unknown keys, including an empty or all-space key,
                                                                                                                                // reach callers as None.
                                                                                                                                result = null;
                                                                                                                            }
                                                                                                                        }
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Only this point returns: a Some for one of the listed phrases, or None for anything
            // else.
            return result;
        }
    }

    /// <summary>
    /// Contract for turning a result key into a constant name; it is marked for F# tooling as an
    /// object type, and DefaultHelper is the implementation here.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface IHelper
    {
        /// <summary>
        /// Returns an F# option, with None, which is null at runtime, meaning the key has no
        /// constant; callers should check for it before reading Value.
        /// </summary>
        FSharpOption<string> MapKeyToConstant(string p0);
    }
}
