/*
 * Defines a toolbox notification, registered as "System.Scan.Warn" version 1, that builds an HTML
 * warning page for a scan result and hands triggering and user actions to app-state handlers. Each
 * public entry point on ScanWarnContext chains one fallible step with FSharpx Choice.bind, so a
 * ChoiceMessage from loading a resource or the app state skips the rest and is returned unchanged.
 * The other classes are F# closures written out as FSharpFunc subclasses. DismissHandler takes the
 * scan result text, looks up the localized "Dismiss" label with an English fallback, and binds it
 * into HtmlTemplateFiller, which fills every placeholder in the template. Logging posts a
 * GetAdapters request to the parameter agent, maps any returned parameters to their logger, and
 * writes the message only when parameters came back.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using AddOn.Interfaces.V1;
using Addon.Interfaces.V3;
using ChoiceMessage = Addon.Common.Utilities.ChoiceMessage;
using LoadParameterMsgs = Addon.Common.UtilitiesV1.LoadParameterMsgs;
using static Addon.Common.UtilitiesV1;

[CompilationMapping(SourceConstructFlags.Module)]
public static partial class SystemScanWarn {

    /// <summary>
    /// Expression-bodied, so every read fetches Diagnostics.DiagnosticStatusMessages.StatusMessages
    /// again instead of keeping a copy here.
    /// </summary>
    public static string[] warnKeys => Diagnostics.DiagnosticStatusMessages.StatusMessages;

    /// <summary>
    /// Passes the key "System.Scan.Warn" and version 1 to the base. Each of the three overrides
    /// starts from one fallible lookup and continues only when that lookup succeeds.
    /// </summary>
    [Serializable]
    public class ScanWarnContext : NotificationBase.ToolboxNotificationBase {
        /// <summary>
        /// The constructor always sets this to a DefaultHelper, and nothing in this file assigns it
        /// again.
        /// </summary>
        internal TestInterfaces.IHelper mHelper;

        public ScanWarnContext() : base("System.Scan.Warn", 1) {
            mHelper = new TestInterfaces.DefaultHelper();
        }

        /// <summary>
        /// Loads the embedded "Notification.html" from the given assembly. If it loads, the
        /// template text goes to ScriptLoader with the parameters and trigger info. If it fails,
        /// the ChoiceMessage from loadResource is returned and ScriptLoader never runs.
        /// </summary>
        public override FSharpChoice<string, ChoiceMessage> buildHtml(LoadParametersV3 loadParameters, IToolboxCustomNotificationV3 notification, Assembly assembly, TestInterfaces.TriggerInfo triggerInfo) {
            return FSharpx.Choice.bind<string, string, ChoiceMessage>(
                new ScriptLoader(loadParameters, notification, assembly, triggerInfo),
                NotificationBase.loadResource("Notification.html", assembly));
        }

        /// <summary>
        /// Fetches the app-state adapter first. EventStoreResolver, given this context and the
        /// parameters, runs only on success and yields either the TriggerInfo or its own
        /// ChoiceMessage.
        /// </summary>
        public override FSharpChoice<TestInterfaces.TriggerInfo, ChoiceMessage> checkTriggering(
            LoadParametersV3 loadParameters, IToolboxCustomNotificationV3 notification) {
            return FSharpx.Choice.bind<IAppStateDataStoreAdapterV1, TestInterfaces.TriggerInfo, ChoiceMessage>(
                new EventStoreResolver(this, loadParameters),
                NotificationBase.getAppstate(loadParameters));
        }

        /// <summary>
        /// Same app-state-first shape: the event name, parameters and notification reach
        /// NotificationStateHandler only when getAppstate succeeds.
        /// </summary>
        public override FSharpChoice<Unit, ChoiceMessage> handleAction(
            string notificationEvent, IEnumerable<Tuple<string, string>> arguments,
            LoadParametersV3 loadParameters, IToolboxCustomNotificationV3 notification) {
            return FSharpx.Choice.bind<IAppStateDataStoreAdapterV1, Unit, ChoiceMessage>(
                new NotificationStateHandler(notificationEvent, loadParameters, notification),
                NotificationBase.getAppstate(loadParameters));
        }
    }

    /// <summary>
    /// Closure that holds every label and value for the page and waits for the one missing input,
    /// the dismiss text, which arrives as the Invoke argument.
    /// </summary>
    [Serializable]
    internal sealed class HtmlTemplateFiller : FSharpFunc<string, FSharpChoice<string, ChoiceMessage>> {
        public LoadParametersV3 loadParameters;
        public TestInterfaces.TriggerInfo triggerInfo;
        public string template;
        public string css;
        public string js;
        public string language;
        public string title;
        public string body;
        public string scanDateLabel;
        public string scanNameLabel;
        public string resultLabel;
        public string viewEventLabel;
        public string scanNameValue;
        public string scanResultValue;
        /// <summary>
        /// Offset of the scan date from the Unix epoch; it is written into the page as whole-span
        /// milliseconds.
        /// </summary>
        public TimeSpan epochTime;

        internal HtmlTemplateFiller(LoadParametersV3 loadParameters, TestInterfaces.TriggerInfo triggerInfo, string template, string css, string js, string language, string title, string body, string scanDateLabel, string scanNameLabel, string resultLabel, string viewEventLabel, string scanNameValue, string scanResultValue, TimeSpan epochTime) {
            this.loadParameters = loadParameters;
            this.triggerInfo = triggerInfo;
            this.template = template;
            this.css = css;
            this.js = js;
            this.language = language;
            this.title = title;
            this.body = body;
            this.scanDateLabel = scanDateLabel;
            this.scanNameLabel = scanNameLabel;
            this.resultLabel = resultLabel;
            this.viewEventLabel = viewEventLabel;
            this.scanNameValue = scanNameValue;
            this.scanResultValue = scanResultValue;
            this.epochTime = epochTime;
        }

        /// <summary>
        /// Replacements run in sequence over the whole growing string. Placeholder text that
        /// appears inside the inserted js or css is therefore substituted as well. string.Replace
        /// changes every occurrence, so a placeholder used several times is filled everywhere.
        /// </summary>
        public override FSharpChoice<string, ChoiceMessage> Invoke(string dismissText) {
            // {{Display_Date}} uses DisplayDateValue in local time with the format for the page
            // language. {{ScanDateValue}} uses ScanDateValue with the current culture's short date
            // pattern. ToLocalTime treats an Unspecified Kind as UTC. {{Epoch_Time}} is
            // TotalMilliseconds: a scan date one day after the epoch gives 86400000. The status
            // icon is inline SVG, so it needs no extra resource.
            var page = template
                .Replace("/*{{javascript}}*/", js)
                .Replace("/*{{css}}*/", css)
                .Replace("{{RTL}}", NotificationBase.textDirection(loadParameters))
                .Replace("{{Title}}", title)
                .Replace("{{Body}}", body)
                .Replace("{{Status_Icon}}",
                    "<svg class=\"status_icon\" version=\"1.1\" id=\"Layer_1\" xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" x=\"0px\" y=\"0px\"\n" +
                    "            viewBox=\"0 0 48 48\" style=\"enable-background:new 0 0 48 48;\" xml:space=\"preserve\">\n" +
                    "            <style type=\"text/css\">\n" +
                    "            .st0{fill:#FFFFFF;}\n" +
                    "            .st1{fill-rule:evenodd;clip-rule:evenodd;fill:#FF9900;}\n" +
                    "            </style>\n" +
                    "            <circle class=\"st0\" cx=\"24\" cy=\"24\" r=\"23\"/>\n" +
                    "            <path id=\"warning-1\" class=\"st1\" d=\"M24,38.5c-1.4,0-2.5-1.1-2.5-2.5s1.1-2.5,2.5-2.5s2.5,1.1,2.5,2.5S25.4,38.5,24,38.5z M22,10h4\n" +
                    "            v20h-4V10z M24,0C10.7,0,0,10.7,0,24s10.7,24,24,24s24-10.7,24-24S37.3,0,24,0z\"/>\n" +
                    "            </svg>\n" +
                    "            ")
                .Replace("{{Display_Date}}", triggerInfo.DisplayDateValue.ToLocalTime().ToString(TestInterfaces.getDateTimeFormat(language)))
                .Replace("{{ScanDate}}", scanDateLabel)
                .Replace("{{ScanName}}", scanNameLabel)
                .Replace("{{Result}}", resultLabel)
                .Replace("{{ViewEvent}}", viewEventLabel)
                .Replace("{{ScanDateValue}}", triggerInfo.ScanDateValue.ToLocalTime().ToShortDateString())
                .Replace("{{ScanNameValue}}", scanNameValue)
                .Replace("{{ScanResultValue}}", scanResultValue)
                .Replace("{{Epoch_Time}}", epochTime.TotalMilliseconds.ToString())
                .Replace("{{Dismiss}}", dismissText);
            // Filling cannot fail, so the result is always the success case. The Choice return
            // type only lets this serve as a bind continuation.
            return FSharpChoice<string, ChoiceMessage>.NewChoice1Of2(page);
        }
    }

    /// <summary>
    /// Forwards one string to the wrapped function, giving the second stage of the curried
    /// formatter a concrete FSharpFunc type.
    /// </summary>
    [Serializable]
    internal sealed class StringFuncWrapper : FSharpFunc<string, string> {
        public FSharpFunc<string, string> Inner;

        internal StringFuncWrapper(FSharpFunc<string, string> inner) {
            this.Inner = inner;
        }

        public override string Invoke(string value) {
            return Inner.Invoke(value);
        }
    }

    /// <summary>
    /// Adapts the two-argument printf formatter. Applying the first string returns a
    /// StringFuncWrapper around the partly applied function, so InvokeFast can supply both
    /// arguments in turn.
    /// </summary>
    [Serializable]
    internal sealed class CurriedStringFunc : FSharpFunc<string, FSharpFunc<string, string>> {
        public FSharpFunc<string, FSharpFunc<string, string>> Inner;

        internal CurriedStringFunc(FSharpFunc<string, FSharpFunc<string, string>> inner) {
            this.Inner = inner;
        }

        public override FSharpFunc<string, string> Invoke(string value) {
            return new StringFuncWrapper(Inner.Invoke(value));
        }
    }

    /// <summary>
    /// Writes msg as a warning tagged with the notification's Id and Version. Returning null is how
    /// F# unit is represented.
    /// </summary>
    [Serializable]
    internal sealed class WarnNotificationAction : FSharpFunc<ILoggerAdapterV1, Unit> {
        public IToolboxCustomNotificationV3 notification;
        public string msg;

        internal WarnNotificationAction(IToolboxCustomNotificationV3 notification, string msg) {
            this.notification = notification;
            this.msg = msg;
        }

        public override Unit Invoke(ILoggerAdapterV1 logger) {
            logger.Warn(notification.Id, notification.Version, msg);
            return null;
        }
    }

    /// <summary>
    /// Projection used with Option.Map to take the logger out of whatever load parameters the agent
    /// replies with.
    /// </summary>
    [Serializable]
    internal sealed class WarnLoggerSelector : FSharpFunc<LoadParametersV1, ILoggerAdapterV1> {
        internal WarnLoggerSelector() {
        }

        public override ILoggerAdapterV1 Invoke(LoadParametersV1 p) {
            return p.loggerAdapter;
        }
    }

    /// <summary>
    /// Wraps the reply channel that PostAndReply creates in a GetAdapters message, so the agent can
    /// answer with optional load parameters.
    /// </summary>
    [Serializable]
    internal sealed class WarnAdapterRequest : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>>, LoadParameterMsgs> {
        internal WarnAdapterRequest() {
        }

        public override LoadParameterMsgs Invoke(FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>> rc) {
            return LoadParameterMsgs.NewGetAdapters(rc);
        }
    }

    /// <summary>
    /// Info-level counterpart of WarnNotificationAction, using the same Id and Version tagging.
    /// </summary>
    [Serializable]
    internal sealed class InfoNotificationAction : FSharpFunc<ILoggerAdapterV1, Unit> {
        public IToolboxCustomNotificationV3 notification;
        public string msg;

        internal InfoNotificationAction(IToolboxCustomNotificationV3 notification, string msg) {
            this.notification = notification;
            this.msg = msg;
        }

        public override Unit Invoke(ILoggerAdapterV1 logger) {
            logger.Info(notification.Id, notification.Version, msg);
            return null;
        }
    }

    /// <summary>
    /// Same projection as WarnLoggerSelector, used for the info message.
    /// </summary>
    [Serializable]
    internal sealed class InfoLoggerSelector : FSharpFunc<LoadParametersV1, ILoggerAdapterV1> {
        internal InfoLoggerSelector() {
        }

        public override ILoggerAdapterV1 Invoke(LoadParametersV1 p) {
            return p.loggerAdapter;
        }
    }

    /// <summary>
    /// Same GetAdapters message as WarnAdapterRequest; a fresh one is built for each round trip.
    /// </summary>
    [Serializable]
    internal sealed class InfoAdapterRequest : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>>, LoadParameterMsgs> {
        internal InfoAdapterRequest() {
        }

        public override LoadParameterMsgs Invoke(FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>> rc) {
            return LoadParameterMsgs.NewGetAdapters(rc);
        }
    }

    /// <summary>
    /// Closure holding every page input except the scan result. When invoked with that result, it
    /// resolves the dismiss label and produces the finished page through HtmlTemplateFiller.
    /// </summary>
    [Serializable]
    internal sealed class DismissHandler : FSharpFunc<string, FSharpChoice<string, ChoiceMessage>> {
        public LoadParametersV3 loadParameters;
        public IToolboxCustomNotificationV3 notification;
        public Assembly assembly;
        public TestInterfaces.TriggerInfo triggerInfo;
        public string template;
        public string css;
        public string js;
        public string language;
        public string title;
        public string body;
        public string scanDateLabel;
        public string scanNameLabel;
        public string resultLabel;
        public string viewEventLabel;
        public string scanNameValue;

        internal DismissHandler(LoadParametersV3 loadParameters, IToolboxCustomNotificationV3 notification, Assembly assembly, TestInterfaces.TriggerInfo triggerInfo, string template, string css, string js, string language, string title, string body, string scanDateLabel, string scanNameLabel, string resultLabel, string viewEventLabel, string scanNameValue) {
            this.loadParameters = loadParameters;
            this.notification = notification;
            this.assembly = assembly;
            this.triggerInfo = triggerInfo;
            this.template = template;
            this.css = css;
            this.js = js;
            this.language = language;
            this.title = title;
            this.body = body;
            this.scanDateLabel = scanDateLabel;
            this.scanNameLabel = scanNameLabel;
            this.resultLabel = resultLabel;
            this.viewEventLabel = viewEventLabel;
            this.scanNameValue = scanNameValue;
        }

        public override FSharpChoice<string, ChoiceMessage> Invoke(string scanResultValue) {
            // DateTime subtraction compares ticks and ignores Kind. The epoch offset therefore
            // comes from ScanDateValue as stored, not from the local-time value shown on the page.
            var epochTime = triggerInfo.ScanDateValue - new DateTime(1970, 1, 1);
            var fillTemplate = new HtmlTemplateFiller(loadParameters, triggerInfo, template, css, js, language, title, body, scanDateLabel, scanNameLabel, resultLabel, viewEventLabel, scanNameValue, scanResultValue, epochTime);
            // Looks up "Dismiss" in the page language. Any failure other than DoNotTrigger is kept
            // as is and returned by the final bind without trying another language.
            var dismissText = Addon.Common.Utilities.GetTranslation("Dismiss", language, assembly);

            // The as cast yields null for a successful lookup, so the fallback branch runs only on
            // a DoNotTrigger failure.
            var missing = dismissText as FSharpChoice<string, ChoiceMessage>.Choice2Of2;
            if (missing != null && missing.Item is ChoiceMessage.DoNotTrigger) {
                // Curried formatter with two %s holes. With language "fr", the message becomes
                // "warning: fr_Dismiss_missing".
                var warningFormat = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(
                    new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("warning: %s_%s_missing"));
                var msg = FSharpFunc<string, string>.InvokeFast<string>(new CurriedStringFunc(warningFormat), language, "Dismiss");
                // Posts a GetAdapters request to the parameter agent and waits for the reply. If
                // no parameters come back, Option.Iterate does nothing and the warning is not
                // logged.
                OptionModule.Iterate<ILoggerAdapterV1>(
                    new WarnNotificationAction(notification, msg),
                    OptionModule.Map<LoadParametersV1, ILoggerAdapterV1>(
                        new WarnLoggerSelector(),
                        ParameterStateV1.PostAndReply<FSharpOption<LoadParametersV1>>(new WarnAdapterRequest(), null)));

                // The second message announces the English retry. It is logged at info level
                // through a separate agent round trip.
                msg = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
                    new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Attempting to retrieve default language: %s")).Invoke("en");
                OptionModule.Iterate<ILoggerAdapterV1>(
                    new InfoNotificationAction(notification, msg),
                    OptionModule.Map<LoadParametersV1, ILoggerAdapterV1>(
                        new InfoLoggerSelector(),
                        ParameterStateV1.PostAndReply<FSharpOption<LoadParametersV1>>(new InfoAdapterRequest(), null)));

                // Retries in English, and the bind uses whatever this returns. A page is still
                // built when only the requested language lacks the label. If English fails too,
                // that error is what the caller gets.
                dismissText = Addon.Common.Utilities.GetTranslation("Dismiss", "en", assembly);
            }

            // Runs fillTemplate only if a dismiss text was obtained. Otherwise the lookup's
            // ChoiceMessage is returned and no page is produced.
            return FSharpx.Choice.bind<string, string, ChoiceMessage>(fillTemplate, dismissText);
        }
    }

    /// <summary>
    /// Forwards one string to the wrapped function, exactly as StringFuncWrapper does.
    /// </summary>
    [Serializable]
    internal sealed class StringFuncForwarder : FSharpFunc<string, string> {
        public FSharpFunc<string, string> Inner;

        internal StringFuncForwarder(FSharpFunc<string, string> inner) {
            this.Inner = inner;
        }

        public override string Invoke(string value) {
            return Inner.Invoke(value);
        }
    }

    /// <summary>
    /// Same currying adapter as CurriedStringFunc, but it wraps the second stage in a
    /// StringFuncForwarder.
    /// </summary>
    [Serializable]
    internal sealed class CurriedStringFuncAlt : FSharpFunc<string, FSharpFunc<string, string>> {
        public FSharpFunc<string, FSharpFunc<string, string>> Inner;

        internal CurriedStringFuncAlt(FSharpFunc<string, FSharpFunc<string, string>> inner) {
            this.Inner = inner;
        }

        public override FSharpFunc<string, string> Invoke(string value) {
            return new StringFuncForwarder(Inner.Invoke(value));
        }
    }

    /// <summary>
    /// Logs msg at warning level with the notification's Id and Version, like
    /// WarnNotificationAction.
    /// </summary>
    [Serializable]
    internal sealed class WarnLoggerAction : FSharpFunc<ILoggerAdapterV1, Unit> {
        public IToolboxCustomNotificationV3 notification;
        public string msg;

        internal WarnLoggerAction(IToolboxCustomNotificationV3 notification, string msg) {
            this.notification = notification;
            this.msg = msg;
        }

        public override Unit Invoke(ILoggerAdapterV1 logger) {
            logger.Warn(notification.Id, notification.Version, msg);
            return null;
        }
    }

    /// <summary>
    /// Takes the logger out of the load parameters, like the other selectors.
    /// </summary>
    [Serializable]
    internal sealed class DefaultLoggerSelector : FSharpFunc<LoadParametersV1, ILoggerAdapterV1> {
        internal DefaultLoggerSelector() {
        }

        public override ILoggerAdapterV1 Invoke(LoadParametersV1 p) {
            return p.loggerAdapter;
        }
    }

    /// <summary>
    /// Builds a GetAdapters message around the given reply channel, like WarnAdapterRequest.
    /// </summary>
    [Serializable]
    internal sealed class GetAdaptersMessage : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>>, LoadParameterMsgs> {
        internal GetAdaptersMessage() {
        }

        public override LoadParameterMsgs Invoke(FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>> rc) {
            return LoadParameterMsgs.NewGetAdapters(rc);
        }
    }

    /// <summary>
    /// Logs msg at info level with the notification's Id and Version; the null return is F# unit.
    /// </summary>
    [Serializable]
    internal sealed class InfoLoggerAction : FSharpFunc<ILoggerAdapterV1, Unit> {
        public IToolboxCustomNotificationV3 notification;
        public string msg;

        internal InfoLoggerAction(IToolboxCustomNotificationV3 notification, string msg) {
            this.notification = notification;
            this.msg = msg;
        }

        public override Unit Invoke(ILoggerAdapterV1 logger) {
            logger.Info(notification.Id, notification.Version, msg);
            return null;
        }
    }
}
