/*
 * Builds the content of a scan-warning notification as a chain of F# closures linked by FSharpx
 * Choice.bind, so the first Choice2Of2 failure skips every later stage. Given the HTML,
 * ScriptLoader loads the Notification.js resource and StylesheetLoader loads Notification.css.
 * TitleTranslationResolver then fills the script's id and version placeholders, reads the locale
 * language and looks up the Title text. BodyTranslationResolver looks up the Body text in that
 * same language and hands everything to ScanDateTranslation. Each lookup retries in English when
 * the locale yields DoNotTrigger, logging a warning and an info line through the logger adapter
 * fetched from the shared parameter state agent. Separately, WarningTriggerEvaluator uses stored
 * app-state entries to decide whether the current scan counts as a new warning and which display
 * date to report.
 */
using System;
using System.Reflection;
using AddOn.Interfaces.V1;
using static TestInterfaces;
using Utilities = Addon.Common.Utilities;
using FSharpPrintfModule = Microsoft.FSharp.Core.PrintfModule;
using UtilitiesV1 = Addon.Common.UtilitiesV1;

public static partial class SystemScanWarn
{
    internal sealed partial class BodyLoggerAdapterSelector : Microsoft.FSharp.Core.FSharpFunc<LoadParametersV1, ILoggerAdapterV1>
    {
        /// <summary>
        /// Pulls the logger adapter out of the parameters so OptionModule.Map can turn the agent's
        /// optional reply into an optional logger. When the reply is None, the map also gives None
        /// and Iterate logs nothing.
        /// </summary>
        public override ILoggerAdapterV1 Invoke(LoadParametersV1 p)
        {
            return p.loggerAdapter;
        }
    }

    /// <summary>
    /// Builds the GetAdapters message for the parameter state agent. PostAndReply supplies the
    /// reply channel, and the reply is an option of LoadParametersV1.
    /// </summary>
    [global::System.Serializable()]
    internal sealed class BodyGetAdaptersRequest : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.FSharpAsyncReplyChannel<Microsoft.FSharp.Core.FSharpOption<LoadParametersV1>>, UtilitiesV1.LoadParameterMsgs>
    {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal BodyGetAdaptersRequest()
        {
        }

        public override UtilitiesV1.LoadParameterMsgs Invoke(Microsoft.FSharp.Control.FSharpAsyncReplyChannel<Microsoft.FSharp.Core.FSharpOption<LoadParametersV1>> rc)
        {
            return UtilitiesV1.LoadParameterMsgs.NewGetAdapters(rc);
        }
    }

    /// <summary>
    /// Last translation stage. It carries everything gathered so far: the HTML, the stylesheet, the
    /// script with its placeholders already filled and the chosen language. It receives the Title
    /// text from the previous bind.
    /// </summary>
    [global::System.Serializable()]
    internal sealed class BodyTranslationResolver : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpChoice<string, global::Addon.Common.Utilities.ChoiceMessage>>
    {
        public global::Addon.Interfaces.V3.LoadParametersV3 loadParameters;

        public global::Addon.Interfaces.V3.IToolboxCustomNotificationV3 notification;

        public global::System.Reflection.Assembly assembly;

        public global::TestInterfaces.TriggerInfo triggerInfo;

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public string html;

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public string stylesheet;

        /// <summary>
        /// Holds the script text after the {{id}} and {{version}} substitution done in
        /// TitleTranslationResolver.
        /// </summary>
        public string JavaScript;

        /// <summary>
        /// Holds the language TitleTranslationResolver read from the locale, so Title and Body are
        /// looked up in the same language.
        /// </summary>
        public string language;

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal BodyTranslationResolver(global::Addon.Interfaces.V3.LoadParametersV3 loadParameters, global::Addon.Interfaces.V3.IToolboxCustomNotificationV3 notification, global::System.Reflection.Assembly assembly, global::TestInterfaces.TriggerInfo triggerInfo, string html, string stylesheet, string js, string language)
        {
            this.loadParameters = loadParameters;
            this.notification = notification;
            this.assembly = assembly;
            this.triggerInfo = triggerInfo;
            this.html = html;
            this.stylesheet = stylesheet;
            this.JavaScript = js;
            this.language = language;
        }
        /// <summary>
        /// Looks up the Body text and, on success, passes it to ScanDateTranslation together with
        /// the title. The continuation is built before the lookup, so it captures the title
        /// whichever branch runs.
        /// </summary>
        public override Microsoft.FSharp.Core.FSharpChoice<string, global::Addon.Common.Utilities.ChoiceMessage> Invoke(string title)
        {
            ScanDateTranslation continuation = new ScanDateTranslation(loadParameters, notification, assembly, triggerInfo, html, stylesheet, JavaScript, language, title);
            // Calls GetTranslation with the Body key, the captured language and the assembly; the
            // result is either the text or a ChoiceMessage failure.
            Microsoft.FSharp.Core.FSharpChoice<string, Addon.Common.Utilities.ChoiceMessage> translation = Addon.Common.Utilities.GetTranslation("Body", language, assembly);
            // Only a DoNotTrigger failure leads to the English retry. Any other failure goes to
            // bind unchanged, and bind then skips the continuation.
            if (((object)translation) is Microsoft.FSharp.Core.FSharpChoice<string, Addon.Common.Utilities.ChoiceMessage>.Choice2Of2)
            {
                Microsoft.FSharp.Core.FSharpChoice<string, Addon.Common.Utilities.ChoiceMessage>.Choice2Of2 failure = (Microsoft.FSharp.Core.FSharpChoice<string, Addon.Common.Utilities.ChoiceMessage>.Choice2Of2)((object)translation);
                if (((object)failure.Item) is Addon.Common.Utilities.ChoiceMessage.DoNotTrigger)
                {
                    string message;
                    
                    {
                        // Builds a curried format that takes two strings: for language de and key
                        // Body it yields "warning: de_Body_missing".
                        Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> format = Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>, Microsoft.FSharp.Core.Unit, string, string, Tuple<string, string>>("warning: %s_%s_missing"));
                        message = Microsoft.FSharp.Core.FSharpFunc<string, string>.InvokeFast<string>(new CurriedStringWrapper(format), language, "Body");
                        // Sends a GetAdapters request to the parameter state agent with a null
                        // timeout (F# None). It maps the optional parameters to their logger
                        // adapter and passes the adapter, if any, to LogWarnMessageWithDefault
                        // with the message.
                        Microsoft.FSharp.Core.OptionModule.Iterate<ILoggerAdapterV1>(new LogWarnMessageWithDefault(notification, message), Microsoft.FSharp.Core.OptionModule.Map<LoadParametersV1, ILoggerAdapterV1>(new LoaderAdapterSelector(), Addon.Common.UtilitiesV1.ParameterStateV1.PostAndReply<Microsoft.FSharp.Core.FSharpOption<LoadParametersV1>>(new AdapterMessageFactory(), null)));
                    }
                    // This message is built after the warning block, so the warning is logged
                    // before the info line. Applying "en" yields "Attempting to retrieve default
                    // language: en".
                    message = FSharpPrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<string, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<string, string>, Microsoft.FSharp.Core.Unit, string, string, string>("Attempting to retrieve default language: %s")).Invoke("en");
                    Microsoft.FSharp.Core.OptionModule.Iterate<ILoggerAdapterV1>(new LogInfoNotifier(notification, message), Microsoft.FSharp.Core.OptionModule.Map<LoadParametersV1, ILoggerAdapterV1>(new BodyLoggerAdapterSelector(), Addon.Common.UtilitiesV1.ParameterStateV1.PostAndReply<Microsoft.FSharp.Core.FSharpOption<LoadParametersV1>>(new BodyGetAdaptersRequest(), null)));
                    // The English result replaces the locale result even if it also fails, so the
                    // caller sees the English failure rather than the locale's DoNotTrigger.
                    translation = Addon.Common.Utilities.GetTranslation("Body", "en", assembly);
                }
            }
            // Choice.bind runs ScanDateTranslation only on Choice1Of2, so a missing Body text ends
            // the chain here with the failure value.
            return global::FSharpx.Choice.bind<string, string, global::Addon.Common.Utilities.ChoiceMessage>(continuation, translation);
        }
    }

    /// <summary>
    /// Forwards a string to the wrapped function. PartialStringApplier wraps each partially applied
    /// printf result in this, so InvokeFast sees plain FSharpFunc values at both steps.
    /// </summary>
    [global::System.Serializable()]
    internal sealed class StringContinuation : Microsoft.FSharp.Core.FSharpFunc<string, string>
    {
        [System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<string, string> Continuation;

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal StringContinuation(Microsoft.FSharp.Core.FSharpFunc<string, string> continuation)
        {
            this.Continuation = continuation;
        }
        public override string Invoke(string value)
        {
            return this.Continuation.Invoke(value);
        }
    }

    [global::System.Serializable()]
    internal sealed class PartialStringApplier : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>
    {
        [System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> Binder;

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal PartialStringApplier(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> binder)
        {
            this.Binder = binder;
        }
        /// <summary>
        /// Applies the first argument to the curried printf function and returns a function
        /// awaiting the second. For example, InvokeFast(applier, "fr", "Title") yields "warning:
        /// fr_Title_missing".
        /// </summary>
        public override Microsoft.FSharp.Core.FSharpFunc<string, string> Invoke(string value)
        {
            Microsoft.FSharp.Core.FSharpFunc<string, string> applied = this.Binder.Invoke(value);
            return new StringContinuation(applied);
        }
    }

    /// <summary>
    /// Iterate callback that writes msg as a warning tagged with the notification's Id and Version.
    /// It runs only when the agent's reply contained parameters.
    /// </summary>
    [global::System.Serializable()]
    internal sealed class WarnLogAction : Microsoft.FSharp.Core.FSharpFunc<ILoggerAdapterV1, Microsoft.FSharp.Core.Unit>
    {
        public global::Addon.Interfaces.V3.IToolboxCustomNotificationV3 notification;

        [System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public string msg;

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal WarnLogAction(global::Addon.Interfaces.V3.IToolboxCustomNotificationV3 notification, string msg)
        {
            this.notification = notification;
            this.msg = msg;
        }
        public override Microsoft.FSharp.Core.Unit Invoke(ILoggerAdapterV1 logger)
        {
            logger.Warn(this.notification.Id, this.notification.Version, this.msg);
            // A null return is how F# represents unit, the value this function type must return.
            return null;
        }
    }

    /// <summary>
    /// Selects the logger adapter for the Title warning, matching BodyLoggerAdapterSelector.
    /// </summary>
    [global::System.Serializable()]
    internal sealed class TitleLoggerAdapterSelector : Microsoft.FSharp.Core.FSharpFunc<LoadParametersV1, ILoggerAdapterV1>
    {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal TitleLoggerAdapterSelector()
        {
        }

        public override ILoggerAdapterV1 Invoke(LoadParametersV1 p)
        {
            return p.loggerAdapter;
        }
    }

    /// <summary>
    /// Builds the GetAdapters message used when logging the Title warning.
    /// </summary>
    [global::System.Serializable()]
    internal sealed class TitleGetAdaptersRequest : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.FSharpAsyncReplyChannel<Microsoft.FSharp.Core.FSharpOption<LoadParametersV1>>, UtilitiesV1.LoadParameterMsgs>
    {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal TitleGetAdaptersRequest()
        {
        }

        public override UtilitiesV1.LoadParameterMsgs Invoke(Microsoft.FSharp.Control.FSharpAsyncReplyChannel<Microsoft.FSharp.Core.FSharpOption<LoadParametersV1>> rc)
        {
            return UtilitiesV1.LoadParameterMsgs.NewGetAdapters(rc);
        }
    }

    /// <summary>
    /// Iterate callback that writes msg at info level, tagged with the notification's Id and
    /// Version.
    /// </summary>
    [global::System.Serializable()]
    internal sealed class InfoLogAction : Microsoft.FSharp.Core.FSharpFunc<ILoggerAdapterV1, Microsoft.FSharp.Core.Unit>
    {
        public global::Addon.Interfaces.V3.IToolboxCustomNotificationV3 notification;

        [System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public string msg;

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal InfoLogAction(global::Addon.Interfaces.V3.IToolboxCustomNotificationV3 notification, string msg)
        {
            this.notification = notification;
            this.msg = msg;
        }
        public override Microsoft.FSharp.Core.Unit Invoke(ILoggerAdapterV1 logger)
        {
            logger.Info(this.notification.Id, this.notification.Version, this.msg);
            // Returns F# unit as null, as in WarnLogAction.
            return null;
        }
    }

    /// <summary>
    /// Selects the logger adapter for the info line about falling back to English.
    /// </summary>
    [global::System.Serializable()]
    internal sealed class DefaultLoggerAdapterSelector : Microsoft.FSharp.Core.FSharpFunc<LoadParametersV1, ILoggerAdapterV1>
    {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal DefaultLoggerAdapterSelector()
        {
        }

        public override ILoggerAdapterV1 Invoke(LoadParametersV1 p)
        {
            return p.loggerAdapter;
        }
    }

    /// <summary>
    /// Builds the GetAdapters message used when logging the English fallback for Title.
    /// </summary>
    [global::System.Serializable()]
    internal sealed class DefaultTitleGetAdaptersRequest : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.FSharpAsyncReplyChannel<Microsoft.FSharp.Core.FSharpOption<LoadParametersV1>>, UtilitiesV1.LoadParameterMsgs>
    {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal DefaultTitleGetAdaptersRequest()
        {
        }

        public override UtilitiesV1.LoadParameterMsgs Invoke(Microsoft.FSharp.Control.FSharpAsyncReplyChannel<Microsoft.FSharp.Core.FSharpOption<LoadParametersV1>> rc)
        {
            return UtilitiesV1.LoadParameterMsgs.NewGetAdapters(rc);
        }
    }

    /// <summary>
    /// Receives the stylesheet text and carries the HTML and the raw script. It prepares the script
    /// and locale, then looks up the Title text before passing control to BodyTranslationResolver.
    /// </summary>
    [global::System.Serializable()]
    internal sealed class TitleTranslationResolver : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpChoice<string, global::Addon.Common.Utilities.ChoiceMessage>>
    {
        public global::Addon.Interfaces.V3.LoadParametersV3 loadParameters;

        public global::Addon.Interfaces.V3.IToolboxCustomNotificationV3 notification;

        public global::System.Reflection.Assembly assembly;

        public global::TestInterfaces.TriggerInfo triggerInfo;

        [System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public string html;

        [System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public string script;

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal TitleTranslationResolver(global::Addon.Interfaces.V3.LoadParametersV3 loadParameters, global::Addon.Interfaces.V3.IToolboxCustomNotificationV3 notification, global::System.Reflection.Assembly assembly, global::TestInterfaces.TriggerInfo triggerInfo, string html, string script)
        {
            this.loadParameters = loadParameters;
            this.notification = notification;
            this.assembly = assembly;
            this.triggerInfo = triggerInfo;
            this.html = html;
            this.script = script;
        }
        /// <summary>
        /// The parameter is the Notification.css content produced by StylesheetLoader's bind.
        /// </summary>
        public override Microsoft.FSharp.Core.FSharpChoice<string, Addon.Common.Utilities.ChoiceMessage> Invoke(string stylesheet)
        {
            // Fills the placeholders once, before the script travels further down the chain. With
            // Id "abc" and Version 3, the text "{{id}}-{{version}}" becomes "abc-3". Every
            // occurrence is replaced, not only the first.
            string scriptText = this.script.Replace("{{id}}", this.notification.Id).Replace("{{version}}", (this.notification.Version).ToString());
            // Reads the locale language once here and passes it to BodyTranslationResolver, so
            // both lookups, and their fallback decisions, use the same value.
            string language = this.loadParameters.reaverAdapter.GetLocale().language;
            // The continuation receives the Title text from the bind at the end, along with the
            // stylesheet and the substituted script.
            BodyTranslationResolver continuation = new BodyTranslationResolver(this.loadParameters, this.notification, this.assembly, this.triggerInfo, this.html, stylesheet, scriptText, language);
            Microsoft.FSharp.Core.FSharpChoice<string, Addon.Common.Utilities.ChoiceMessage> translation = Addon.Common.Utilities.GetTranslation("Title", language, assembly);
            // As in the Body stage, only a DoNotTrigger failure leads to the English retry. Any
            // other failure passes through to bind and stops the chain.
            if (((object)translation) is Microsoft.FSharp.Core.FSharpChoice<string, Addon.Common.Utilities.ChoiceMessage>.Choice2Of2)
            {
                Microsoft.FSharp.Core.FSharpChoice<string, Addon.Common.Utilities.ChoiceMessage>.Choice2Of2 failure = (Microsoft.FSharp.Core.FSharpChoice<string, Addon.Common.Utilities.ChoiceMessage>.Choice2Of2)((object)translation);
                if (((object)failure.Item) is Addon.Common.Utilities.ChoiceMessage.DoNotTrigger)
                {
                    string message;
                    
                    {
                        // For language fr and key Title, the format produces "warning:
                        // fr_Title_missing".
                        Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> format = Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>, Microsoft.FSharp.Core.Unit, string, string, Tuple<string, string>>("warning: %s_%s_missing"));
                        message = Microsoft.FSharp.Core.FSharpFunc<string, string>.InvokeFast<string>(new PartialStringApplier(format), language, "Title");
                        // Asks the parameter state agent for the adapters with a null timeout,
                        // then logs the warning only when parameters come back.
                        Microsoft.FSharp.Core.OptionModule.Iterate<ILoggerAdapterV1>(new WarnLogAction(notification, message), Microsoft.FSharp.Core.OptionModule.Map<LoadParametersV1, ILoggerAdapterV1>(new TitleLoggerAdapterSelector(), Addon.Common.UtilitiesV1.ParameterStateV1.PostAndReply<Microsoft.FSharp.Core.FSharpOption<LoadParametersV1>>(new TitleGetAdaptersRequest(), null)));
                    }
                    // Built after the warning block, so the log shows the warning first and then
                    // this info line.
                    message = FSharpPrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<string, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<string, string>, Microsoft.FSharp.Core.Unit, string, string, string>("Attempting to retrieve default language: %s")).Invoke("en");
                    Microsoft.FSharp.Core.OptionModule.Iterate<ILoggerAdapterV1>(new InfoLogAction(notification, message), Microsoft.FSharp.Core.OptionModule.Map<LoadParametersV1, ILoggerAdapterV1>(new DefaultLoggerAdapterSelector(), Addon.Common.UtilitiesV1.ParameterStateV1.PostAndReply<Microsoft.FSharp.Core.FSharpOption<LoadParametersV1>>(new DefaultTitleGetAdaptersRequest(), null)));
                    // The English lookup result is returned as is, even when it fails, and no
                    // further fallback is tried.
                    translation = Addon.Common.Utilities.GetTranslation("Title", "en", assembly);
                }
            }
            // Runs BodyTranslationResolver with the Title text only when the Choice is Choice1Of2.
            return global::FSharpx.Choice.bind<string, string, global::Addon.Common.Utilities.ChoiceMessage>(continuation, translation);
        }
    }

    /// <summary>
    /// Receives the loaded script text and loads Notification.css from the same assembly. It passes
    /// the stylesheet on to TitleTranslationResolver only when that load succeeds.
    /// </summary>
    [global::System.Serializable()]
    internal sealed class StylesheetLoader : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpChoice<string, Addon.Common.Utilities.ChoiceMessage>>
    {
        public global::Addon.Interfaces.V3.LoadParametersV3 loadParameters;

        public global::Addon.Interfaces.V3.IToolboxCustomNotificationV3 notification;

        public global::System.Reflection.Assembly assembly;

        public global::TestInterfaces.TriggerInfo triggerInfo;

        [System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public string html;

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal StylesheetLoader(global::Addon.Interfaces.V3.LoadParametersV3 loadParameters, global::Addon.Interfaces.V3.IToolboxCustomNotificationV3 notification, global::System.Reflection.Assembly assembly, global::TestInterfaces.TriggerInfo triggerInfo, string html)
        {
            this.loadParameters = loadParameters;
            this.notification = notification;
            this.assembly = assembly;
            this.triggerInfo = triggerInfo;
            this.html = html;
        }
        public override Microsoft.FSharp.Core.FSharpChoice<string, Addon.Common.Utilities.ChoiceMessage> Invoke(string script)
        {
            // If loadResource returns a failure, Choice.bind returns it directly, so no
            // translation is looked up and nothing is logged.
            return global::FSharpx.Choice.bind<string, string, global::Addon.Common.Utilities.ChoiceMessage>(new TitleTranslationResolver(this.loadParameters, this.notification, this.assembly, this.triggerInfo, this.html, script), global::NotificationBase.loadResource("Notification.css", this.assembly));
        }
    }

    /// <summary>
    /// Starts the content chain: it receives the HTML and loads Notification.js from the given
    /// assembly. It binds the script text into StylesheetLoader, which carries the HTML along.
    /// </summary>
    [global::System.Serializable()]
    internal sealed class ScriptLoader : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpChoice<string, Addon.Common.Utilities.ChoiceMessage>>
    {
        public global::Addon.Interfaces.V3.LoadParametersV3 loadParameters;

        public global::Addon.Interfaces.V3.IToolboxCustomNotificationV3 notification;

        public global::System.Reflection.Assembly assembly;

        public global::TestInterfaces.TriggerInfo triggerInfo;

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal ScriptLoader(global::Addon.Interfaces.V3.LoadParametersV3 loadParameters, global::Addon.Interfaces.V3.IToolboxCustomNotificationV3 notification, global::System.Reflection.Assembly assembly, global::TestInterfaces.TriggerInfo triggerInfo)
        {
            this.loadParameters = loadParameters;
            this.notification = notification;
            this.assembly = assembly;
            this.triggerInfo = triggerInfo;
        }
        public override Microsoft.FSharp.Core.FSharpChoice<string, Addon.Common.Utilities.ChoiceMessage> Invoke(string html)
        {
            // A failed script load ends the chain here, before the stylesheet is read.
            return global::FSharpx.Choice.bind<string, string, global::Addon.Common.Utilities.ChoiceMessage>(new StylesheetLoader(this.loadParameters, this.notification, this.assembly, this.triggerInfo, html), global::NotificationBase.loadResource("Notification.js", this.assembly));
        }
    }

    /// <summary>
    /// Decides whether the current scan result is a new warning and what display date to report. It
    /// keeps a latest-warning date and a display date in the app-state store between runs.
    /// </summary>
    [global::System.Serializable()]
    internal sealed class WarningTriggerEvaluator : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpChoice<global::TestInterfaces.TriggerInfo, global::Addon.Common.Utilities.ChoiceMessage>>
    {
        [System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::AddOn.Interfaces.V1.IAppStateDataStoreAdapterV1 appState;

        [System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::IEventDataStoreAdapter.V1.ScriptResultLogV1 scriptResult;

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal WarningTriggerEvaluator(global::AddOn.Interfaces.V1.IAppStateDataStoreAdapterV1 appState, global::IEventDataStoreAdapter.V1.ScriptResultLogV1 scriptResult)
        {
            this.appState = appState;
            this.scriptResult = scriptResult;
        }
        /// <summary>
        /// Works in two phases. First it settles whether the warning is new, updating the latest
        /// date when it is. Then it settles the display date. It returns a TriggerInfo in every
        /// case.
        /// </summary>
        public override Microsoft.FSharp.Core.FSharpChoice<global::TestInterfaces.TriggerInfo, Addon.Common.Utilities.ChoiceMessage> Invoke(string detail)
        {
            bool isNewWarning;

            {
                string latestKey = "notification.System.Scan.Warn.latest.warning.date";
                Microsoft.FSharp.Core.FSharpOption<string> storedLatest = this.appState.RequestEntry(latestKey);
                // A null option is F# None, meaning the key is absent. No warning has been
                // recorded, so this scan is new and its timestamp becomes the baseline.
                if (storedLatest == null)
                {
                    string keyToAdd = "notification.System.Scan.Warn.latest.warning.date";
                    System.DateTime utctimestamp = this.scriptResult.timeStamp;
                    // The stored value keeps the fractional seconds, so the same scan compares
                    // as equal after a reload and is not treated as new again. The literal Z
                    // is written without converting, so the value only reads as UTC if timeStamp
                    // already is UTC.
                    string stamp = utctimestamp.ToString("yyyy-MM-ddTHH:mm:ss.FFFFFFFZ");
                    this.appState.AddEntry(keyToAdd, stamp);
                    isNewWarning = true;
                }
                else
                {
                    Microsoft.FSharp.Core.FSharpOption<string> latestEntry = storedLatest;
                    string last_date = latestEntry.Value;
                    // ParseISO8601 returns a success flag and a value, and the value is used only
                    // when the flag is true.
                    Tuple<bool, System.DateTime> tuple_1 = Addon.Common.Utilities.ParseISO8601(last_date);
                    bool flag_1 = tuple_1.Item1;
                    System.DateTime last_date_2 = tuple_1.Item2;
                    // A stored date at or after the scan's means this scan was already seen. With
                    // a stored 10:05 and a scan at 10:05, the warning is not new. A scan at 10:07
                    // is new and its time is written back. An unparsable stored value also counts
                    // as new, so it is replaced.
                    if (flag_1 && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericGreaterOrEqualIntrinsic<System.DateTime>(last_date_2, this.scriptResult.timeStamp))
                    {
                        isNewWarning = false;
                    }
                    else
                    {
                        string keyToUpdate = "notification.System.Scan.Warn.latest.warning.date";
                        System.DateTime timeStamp = this.scriptResult.timeStamp;
                        // Uses the same format as the first write, so later runs parse and compare
                        // the value the same way.
                        string updatedStamp = timeStamp.ToString("yyyy-MM-ddTHH:mm:ss.FFFFFFFZ");
                        this.appState.AddEntry(keyToUpdate, updatedStamp);
                        isNewWarning = true;
                    }
                }
            }
            bool flag = isNewWarning;
            System.DateTime now;

            {
                // A new warning sets the display date to the current UTC time and removes the
                // status entry, so status stored for the earlier warning is not carried over.
                if (flag)
                {
                    System.DateTime utc = System.DateTime.UtcNow;
                    this.appState.AddEntry("notification.System.Scan.Warn.display.date", utc.ToString("yyyy-MM-ddTHH:mm:ss.FFFFFFFZ"));
                    this.appState.RemoveEntry("notification.System.Scan.Warn.status");
                    now = utc;
                }
                else
                {
                    // For a warning already seen, the stored display date is kept, so the reported
                    // date stays fixed across runs.
                    Microsoft.FSharp.Core.FSharpOption<string> storedDisplay = this.appState.RequestEntry("notification.System.Scan.Warn.display.date");
                    // A missing display entry is created with the current UTC time, which later
                    // runs then reuse.
                    if (storedDisplay == null)
                    {
                        System.DateTime utc_1 = System.DateTime.UtcNow;
                        this.appState.AddEntry("notification.System.Scan.Warn.display.date", utc_1.ToString("yyyy-MM-ddTHH:mm:ss.FFFFFFFZ"));
                        now = utc_1;
                    }
                    else
                    {
                        Microsoft.FSharp.Core.FSharpOption<string> displayEntry = storedDisplay;
                        string last_display = displayEntry.Value;
                        Tuple<bool, System.DateTime> tuple_2 = Addon.Common.Utilities.ParseISO8601(last_display);
                        bool flag_2 = tuple_2.Item1;
                        System.DateTime last_display_2 = tuple_2.Item2;
                        // An unparsable display entry is overwritten with the current UTC time
                        // instead of being used.
                        if (flag_2)
                        {
                            now = last_display_2;
                        }
                        else
                        {
                            System.DateTime utc_2 = System.DateTime.UtcNow;
                            this.appState.AddEntry("notification.System.Scan.Warn.display.date", utc_2.ToString("yyyy-MM-ddTHH:mm:ss.FFFFFFFZ"));
                            now = utc_2;
                        }
                    }
                }
            }
            System.DateTime now_1 = now;
            // Builds TriggerInfo from the display date, the scan timestamp and the detail string,
            // in that order.
            TriggerInfo trigger = new TriggerInfo(now_1, this.scriptResult.timeStamp, detail);
            // Returns success in every branch; this evaluator never produces a ChoiceMessage
            // failure, whether the warning is new or not.
            return Microsoft.FSharp.Core.FSharpChoice<TriggerInfo, Addon.Common.Utilities.ChoiceMessage>.NewChoice1Of2(trigger);
        }
    }
}
