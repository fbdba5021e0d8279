/*
 * Resolves localized strings for a notification as a chain of F# closure objects, falling back to
 * English when a lookup in the requested language fails with DoNotTrigger. ScriptNameResolver
 * looks up "ScriptNameValue", and its successful result feeds PageTranslationResolver. That stage
 * looks up the trigger's ResultConstantValue and, on success, hands the text to DismissHandler;
 * each stage captures the previous stage's values plus one new string. Before each English retry,
 * a warning and an info line go to the logger adapter fetched from the shared
 * UtilitiesV1.ParameterStateV1 agent, and logging is skipped when the agent replies with no
 * parameters. The small wrapper, selector and request classes are the function values that these
 * stages pass to the printf, Option and agent helpers.
 */
using System;
using System.Reflection;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using AddOn.Interfaces.V1;
using Addon.Interfaces.V3;
using Addon.Common;
using static TestInterfaces;

public static partial class SystemScanWarn
{
    /// <summary>
    /// Option.map selector that takes the logger adapter out of the LoadParametersV1 returned by
    /// the agent; PageTranslationResolver uses it for its default-language info line.
    /// </summary>
    internal sealed class LoggerAdapterFromPageParams : FSharpFunc<LoadParametersV1, ILoggerAdapterV1>
    {
        public override ILoggerAdapterV1 Invoke(LoadParametersV1 p)
        {
            return p.loggerAdapter;
        }
    }

    /// <summary>
    /// Wraps the reply channel supplied by PostAndReply in a GetAdapters message, so the agent
    /// answers on that channel with an optional LoadParametersV1; used for
    /// PageTranslationResolver's info line.
    /// </summary>
    internal sealed class PageGetAdaptersRequest : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>>, UtilitiesV1.LoadParameterMsgs>
    {
        public override UtilitiesV1.LoadParameterMsgs Invoke(FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>> rc)
        {
            return UtilitiesV1.LoadParameterMsgs.NewGetAdapters(rc);
        }
    }

    /// <summary>
    /// Middle stage of the chain: given the script name produced by ScriptNameResolver, it
    /// translates the trigger's result constant and passes that text on to DismissHandler.
    /// </summary>
    internal sealed class PageTranslationResolver : FSharpFunc<string, FSharpChoice<string, Utilities.ChoiceMessage>>
    {
        /// <summary>
        /// Captured context copied from ScriptNameResolver and handed unchanged to DismissHandler;
        /// this stage itself reads only notification, assembly, triggerInfo and language.
        /// </summary>
        public LoadParametersV3 loadParameters;
        public IToolboxCustomNotificationV3 notification;
        public Assembly assembly;
        public TriggerInfo triggerInfo;
        public string boundValue1;
        public string boundValue3;
        public string ScriptText;
        public string language;
        public string boundValue4;
        public string boundValue5;
        public string boundValue6;
        public string boundValue7;
        public string boundValue8;
        /// <summary>
        /// The one value this stage holds beyond ScriptNameResolver's fields: the argument
        /// ScriptNameResolver.Invoke received.
        /// </summary>
        public string boundValue9;

        internal PageTranslationResolver(LoadParametersV3 loadParameters, IToolboxCustomNotificationV3 notification, Assembly assembly, TriggerInfo triggerInfo, string boundValue1, string boundValue3, string scriptText, string language, string boundValue4, string boundValue5, string boundValue6, string boundValue7, string boundValue8, string boundValue9)
        {
            this.loadParameters = loadParameters;
            this.notification = notification;
            this.assembly = assembly;
            this.triggerInfo = triggerInfo;
            this.boundValue1 = boundValue1;
            this.boundValue3 = boundValue3;
            this.ScriptText = scriptText;
            this.language = language;
            this.boundValue4 = boundValue4;
            this.boundValue5 = boundValue5;
            this.boundValue6 = boundValue6;
            this.boundValue7 = boundValue7;
            this.boundValue8 = boundValue8;
            this.boundValue9 = boundValue9;
        }

        /// <summary>
        /// scriptName is the successful result of the "ScriptNameValue" lookup and becomes
        /// DismissHandler's last constructor argument.
        /// </summary>
        public override FSharpChoice<string, Utilities.ChoiceMessage> Invoke(string scriptName)
        {
            // The continuation is built up front but only runs if the final translation is a
            // Choice1Of2 string.
            var continuation = new DismissHandler(loadParameters, notification, assembly, triggerInfo, boundValue1, boundValue3, ScriptText, language, boundValue4, boundValue5, boundValue6, boundValue7, boundValue8, boundValue9, scriptName);
            // The key comes from the trigger, unlike ScriptNameResolver, which uses a fixed key.
            string key = triggerInfo.ResultConstantValue;
            FSharpChoice<string, Utilities.ChoiceMessage> translation =
                Utilities.GetTranslation(key, language, assembly);

            FSharpChoice<string, Utilities.ChoiceMessage> translation_with_default;
            // Only a DoNotTrigger failure leads to the English retry; any other Choice2Of2 message
            // and every success go straight to the bind below.
            if (translation is FSharpChoice<string, Utilities.ChoiceMessage>.Choice2Of2 failure
                && failure.Item is Utilities.ChoiceMessage.DoNotTrigger)
            {
                // Curried two-string formatter; with language "de" and key "Foo", the message
                // built below is "warning: de_Foo_missing".
                var warningFormat = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(
                    new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("warning: %s_%s_missing"));
                var msg = FSharpFunc<string, string>.InvokeFast<string>(new CurriedStringFuncAlt(warningFormat), language, key);

                // Asks the parameter agent for its LoadParametersV1, waiting with no timeout, maps
                // the optional reply to its logger adapter and runs the warning action only when a
                // value came back; with None nothing is logged, but the retry still happens.
                OptionModule.Iterate<ILoggerAdapterV1>(
                    new WarnLoggerAction(notification, msg),
                    OptionModule.Map<LoadParametersV1, ILoggerAdapterV1>(
                        new DefaultLoggerSelector(),
                        UtilitiesV1.ParameterStateV1.PostAndReply<FSharpOption<LoadParametersV1>>(new GetAdaptersMessage(), FSharpOption<int>.None)));

                // Produces the fixed text "Attempting to retrieve default language: en".
                msg = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
                    new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Attempting to retrieve default language: %s"))
                    .Invoke("en");

                // Queries the agent again instead of reusing the first reply, so this line goes to
                // whatever logger the agent holds at that moment.
                OptionModule.Iterate<ILoggerAdapterV1>(
                    new InfoLoggerAction(notification, msg),
                    OptionModule.Map<LoadParametersV1, ILoggerAdapterV1>(
                        new LoggerAdapterFromPageParams(),
                        UtilitiesV1.ParameterStateV1.PostAndReply<FSharpOption<LoadParametersV1>>(new PageGetAdaptersRequest(), FSharpOption<int>.None)));

                // English retry; if it also fails, the bind below returns that failure unchanged.
                translation_with_default = Utilities.GetTranslation(key, "en", assembly);
            }
            else
            {
                translation_with_default = translation;
            }

            // Choice.bind runs DismissHandler on a Choice1Of2 string and passes a Choice2Of2
            // through as is, so DismissHandler never sees a failed lookup.
            return FSharpx.Choice.bind<string, string, Utilities.ChoiceMessage>(continuation, translation_with_default);
        }
    }

    /// <summary>
    /// One-argument F# function that forwards to the wrapped function; PageCurriedWrapper returns
    /// it once the first argument is applied.
    /// </summary>
    internal sealed class ResultStringWrapper : FSharpFunc<string, string>
    {
        public FSharpFunc<string, string> InnerFunction;

        internal ResultStringWrapper(FSharpFunc<string, string> innerFunction)
        {
            this.InnerFunction = innerFunction;
        }

        public override string Invoke(string value)
        {
            return InnerFunction.Invoke(value);
        }
    }

    /// <summary>
    /// Applies the first string to the inner printf function and wraps the remaining one-argument
    /// function in a ResultStringWrapper, so InvokeFast(language, key) yields the finished message.
    /// </summary>
    internal sealed class PageCurriedWrapper : FSharpFunc<string, FSharpFunc<string, string>>
    {
        public FSharpFunc<string, FSharpFunc<string, string>> InnerFunction;

        internal PageCurriedWrapper(FSharpFunc<string, FSharpFunc<string, string>> innerFunction)
        {
            this.InnerFunction = innerFunction;
        }

        public override FSharpFunc<string, string> Invoke(string value)
        {
            FSharpFunc<string, string> applied = InnerFunction.Invoke(value);
            return new ResultStringWrapper(applied);
        }
    }

    /// <summary>
    /// Action for Option.iter that writes msg as a warning tagged with the notification's Id and
    /// Version; it returns null, the runtime value of F# unit.
    /// </summary>
    internal sealed class PageWarnMessage : FSharpFunc<ILoggerAdapterV1, Unit>
    {
        public IToolboxCustomNotificationV3 notification;
        public string msg;

        internal PageWarnMessage(IToolboxCustomNotificationV3 notification, string msg)
        {
            this.notification = notification;
            this.msg = msg;
        }

        public override Unit Invoke(ILoggerAdapterV1 logger)
        {
            logger.Warn(notification.Id, notification.Version, msg);
            return null;
        }
    }

    /// <summary>
    /// Same selector as LoggerAdapterFromPageParams; ScriptNameResolver uses it for its warning
    /// line.
    /// </summary>
    internal sealed class LoggerAdapterFromScriptParams : FSharpFunc<LoadParametersV1, ILoggerAdapterV1>
    {
        public override ILoggerAdapterV1 Invoke(LoadParametersV1 p)
        {
            return p.loggerAdapter;
        }
    }

    /// <summary>
    /// GetAdapters message factory for ScriptNameResolver's warning line, identical in behaviour to
    /// PageGetAdaptersRequest.
    /// </summary>
    internal sealed class ScriptGetAdaptersRequest : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>>, UtilitiesV1.LoadParameterMsgs>
    {
        public override UtilitiesV1.LoadParameterMsgs Invoke(FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>> rc)
        {
            return UtilitiesV1.LoadParameterMsgs.NewGetAdapters(rc);
        }
    }

    /// <summary>
    /// Info counterpart of PageWarnMessage, used by ScriptNameResolver for its default-language
    /// line.
    /// </summary>
    internal sealed class PageInfoMessage : FSharpFunc<ILoggerAdapterV1, Unit>
    {
        public IToolboxCustomNotificationV3 notification;
        public string msg;

        internal PageInfoMessage(IToolboxCustomNotificationV3 notification, string msg)
        {
            this.notification = notification;
            this.msg = msg;
        }

        public override Unit Invoke(ILoggerAdapterV1 logger)
        {
            logger.Info(notification.Id, notification.Version, msg);
            return null;
        }
    }

    /// <summary>
    /// Logger selector for ScriptNameResolver's info line; it reads the same loggerAdapter field as
    /// the other selectors.
    /// </summary>
    internal sealed class LoggerAdapterFromRetryParams : FSharpFunc<LoadParametersV1, ILoggerAdapterV1>
    {
        public override ILoggerAdapterV1 Invoke(LoadParametersV1 p)
        {
            return p.loggerAdapter;
        }
    }

    /// <summary>
    /// GetAdapters message factory for ScriptNameResolver's info line.
    /// </summary>
    internal sealed class RetryGetAdaptersRequest : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>>, UtilitiesV1.LoadParameterMsgs>
    {
        public override UtilitiesV1.LoadParameterMsgs Invoke(FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>> rc)
        {
            return UtilitiesV1.LoadParameterMsgs.NewGetAdapters(rc);
        }
    }

    /// <summary>
    /// First stage of the chain: given boundValue9, it translates the fixed key "ScriptNameValue"
    /// and feeds the resulting text to a PageTranslationResolver as its scriptName.
    /// </summary>
    internal sealed class ScriptNameResolver : FSharpFunc<string, FSharpChoice<string, Utilities.ChoiceMessage>>
    {
        /// <summary>
        /// Context carried forward unchanged; PageTranslationResolver receives each of these fields
        /// plus boundValue9.
        /// </summary>
        public LoadParametersV3 loadParameters;
        public IToolboxCustomNotificationV3 notification;
        public Assembly assembly;
        public TriggerInfo triggerInfo;
        public string boundValue1;
        public string boundValue3;
        public string ScriptText;
        public string language;
        public string boundValue4;
        public string boundValue5;
        public string boundValue6;
        public string boundValue7;
        public string boundValue8;

        internal ScriptNameResolver(LoadParametersV3 loadParameters, IToolboxCustomNotificationV3 notification, Assembly assembly, TriggerInfo triggerInfo, string boundValue1, string boundValue3, string scriptText, string language, string boundValue4, string boundValue5, string boundValue6, string boundValue7, string boundValue8)
        {
            this.loadParameters = loadParameters;
            this.notification = notification;
            this.assembly = assembly;
            this.triggerInfo = triggerInfo;
            this.boundValue1 = boundValue1;
            this.boundValue3 = boundValue3;
            this.ScriptText = scriptText;
            this.language = language;
            this.boundValue4 = boundValue4;
            this.boundValue5 = boundValue5;
            this.boundValue6 = boundValue6;
            this.boundValue7 = boundValue7;
            this.boundValue8 = boundValue8;
        }

        /// <summary>
        /// boundValue9 is only stored in the continuation; this stage does not read it.
        /// </summary>
        public override FSharpChoice<string, Utilities.ChoiceMessage> Invoke(string boundValue9)
        {
            var continuation = new PageTranslationResolver(loadParameters, notification, assembly, triggerInfo, boundValue1, boundValue3, ScriptText, language, boundValue4, boundValue5, boundValue6, boundValue7, boundValue8, boundValue9);
            // The key is the constant "ScriptNameValue", looked up first in the requested
            // language.
            var translation = Utilities.GetTranslation("ScriptNameValue", language, assembly);

            FSharpChoice<string, Utilities.ChoiceMessage> translation_with_default;
            // As in PageTranslationResolver, only DoNotTrigger triggers the English retry; other
            // failures and successes skip it.
            if (translation is FSharpChoice<string, Utilities.ChoiceMessage>.Choice2Of2 failure
                && failure.Item is Utilities.ChoiceMessage.DoNotTrigger)
            {
                var warningFormat = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(
                    new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("warning: %s_%s_missing"));
                // With language "fr", the message is "warning: fr_ScriptNameValue_missing".
                var msg = FSharpFunc<string, string>.InvokeFast<string>(new PageCurriedWrapper(warningFormat), language, "ScriptNameValue");

                // The warning goes through PageWarnMessage, using the adapter from a fresh agent
                // query; it is skipped when the agent replies None.
                OptionModule.Iterate<ILoggerAdapterV1>(
                    new PageWarnMessage(notification, msg),
                    OptionModule.Map<LoadParametersV1, ILoggerAdapterV1>(
                        new LoggerAdapterFromScriptParams(),
                        UtilitiesV1.ParameterStateV1.PostAndReply<FSharpOption<LoadParametersV1>>(new ScriptGetAdaptersRequest(), FSharpOption<int>.None)));

                msg = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
                    new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Attempting to retrieve default language: %s"))
                    .Invoke("en");

                // A second agent query feeds the info line through PageInfoMessage.
                OptionModule.Iterate<ILoggerAdapterV1>(
                    new PageInfoMessage(notification, msg),
                    OptionModule.Map<LoadParametersV1, ILoggerAdapterV1>(
                        new LoggerAdapterFromRetryParams(),
                        UtilitiesV1.ParameterStateV1.PostAndReply<FSharpOption<LoadParametersV1>>(new RetryGetAdaptersRequest(), FSharpOption<int>.None)));

                // English retry; a failure here is returned without running
                // PageTranslationResolver.
                translation_with_default = Utilities.GetTranslation("ScriptNameValue", "en", assembly);
            }
            else
            {
                translation_with_default = translation;
            }

            // On a Choice1Of2 string, the next stage runs with that text as scriptName; a
            // Choice2Of2 ends the chain here.
            return FSharpx.Choice.bind<string, string, Utilities.ChoiceMessage>(continuation, translation_with_default);
        }
    }

    /// <summary>
    /// Forwarding one-argument function, like ResultStringWrapper; MissingKeyFormatter returns it.
    /// </summary>
    internal sealed class ScriptResultStringWrapper : FSharpFunc<string, string>
    {
        public FSharpFunc<string, string> InnerFunction;

        internal ScriptResultStringWrapper(FSharpFunc<string, string> innerFunction)
        {
            this.InnerFunction = innerFunction;
        }

        public override string Invoke(string value)
        {
            return InnerFunction.Invoke(value);
        }
    }

    /// <summary>
    /// Curried wrapper with the same behaviour as PageCurriedWrapper, except that it yields a
    /// ScriptResultStringWrapper.
    /// </summary>
    internal sealed class MissingKeyFormatter : FSharpFunc<string, FSharpFunc<string, string>>
    {
        public FSharpFunc<string, FSharpFunc<string, string>> InnerFunction;

        internal MissingKeyFormatter(FSharpFunc<string, FSharpFunc<string, string>> innerFunction)
        {
            this.InnerFunction = innerFunction;
        }

        public override FSharpFunc<string, string> Invoke(string value)
        {
            FSharpFunc<string, string> applied = InnerFunction.Invoke(value);
            return new ScriptResultStringWrapper(applied);
        }
    }

    /// <summary>
    /// Warning action with the same behaviour as PageWarnMessage: it logs msg with the
    /// notification's Id and Version.
    /// </summary>
    internal sealed class ScriptWarnMessage : FSharpFunc<ILoggerAdapterV1, Unit>
    {
        public IToolboxCustomNotificationV3 notification;
        public string msg;

        internal ScriptWarnMessage(IToolboxCustomNotificationV3 notification, string msg)
        {
            this.notification = notification;
            this.msg = msg;
        }

        public override Unit Invoke(ILoggerAdapterV1 logger)
        {
            logger.Warn(notification.Id, notification.Version, msg);
            return null;
        }
    }

    /// <summary>
    /// Selector returning the loggerAdapter of the LoadParametersV1 it receives, like the other
    /// selectors.
    /// </summary>
    internal sealed class LoggerAdapterFromParameters : FSharpFunc<LoadParametersV1, ILoggerAdapterV1>
    {
        public override ILoggerAdapterV1 Invoke(LoadParametersV1 p)
        {
            return p.loggerAdapter;
        }
    }

    /// <summary>
    /// Builds a GetAdapters message around the given reply channel, like the other request
    /// factories.
    /// </summary>
    internal sealed class AdapterRequestFactory : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>>, UtilitiesV1.LoadParameterMsgs>
    {
        public override UtilitiesV1.LoadParameterMsgs Invoke(FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>> rc)
        {
            return UtilitiesV1.LoadParameterMsgs.NewGetAdapters(rc);
        }
    }
}
