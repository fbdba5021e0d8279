/*
 * Resolves localized "Result" and "ViewEvent" strings for a notification's language. When a key is
 * reported missing, it logs the gap, retries in English and passes each resolved string to the
 * next step of a chain of function objects. ResultContinuation takes one more string and looks up
 * "Result"; on success it binds that text into a ViewEventContinuation, which looks up "ViewEvent"
 * and binds into ScriptNameResolver. Each link carries the same captured parameters and adds one
 * trailing string argument. Logging uses small FSharpFunc objects: a request factory wraps a reply
 * channel in a GetAdapters message, ParameterStateV1.PostAndReply yields an optional
 * LoadParametersV1, a selector picks its loggerAdapter, and a log action writes an entry tagged
 * with the notification's Id and Version. Lookup failures are Choice2Of2 values and cut the chain
 * short through FSharpx.Choice.bind.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
public static partial class SystemScanWarn
{
    /// <summary>
    /// Logger action for the info entry of the ViewEvent fallback. It captures the notification and
    /// the already formatted text so that OptionModule.Iterate can run it, and it only runs when a
    /// logger adapter was actually obtained.
    /// </summary>
    [Serializable]
    internal sealed class ViewEventInfoLogAction : FSharpFunc<AddOn.Interfaces.V1.ILoggerAdapterV1, Unit>
    {
        /// <summary>
        /// Source of the Id and Version that tag the entry written by Invoke.
        /// </summary>
        public Addon.Interfaces.V3.IToolboxCustomNotificationV3 notification;
        /// <summary>
        /// Preformatted text, for example "Attempting to retrieve default language: en"; the
        /// attribute hides it from debugger variable views.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(
             System.Diagnostics.DebuggerBrowsableState.Never)]
        public string msg;
        [System.Diagnostics.DebuggerNonUserCode]
        internal ViewEventInfoLogAction(Addon.Interfaces.V3.IToolboxCustomNotificationV3 notification,
                    string msg)
        {
            this.notification = notification;
            this.msg = msg;
        }
        /// <summary>
        /// Writes one Info entry and returns null, which is how F# represents the unit value, so
        /// the object fits FSharpFunc&lt;_, Unit&gt;.
        /// </summary>
        public override Unit Invoke(AddOn.Interfaces.V1.ILoggerAdapterV1 logger)
        {
            logger.Info(notification.Id, notification.Version, msg);
            return null;
        }
    }
    /// <summary>
    /// Projection used with OptionModule.Map to turn the optional LoadParametersV1 reply into an
    /// optional logger; a None reply stays None and nothing is logged.
    /// </summary>
    [Serializable]
    internal sealed class ViewEventLoggerSelector : FSharpFunc<AddOn.Interfaces.V1.LoadParametersV1,
                                          AddOn.Interfaces.V1.ILoggerAdapterV1>
    {
        [System.Diagnostics.DebuggerNonUserCode]
        internal ViewEventLoggerSelector() { }
        public override AddOn.Interfaces.V1.ILoggerAdapterV1 Invoke(
                AddOn.Interfaces.V1.LoadParametersV1 p)
        {
            return p.loggerAdapter;
        }
    }
    /// <summary>
    /// Message factory for PostAndReply: it receives the reply channel and wraps it in a
    /// GetAdapters message, so the receiver can answer with an optional LoadParametersV1.
    /// </summary>
    [Serializable]
    internal sealed class ViewEventAdaptersRequest : FSharpFunc<FSharpAsyncReplyChannel<
                                                             FSharpOption<
                                           AddOn.Interfaces.V1.LoadParametersV1>>,
                                          Addon.Common.UtilitiesV1.LoadParameterMsgs>
    {
        [System.Diagnostics.DebuggerNonUserCode]
        internal ViewEventAdaptersRequest() { }
        public override Addon.Common.UtilitiesV1.LoadParameterMsgs Invoke(
            FSharpAsyncReplyChannel<FSharpOption<
            AddOn.Interfaces.V1.LoadParametersV1>> rc)
        {
            return Addon.Common.UtilitiesV1.LoadParameterMsgs.NewGetAdapters(rc);
        }
    }
    /// <summary>
    /// Link of the chain created by ResultContinuation. It holds the captured parameters plus the
    /// strings gathered so far, where _arg7 is the string ResultContinuation was invoked with. When
    /// invoked with one more string, it resolves the ViewEvent translation and forwards everything
    /// to ScriptNameResolver.
    /// </summary>
    [Serializable]
    internal sealed class ViewEventContinuation : FSharpFunc<string,
                                          FSharpChoice<string,
                                          Addon.Common.Utilities.ChoiceMessage>>
    {
        /// <summary>
        /// These references are passed through unchanged to the next link; only assembly,
        /// notification and language are read here, for the lookup and the logging.
        /// </summary>
        public Addon.Interfaces.V3.LoadParametersV3 loadParameters;
        public Addon.Interfaces.V3.IToolboxCustomNotificationV3 notification;
        public System.Reflection.Assembly assembly;
        public TestInterfaces.TriggerInfo triggerInfo;
        /// <summary>
        /// The _arg fields are strings gathered by earlier steps and forwarded by position, so
        /// their order in the call that builds the next link must match that link's constructor.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(
             System.Diagnostics.DebuggerBrowsableState.Never)]
        public string _arg1;
        [System.Diagnostics.DebuggerBrowsable(
             System.Diagnostics.DebuggerBrowsableState.Never)]
        public string _arg3;
        /// <summary>
        /// Filled from the constructor parameter js, which is the seventh argument; the field and
        /// parameter names differ.
        /// </summary>
        public string ScriptText;
        public string language;
        [System.Diagnostics.DebuggerBrowsable(
             System.Diagnostics.DebuggerBrowsableState.Never)]
        public string _arg4;
        [System.Diagnostics.DebuggerBrowsable(
             System.Diagnostics.DebuggerBrowsableState.Never)]
        public string _arg5;
        [System.Diagnostics.DebuggerBrowsable(
             System.Diagnostics.DebuggerBrowsableState.Never)]
        public string _arg6;
        [System.Diagnostics.DebuggerBrowsable(
             System.Diagnostics.DebuggerBrowsableState.Never)]
        public string _arg7;
        /// <summary>
        /// Only stores its arguments; no lookup or logging happens until Invoke.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        internal ViewEventContinuation(Addon.Interfaces.V3.LoadParametersV3 loadParameters,
                    Addon.Interfaces.V3.IToolboxCustomNotificationV3 notification,
                    System.Reflection.Assembly assembly,
                    TestInterfaces.TriggerInfo triggerInfo,
                    string _arg1,
                    string _arg3,
                    string js,
                    string language,
                    string _arg4,
                    string _arg5,
                    string _arg6,
                    string _arg7)
        {
            this.loadParameters = loadParameters;
            this.notification = notification;
            this.assembly = assembly;
            this.triggerInfo = triggerInfo;
            this._arg1 = _arg1;
            this._arg3 = _arg3;
            this.ScriptText = js;
            this.language = language;
            this._arg4 = _arg4;
            this._arg5 = _arg5;
            this._arg6 = _arg6;
            this._arg7 = _arg7;
        }
        /// <summary>
        /// The incoming string becomes the last argument of ScriptNameResolver. Example: with
        /// language "de" and the key present, GetTranslation returns Choice1Of2 text, bind calls
        /// ScriptNameResolver with that text, and its result is returned as is.
        /// </summary>
        public override FSharpChoice<string,
                                     Addon.Common.Utilities.ChoiceMessage> Invoke(
                                     string _arg8)
        {
            // Built up front, but Choice.bind runs it only when the lookup below ends in
            // Choice1Of2; on failure it is never invoked.
            var continuation = new SystemScanWarn.ScriptNameResolver(loadParameters, notification,
                                          assembly, triggerInfo,
                                          _arg1, _arg3, ScriptText, language,
                                          _arg4, _arg5, _arg6, _arg7, _arg8);
            // Looks up the "ViewEvent" key for the current language in the given assembly;
            // Choice1Of2 carries the text and Choice2Of2 carries a ChoiceMessage.
            var translation = Addon.Common.Utilities.GetTranslation("ViewEvent", language,
                                                          assembly);
            FSharpChoice<string, Addon.Common.Utilities.ChoiceMessage> resolved;
            // Only a Choice2Of2 result can start the fallback; a success goes straight to the
            // bind.
            if (translation.IsChoice2Of2)
            {
                var failure = ((FSharpChoice<string,
                           Addon.Common.Utilities.ChoiceMessage>.Choice2Of2)translation);
                FSharpFunc<string, FSharpFunc<string, string>> formatter;
                string message;
                // Only the DoNotTrigger case leads to the English retry; any other ChoiceMessage
                // is kept unchanged and ends the chain.
                if (failure.Item.IsDoNotTrigger)
                {
                    // Curried two-argument formatter whose format string fills the language first
                    // and the key second.
                    formatter = PrintfModule
                             .PrintFormatToStringThen(new PrintfFormat<
                                 FSharpFunc<string, FSharpFunc<string, string>>,
                                 Unit, string, string,
                                 Tuple<string, string>>(
                                 "warning: %s_%s_missing"));
                    // InvokeFast applies language and then "ViewEvent" in one call to the wrapped
                    // formatter.
                    message = FSharpFunc<string, string>.InvokeFast<string>(
                                  new SystemScanWarn.MissingKeyFormatter(formatter),
                                  language, "ViewEvent");
                    // Reads inside out: PostAndReply sends GetAdapters and returns an optional
                    // LoadParametersV1, Map picks its logger, and Iterate writes the warning. The
                    // null argument is the F# None value for the second, optional parameter.
                    OptionModule
                           .Iterate(new SystemScanWarn.ScriptWarnMessage(notification, message),
                                    OptionModule
                                    .Map(new SystemScanWarn.LoggerAdapterFromParameters(),
                                    Addon.Common.UtilitiesV1.ParameterStateV1
                                    .PostAndReply(new SystemScanWarn.AdapterRequestFactory(), null)));
                    // The info entry reuses the message variable, and its logger comes from a
                    // second GetAdapters round trip rather than from the previous reply.
                    message = PrintfModule
                                  .PrintFormatToStringThen(
                                    new PrintfFormat<FSharpFunc<string, string>,
                                    Unit, string, string, string>(
                                    "Attempting to retrieve default language: %s"))
                                  .Invoke("en");
                    OptionModule
                           .Iterate(new SystemScanWarn.ViewEventInfoLogAction(notification, message),
                                    OptionModule
                                    .Map(new SystemScanWarn.ViewEventLoggerSelector(),
                                    Addon.Common.UtilitiesV1.ParameterStateV1
                                    .PostAndReply(new SystemScanWarn.ViewEventAdaptersRequest(), null)));
                    // Retries with the fixed default "en". Its result, success or failure, goes
                    // straight to the bind with no further fallback, so a failed English lookup
                    // ends the chain with that failure.
                    resolved = Addon.Common.Utilities.GetTranslation("ViewEvent", "en",
                                                              assembly);
                }
                else
                {
                    // Keeps the original ChoiceMessage for every failure case other than
                    // DoNotTrigger.
                    resolved = failure;
                }
            }
            else
            {
                resolved = translation;
            }
            // Choice.bind returns a Choice2Of2 unchanged or calls the continuation with the
            // Choice1Of2 text.
            return (FSharpChoice<string, Addon.Common.Utilities.ChoiceMessage>)
                    FSharpx.Choice.bind(continuation, resolved);
        }
    }
    /// <summary>
    /// Forwards its single argument to the wrapped function. Together with StringCurryFunction, it
    /// lets a curried printf formatter be applied as a two-argument FSharpFunc.
    /// </summary>
    [Serializable]
    internal sealed class StringFunctionWrapper : FSharpFunc<string, string>
    {
        [System.Diagnostics.DebuggerBrowsable(
             System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpFunc<string, string> InnerFunction;
        [System.Diagnostics.DebuggerNonUserCode]
        internal StringFunctionWrapper(FSharpFunc<string, string> innerFunction)
        {
            this.InnerFunction = innerFunction;
        }
        public override string Invoke(string arg20)
        {
            return InnerFunction.Invoke(arg20);
        }
    }
    /// <summary>
    /// Adapter for a curried formatter. Applying the first string (the language) yields the
    /// partially applied formatter, which is returned inside a StringFunctionWrapper that waits for
    /// the key. ResultContinuation uses it to build "warning: &lt;language&gt;_Result_missing".
    /// </summary>
    [Serializable]
    internal sealed class StringCurryFunction : FSharpFunc<string, FSharpFunc<string, string>>
    {
        [System.Diagnostics.DebuggerBrowsable(
             System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpFunc<string, FSharpFunc<string, string>> OuterFunction;
        [System.Diagnostics.DebuggerNonUserCode]
        internal StringCurryFunction(FSharpFunc<string, FSharpFunc<string, string>> outerFunction)
        {
            this.OuterFunction = outerFunction;
        }
        public override FSharpFunc<string, string> Invoke(string arg10)
        {
            var inner = OuterFunction.Invoke(arg10);
            return new SystemScanWarn.StringFunctionWrapper(inner);
        }
    }
    /// <summary>
    /// Warning-level action that ResultContinuation uses to report a missing Result key before the
    /// English retry; it writes one Warn entry and returns the unit value.
    /// </summary>
    [Serializable]
    internal sealed class ResultWarnLogAction : FSharpFunc<AddOn.Interfaces.V1.ILoggerAdapterV1, Unit>
    {
        public Addon.Interfaces.V3.IToolboxCustomNotificationV3 notification;
        [System.Diagnostics.DebuggerBrowsable(
             System.Diagnostics.DebuggerBrowsableState.Never)]
        public string msg;
        [System.Diagnostics.DebuggerNonUserCode]
        internal ResultWarnLogAction(Addon.Interfaces.V3.IToolboxCustomNotificationV3 notification,
                    string msg)
        {
            this.notification = notification;
            this.msg = msg;
        }
        public override Unit Invoke(AddOn.Interfaces.V1.ILoggerAdapterV1 logger)
        {
            logger.Warn(notification.Id, notification.Version, msg);
            return null;
        }
    }
    /// <summary>
    /// Same projection as ViewEventLoggerSelector, paired with the Result warning.
    /// </summary>
    [Serializable]
    internal sealed class ResultLoggerSelector : FSharpFunc<AddOn.Interfaces.V1.LoadParametersV1,
                                          AddOn.Interfaces.V1.ILoggerAdapterV1>
    {
        [System.Diagnostics.DebuggerNonUserCode]
        internal ResultLoggerSelector() { }
        public override AddOn.Interfaces.V1.ILoggerAdapterV1 Invoke(
            AddOn.Interfaces.V1.LoadParametersV1 p)
        {
            return p.loggerAdapter;
        }
    }
    /// <summary>
    /// Builds the GetAdapters message for the logger lookup behind the Result warning.
    /// </summary>
    [Serializable]
    internal sealed class ResultAdaptersRequest : FSharpFunc<FSharpAsyncReplyChannel<
                                                             FSharpOption<
                                           AddOn.Interfaces.V1.LoadParametersV1>>,
                                          Addon.Common.UtilitiesV1.LoadParameterMsgs>
    {
        [System.Diagnostics.DebuggerNonUserCode]
        internal ResultAdaptersRequest() { }
        public override Addon.Common.UtilitiesV1.LoadParameterMsgs Invoke(
            FSharpAsyncReplyChannel<FSharpOption<
            AddOn.Interfaces.V1.LoadParametersV1>> rc)
        {
            return Addon.Common.UtilitiesV1.LoadParameterMsgs.NewGetAdapters(rc);
        }
    }
    /// <summary>
    /// Writes the "Attempting to retrieve default language" info entry for the Result fallback.
    /// </summary>
    [Serializable]
    internal sealed class ResultInfoLogAction : FSharpFunc<AddOn.Interfaces.V1.ILoggerAdapterV1, Unit>
    {
        public Addon.Interfaces.V3.IToolboxCustomNotificationV3 notification;
        [System.Diagnostics.DebuggerBrowsable(
             System.Diagnostics.DebuggerBrowsableState.Never)]
        public string msg;
        [System.Diagnostics.DebuggerNonUserCode]
        internal ResultInfoLogAction(Addon.Interfaces.V3.IToolboxCustomNotificationV3 notification,
                    string msg)
        {
            this.notification = notification;
            this.msg = msg;
        }
        public override Unit Invoke(AddOn.Interfaces.V1.ILoggerAdapterV1 logger)
        {
            logger.Info(notification.Id, notification.Version, msg);
            return null;
        }
    }
    /// <summary>
    /// Selector paired with the Result info entry; each log call in ResultContinuation gets its own
    /// selector and request object.
    /// </summary>
    [Serializable]
    internal sealed class ResultAdapterLoggerSelector : FSharpFunc<AddOn.Interfaces.V1.LoadParametersV1,
                                          AddOn.Interfaces.V1.ILoggerAdapterV1>
    {
        [System.Diagnostics.DebuggerNonUserCode]
        internal ResultAdapterLoggerSelector() { }
        public override AddOn.Interfaces.V1.ILoggerAdapterV1 Invoke(
            AddOn.Interfaces.V1.LoadParametersV1 p)
        {
            return p.loggerAdapter;
        }
    }
    /// <summary>
    /// Request factory for the second GetAdapters round trip, the one made for the Result info
    /// entry.
    /// </summary>
    [Serializable]
    internal sealed class ResultAdaptersRequestAlt : FSharpFunc<FSharpAsyncReplyChannel<
                                                             FSharpOption<
                                           AddOn.Interfaces.V1.LoadParametersV1>>,
                                          Addon.Common.UtilitiesV1.LoadParameterMsgs>
    {
        [System.Diagnostics.DebuggerNonUserCode]
        internal ResultAdaptersRequestAlt() { }
        public override Addon.Common.UtilitiesV1.LoadParameterMsgs Invoke(
            FSharpAsyncReplyChannel<FSharpOption<
            AddOn.Interfaces.V1.LoadParametersV1>> rc)
        {
            return Addon.Common.UtilitiesV1.LoadParameterMsgs.NewGetAdapters(rc);
        }
    }
    /// <summary>
    /// Link that carries one captured string fewer than ViewEventContinuation. On invoke it
    /// resolves the Result translation and feeds it into a new ViewEventContinuation, whose last
    /// constructor argument is the string this link was invoked with.
    /// </summary>
    [Serializable]
    internal sealed class ResultContinuation : FSharpFunc<string,
                                          FSharpChoice<string,
                                          Addon.Common.Utilities.ChoiceMessage>>
    {
        /// <summary>
        /// Captured context forwarded unchanged; only language, assembly and notification are read
        /// here.
        /// </summary>
        public Addon.Interfaces.V3.LoadParametersV3 loadParameters;
        public Addon.Interfaces.V3.IToolboxCustomNotificationV3 notification;
        public System.Reflection.Assembly assembly;
        public TestInterfaces.TriggerInfo triggerInfo;
        /// <summary>
        /// Forwarded by position into ViewEventContinuation; swapping two of them would shift every
        /// later argument.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(
             System.Diagnostics.DebuggerBrowsableState.Never)]
        public string _arg1;
        [System.Diagnostics.DebuggerBrowsable(
             System.Diagnostics.DebuggerBrowsableState.Never)]
        public string _arg3;
        /// <summary>
        /// Set from the js constructor parameter.
        /// </summary>
        public string ScriptText;
        public string language;
        [System.Diagnostics.DebuggerBrowsable(
             System.Diagnostics.DebuggerBrowsableState.Never)]
        public string _arg4;
        [System.Diagnostics.DebuggerBrowsable(
             System.Diagnostics.DebuggerBrowsableState.Never)]
        public string _arg5;
        [System.Diagnostics.DebuggerBrowsable(
             System.Diagnostics.DebuggerBrowsableState.Never)]
        public string _arg6;
        [System.Diagnostics.DebuggerNonUserCode]
        internal ResultContinuation(Addon.Interfaces.V3.LoadParametersV3 loadParameters,
                    Addon.Interfaces.V3.IToolboxCustomNotificationV3 notification,
                    System.Reflection.Assembly assembly,
                    TestInterfaces.TriggerInfo triggerInfo,
                    string _arg1,
                    string _arg3,
                    string js,
                    string language,
                    string _arg4,
                    string _arg5,
                    string _arg6)
        {
            this.loadParameters = loadParameters;
            this.notification = notification;
            this.assembly = assembly;
            this.triggerInfo = triggerInfo;
            this._arg1 = _arg1;
            this._arg3 = _arg3;
            this.ScriptText = js;
            this.language = language;
            this._arg4 = _arg4;
            this._arg5 = _arg5;
            this._arg6 = _arg6;
        }
        /// <summary>
        /// Trace with language "de" and a DoNotTrigger failure: it logs "warning:
        /// de_Result_missing", then "Attempting to retrieve default language: en", then looks up
        /// "en". If that lookup succeeds, the English text is passed to
        /// ViewEventContinuation.Invoke.
        /// </summary>
        public override FSharpChoice<string,
                                     Addon.Common.Utilities.ChoiceMessage> Invoke(
                                     string _arg7)
        {
            // Next link, run by bind only after a successful lookup; the incoming string is stored
            // as its _arg7.
            var continuation = new SystemScanWarn.ViewEventContinuation(loadParameters, notification,
                                          assembly, triggerInfo,
                                          _arg1, _arg3, ScriptText, language,
                                          _arg4, _arg5, _arg6, _arg7);
            // Looks up the "Result" key for the notification's language.
            var translation = Addon.Common.Utilities.GetTranslation("Result", language,
                                                          assembly);
            FSharpChoice<string, Addon.Common.Utilities.ChoiceMessage> resolved;
            if (translation.IsChoice2Of2)
            {
                var failure = ((FSharpChoice<string,
                           Addon.Common.Utilities.ChoiceMessage>.Choice2Of2)translation);
                FSharpFunc<string, FSharpFunc<string, string>> formatter;
                string msg;
                // Only DoNotTrigger starts the English retry; other failures propagate unchanged.
                if (failure.Item.IsDoNotTrigger)
                {
                    // Formatter takes language then key; with "de" it yields "warning:
                    // de_Result_missing".
                    formatter = PrintfModule
                             .PrintFormatToStringThen(new PrintfFormat<
                                 FSharpFunc<string, FSharpFunc<string, string>>,
                                 Unit, string, string,
                                 Tuple<string, string>>(
                                 "warning: %s_%s_missing"));
                    msg = FSharpFunc<string, string>.InvokeFast<string>(
                              new SystemScanWarn.StringCurryFunction(formatter),
                              language, "Result");
                    // The warning is written before the info entry, and either entry is skipped
                    // when PostAndReply yields None.
                    OptionModule
                           .Iterate(new SystemScanWarn.ResultWarnLogAction(notification, msg),
                                    OptionModule
                                    .Map(new SystemScanWarn.ResultLoggerSelector(),
                                    Addon.Common.UtilitiesV1.ParameterStateV1
                                    .PostAndReply(new SystemScanWarn.ResultAdaptersRequest(), null)));
                    msg = PrintfModule
                                  .PrintFormatToStringThen(
                                    new PrintfFormat<FSharpFunc<string, string>,
                                    Unit, string, string, string>(
                                    "Attempting to retrieve default language: %s"))
                                  .Invoke("en");
                    OptionModule
                           .Iterate(new SystemScanWarn.ResultInfoLogAction(notification, msg),
                                    OptionModule
                                    .Map(new SystemScanWarn.ResultAdapterLoggerSelector(),
                                    Addon.Common.UtilitiesV1.ParameterStateV1
                                    .PostAndReply(new SystemScanWarn.ResultAdaptersRequestAlt(), null)));
                    // A single retry with "en"; its outcome is final.
                    resolved = Addon.Common.Utilities.GetTranslation("Result", "en",
                                                              assembly);
                }
                else
                {
                    resolved = failure;
                }
            }
            else
            {
                resolved = translation;
            }
            // A failure passes through unchanged; a success runs the ViewEventContinuation with
            // the resolved text.
            return (FSharpChoice<string, Addon.Common.Utilities.ChoiceMessage>)
                    FSharpx.Choice.bind(continuation, resolved);
        }
    }
    /// <summary>
    /// Same forwarding as StringFunctionWrapper, paired with StringCurryFunctionAlt.
    /// </summary>
    [Serializable]
    internal sealed class StringFunctionWrapperAlt : FSharpFunc<string, string>
    {
        [System.Diagnostics.DebuggerBrowsable(
             System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpFunc<string, string> InnerFunction;
        [System.Diagnostics.DebuggerNonUserCode]
        internal StringFunctionWrapperAlt(FSharpFunc<string, string> innerFunction)
        {
            this.InnerFunction = innerFunction;
        }
        public override string Invoke(string arg20)
        {
            return InnerFunction.Invoke(arg20);
        }
    }
    /// <summary>
    /// Same currying adapter as StringCurryFunction, except that it returns a
    /// StringFunctionWrapperAlt that waits for the second string.
    /// </summary>
    [Serializable]
    internal sealed class StringCurryFunctionAlt : FSharpFunc<string, FSharpFunc<string, string>>
    {
        [System.Diagnostics.DebuggerBrowsable(
             System.Diagnostics.DebuggerBrowsableState.Never)]
        public FSharpFunc<string, FSharpFunc<string, string>> OuterFunction;
        [System.Diagnostics.DebuggerNonUserCode]
        internal StringCurryFunctionAlt(FSharpFunc<string, FSharpFunc<string, string>> outerFunction)
        {
            this.OuterFunction = outerFunction;
        }
        public override FSharpFunc<string, string> Invoke(string arg10)
        {
            var inner = OuterFunction.Invoke(arg10);
            return new SystemScanWarn.StringFunctionWrapperAlt(inner);
        }
    }
    /// <summary>
    /// Behaves like ResultWarnLogAction: it writes one Warn entry tagged with the notification's Id
    /// and Version and returns the unit value.
    /// </summary>
    [Serializable]
    internal sealed class ResultWarnLogActionAlt : FSharpFunc<AddOn.Interfaces.V1.ILoggerAdapterV1, Unit>
    {
        public Addon.Interfaces.V3.IToolboxCustomNotificationV3 notification;
        [System.Diagnostics.DebuggerBrowsable(
             System.Diagnostics.DebuggerBrowsableState.Never)]
        public string msg;
        [System.Diagnostics.DebuggerNonUserCode]
        internal ResultWarnLogActionAlt(Addon.Interfaces.V3.IToolboxCustomNotificationV3 notification,
                    string msg)
        {
            this.notification = notification;
            this.msg = msg;
        }
        public override Unit Invoke(AddOn.Interfaces.V1.ILoggerAdapterV1 logger)
        {
            logger.Warn(notification.Id, notification.Version, msg);
            return null;
        }
    }
    /// <summary>
    /// Extracts loggerAdapter from LoadParametersV1, like the other selectors, for use with
    /// OptionModule.Map.
    /// </summary>
    [Serializable]
    internal sealed class FallbackLoggerSelector : FSharpFunc<AddOn.Interfaces.V1.LoadParametersV1,
                                          AddOn.Interfaces.V1.ILoggerAdapterV1>
    {
        [System.Diagnostics.DebuggerNonUserCode]
        internal FallbackLoggerSelector() { }
        public override AddOn.Interfaces.V1.ILoggerAdapterV1 Invoke(
            AddOn.Interfaces.V1.LoadParametersV1 p)
        {
            return p.loggerAdapter;
        }
    }
    /// <summary>
    /// Wraps a reply channel in a GetAdapters message, like the other request factories.
    /// </summary>
    [Serializable]
    internal sealed class FallbackAdaptersRequest : FSharpFunc<FSharpAsyncReplyChannel<
                                                             FSharpOption<
                                           AddOn.Interfaces.V1.LoadParametersV1>>,
                                          Addon.Common.UtilitiesV1.LoadParameterMsgs>
    {
        [System.Diagnostics.DebuggerNonUserCode]
        internal FallbackAdaptersRequest() { }
        public override Addon.Common.UtilitiesV1.LoadParameterMsgs Invoke(
            FSharpAsyncReplyChannel<FSharpOption<
            AddOn.Interfaces.V1.LoadParametersV1>> rc)
        {
            return Addon.Common.UtilitiesV1.LoadParameterMsgs.NewGetAdapters(rc);
        }
    }
}
