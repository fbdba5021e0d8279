/*
 * These closure classes resolve localized strings one after another, each step feeding the next
 * through Choice.bind. ScanDateTranslation looks up "ScanDate" in the given assembly's
 * translations. On success it hands the text to ScanNameTranslation, which looks up "ScanName" and
 * passes every value gathered so far to ResultContinuation. When a lookup fails with a
 * DoNotTrigger message, the step logs a warning and an info line, then retries with "en". Each log
 * line goes through a logger adapter fetched by posting a GetAdapters request to ParameterStateV1.
 * The remaining small classes supply the formatters, request builders, adapter projections and log
 * actions for those calls.
 */
using AddOn.Interfaces.V1;
using Addon.Common;
using static Addon.Common.UtilitiesV1;
using System;
using static TestInterfaces;
using Addon.Interfaces.V3;
using FSharpx;
using System.Reflection;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;

public static partial class SystemScanWarn
{
    /// <summary>
    /// Logging action passed to OptionModule.Iterate, so it runs only when a logger adapter was
    /// obtained. It writes msg at info level, tagged with the notification's Id and Version.
    /// </summary>
    internal sealed class LogInfoMessage : FSharpFunc<ILoggerAdapterV1, Unit>
    {
        public IToolboxCustomNotificationV3 notification;
        public string msg;

        internal LogInfoMessage(IToolboxCustomNotificationV3 notification, string msg)
        {
            this.notification = notification;
            this.msg = msg;
        }

        public override Unit Invoke(ILoggerAdapterV1 logger)
        {
            logger.Info(notification.Id, notification.Version, msg);
            // F# represents the unit value as null, so returning null is how an FSharpFunc that
            // ends in Unit completes.
            return null;
        }
    }

    /// <summary>
    /// Projection used with OptionModule.Map to turn the optional load parameters into an optional
    /// logger adapter. A None reply stays None, and then nothing is logged.
    /// </summary>
    internal sealed class SelectLoggerAdapter : FSharpFunc<LoadParametersV1, ILoggerAdapterV1>
    {
        internal SelectLoggerAdapter()
        {
        }

        public override ILoggerAdapterV1 Invoke(LoadParametersV1 p)
        {
            return p.loggerAdapter;
        }
    }

    /// <summary>
    /// Builds the GetAdapters message for PostAndReply from the reply channel it is given. The
    /// answer comes back through that channel as an option of load parameters.
    /// </summary>
    internal sealed class RequestLoaderAdapters : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>>, LoadParameterMsgs>
    {
        internal RequestLoaderAdapters()
        {
        }

        public override LoadParameterMsgs Invoke(FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>> rc)
        {
            return LoadParameterMsgs.NewGetAdapters(rc);
        }
    }

    /// <summary>
    /// Second step of the chain. It captures every value gathered so far and receives the resolved
    /// ScanDate text as its argument. It then looks up ScanName and passes everything, scanDate
    /// included, to ResultContinuation.
    /// </summary>
    internal sealed class ScanNameTranslation : FSharpFunc<string, FSharpChoice<string, Utilities.ChoiceMessage>>
    {
        public LoadParametersV3 loadParameters;
        public IToolboxCustomNotificationV3 notification;
        public Assembly assembly;
        public TriggerInfo triggerInfo;
        public string boundValue1;
        public string boundValue3;
        public string jsSource;
        public string language;
        public string boundValue4;
        public string boundValue5;

        internal ScanNameTranslation(LoadParametersV3 loadParameters, IToolboxCustomNotificationV3 notification, Assembly assembly, TriggerInfo triggerInfo, string boundValue1, string boundValue3, string jsSource, string language, string boundValue4, string boundValue5)
        {
            this.loadParameters = loadParameters;
            this.notification = notification;
            this.assembly = assembly;
            this.triggerInfo = triggerInfo;
            this.boundValue1 = boundValue1;
            this.boundValue3 = boundValue3;
            this.jsSource = jsSource;
            this.language = language;
            this.boundValue4 = boundValue4;
            this.boundValue5 = boundValue5;
        }

        public override FSharpChoice<string, Utilities.ChoiceMessage> Invoke(string scanDate)
        {
            // The continuation is built before the lookup so that it carries scanDate forward.
            // Choice.bind runs it only if the ScanName result is a success.
            var continuation = new ResultContinuation(loadParameters, notification, assembly, triggerInfo, boundValue1, boundValue3, jsSource, language, boundValue4, boundValue5, scanDate);
            var translation = Utilities.GetTranslation("ScanName", language, assembly);
            // Only a Choice2Of2 whose message is DoNotTrigger starts the fallback. A Choice1Of2
            // makes this cast null, and any other failure message goes to bind unchanged.
            var missing = translation as FSharpChoice<string, Utilities.ChoiceMessage>.Choice2Of2;
            FSharpChoice<string, Utilities.ChoiceMessage> resolved;
            if (missing != null && missing.Item.IsDoNotTrigger)
            {
                var format = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("warning: %s_%s_missing"));
                // The format is curried over language and then key, and InvokeFast applies both
                // through the wrapper. With language "fr" this yields "warning:
                // fr_ScanName_missing".
                var message = FSharpFunc<string, string>.InvokeFast<string>(new StringCurryFunctionAlt(format), language, "ScanName");
                // The adapter lookup waits for ParameterStateV1's reply, and the null second
                // argument is an absent F# option. If the reply is None the warning is dropped,
                // but the English retry below still runs.
                OptionModule.Iterate<ILoggerAdapterV1>(new ResultWarnLogActionAlt(notification, message), OptionModule.Map<LoadParametersV1, ILoggerAdapterV1>(new FallbackLoggerSelector(), ParameterStateV1.PostAndReply<FSharpOption<LoadParametersV1>>(new FallbackAdaptersRequest(), null)));
                // Yields "Attempting to retrieve default language: en"; the message variable is
                // reused for the info log.
                message = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Attempting to retrieve default language: %s")).Invoke("en");
                OptionModule.Iterate<ILoggerAdapterV1>(new LogInfoMessage(notification, message), OptionModule.Map<LoadParametersV1, ILoggerAdapterV1>(new SelectLoggerAdapter(), ParameterStateV1.PostAndReply<FSharpOption<LoadParametersV1>>(new RequestLoaderAdapters(), null)));
                // The English result is not checked again. If it is also missing, its Choice2Of2
                // flows into bind and ends the chain with that failure.
                resolved = Utilities.GetTranslation("ScanName", "en", assembly);
            }
            else
            {
                resolved = translation;
            }
            // Choice.bind calls the continuation only on Choice1Of2 and returns a Choice2Of2
            // unchanged, so a failed lookup skips every later step.
            return Choice.bind<string, string, Utilities.ChoiceMessage>(continuation, resolved);
        }
    }

    /// <summary>
    /// Forwards each call to the captured function and adds no behaviour. It is the FSharpFunc that
    /// the curried formatter returns for the second argument.
    /// </summary>
    internal sealed class ForwardStringFunction : FSharpFunc<string, string>
    {
        public FSharpFunc<string, string> innerFunction;

        internal ForwardStringFunction(FSharpFunc<string, string> innerFunction)
        {
            this.innerFunction = innerFunction;
        }

        public override string Invoke(string second)
        {
            return innerFunction.Invoke(second);
        }
    }

    /// <summary>
    /// Wraps the printf-produced curried formatter. Applying the first string (the language)
    /// returns a ForwardStringFunction that waits for the key.
    /// </summary>
    internal sealed class CurriedStringFormatter : FSharpFunc<string, FSharpFunc<string, string>>
    {
        public FSharpFunc<string, FSharpFunc<string, string>> outerFunction;

        internal CurriedStringFormatter(FSharpFunc<string, FSharpFunc<string, string>> outerFunction)
        {
            this.outerFunction = outerFunction;
        }

        public override FSharpFunc<string, string> Invoke(string first)
        {
            var applied = outerFunction.Invoke(first);
            return new ForwardStringFunction(applied);
        }
    }

    /// <summary>
    /// Warn-level logging action used for the missing-translation message. It tags the entry with
    /// the notification's Id and Version, like the info actions.
    /// </summary>
    internal sealed class LogWarnMessage : FSharpFunc<ILoggerAdapterV1, Unit>
    {
        public IToolboxCustomNotificationV3 notification;
        public string msg;

        internal LogWarnMessage(IToolboxCustomNotificationV3 notification, string msg)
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
    /// Same projection as SelectLoggerAdapter, used by the ScanDate step's warning; it reads
    /// loggerAdapter from the reply.
    /// </summary>
    internal sealed class SelectAdapterFromParameters : FSharpFunc<LoadParametersV1, ILoggerAdapterV1>
    {
        internal SelectAdapterFromParameters()
        {
        }

        public override ILoggerAdapterV1 Invoke(LoadParametersV1 p)
        {
            return p.loggerAdapter;
        }
    }

    /// <summary>
    /// Builds the same GetAdapters request as RequestLoaderAdapters, for the ScanDate step's
    /// warning.
    /// </summary>
    internal sealed class AdapterRequestFactory2 : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>>, LoadParameterMsgs>
    {
        internal AdapterRequestFactory2()
        {
        }

        public override LoadParameterMsgs Invoke(FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>> rc)
        {
            return LoadParameterMsgs.NewGetAdapters(rc);
        }
    }

    /// <summary>
    /// Info-level logging action for the ScanDate step's default-language notice; it behaves like
    /// LogInfoMessage.
    /// </summary>
    internal sealed class LogInfoMessageWithDefault : FSharpFunc<ILoggerAdapterV1, Unit>
    {
        public IToolboxCustomNotificationV3 notification;
        public string msg;

        internal LogInfoMessageWithDefault(IToolboxCustomNotificationV3 notification, string msg)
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
    /// Reads loggerAdapter from the load parameters for the ScanDate step's info log.
    /// </summary>
    internal sealed class LoggerAdapterGetter : FSharpFunc<LoadParametersV1, ILoggerAdapterV1>
    {
        internal LoggerAdapterGetter()
        {
        }

        public override ILoggerAdapterV1 Invoke(LoadParametersV1 p)
        {
            return p.loggerAdapter;
        }
    }

    /// <summary>
    /// GetAdapters request builder for the ScanDate step's info log. Every log call posts its own
    /// request, so each message costs one round trip to ParameterStateV1.
    /// </summary>
    internal sealed class AdapterReplyFactory : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>>, LoadParameterMsgs>
    {
        internal AdapterReplyFactory()
        {
        }

        public override LoadParameterMsgs Invoke(FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>> rc)
        {
            return LoadParameterMsgs.NewGetAdapters(rc);
        }
    }

    /// <summary>
    /// Earlier step of the chain. It receives the value bound before it as boundValue5 and looks up
    /// ScanDate. On success it feeds the ScanDate text into a ScanNameTranslation that carries
    /// every captured value forward.
    /// </summary>
    internal sealed class ScanDateTranslation : FSharpFunc<string, FSharpChoice<string, Utilities.ChoiceMessage>>
    {
        public LoadParametersV3 loadParameters;
        public IToolboxCustomNotificationV3 notification;
        public Assembly assembly;
        public TriggerInfo triggerInfo;
        public string boundValue1;
        public string boundValue3;
        public string jsSource;
        public string language;
        public string boundValue4;

        internal ScanDateTranslation(LoadParametersV3 loadParameters, IToolboxCustomNotificationV3 notification, Assembly assembly, TriggerInfo triggerInfo, string boundValue1, string boundValue3, string jsSource, string language, string boundValue4)
        {
            this.loadParameters = loadParameters;
            this.notification = notification;
            this.assembly = assembly;
            this.triggerInfo = triggerInfo;
            this.boundValue1 = boundValue1;
            this.boundValue3 = boundValue3;
            this.jsSource = jsSource;
            this.language = language;
            this.boundValue4 = boundValue4;
        }

        public override FSharpChoice<string, Utilities.ChoiceMessage> Invoke(string boundValue5)
        {
            // Each step passes its own captured fields plus the newly resolved value into the next
            // closure, so the final continuation sees all of them.
            var continuation = new ScanNameTranslation(loadParameters, notification, assembly, triggerInfo, boundValue1, boundValue3, jsSource, language, boundValue4, boundValue5);
            var translation = Utilities.GetTranslation("ScanDate", language, assembly);
            var missing = translation as FSharpChoice<string, Utilities.ChoiceMessage>.Choice2Of2;
            FSharpChoice<string, Utilities.ChoiceMessage> resolved;
            // Same fallback rule as the ScanName step: only a DoNotTrigger failure leads to the
            // English retry.
            if (missing != null && missing.Item.IsDoNotTrigger)
            {
                var format = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("warning: %s_%s_missing"));
                // For language "de" the message becomes "warning: de_ScanDate_missing".
                var message = FSharpFunc<string, string>.InvokeFast<string>(new CurriedStringFormatter(format), language, "ScanDate");
                // The warning goes out before the English retry. If no adapter comes back, nothing
                // is logged and the retry still happens.
                OptionModule.Iterate<ILoggerAdapterV1>(new LogWarnMessage(notification, message), OptionModule.Map<LoadParametersV1, ILoggerAdapterV1>(new SelectAdapterFromParameters(), ParameterStateV1.PostAndReply<FSharpOption<LoadParametersV1>>(new AdapterRequestFactory2(), null)));
                message = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Attempting to retrieve default language: %s")).Invoke("en");
                OptionModule.Iterate<ILoggerAdapterV1>(new LogInfoMessageWithDefault(notification, message), OptionModule.Map<LoadParametersV1, ILoggerAdapterV1>(new LoggerAdapterGetter(), ParameterStateV1.PostAndReply<FSharpOption<LoadParametersV1>>(new AdapterReplyFactory(), null)));
                // Retries with the fixed language "en". Whatever this returns, success or failure,
                // becomes the input to bind.
                resolved = Utilities.GetTranslation("ScanDate", "en", assembly);
            }
            else
            {
                resolved = translation;
            }
            // On success the ScanDate text becomes ScanNameTranslation's scanDate argument; a
            // failure is returned as is.
            return Choice.bind<string, string, Utilities.ChoiceMessage>(continuation, resolved);
        }
    }

    /// <summary>
    /// Forwarding wrapper for the second curried argument; it applies the key to the function that
    /// already holds the language.
    /// </summary>
    internal sealed class StringFunctionWrapper2 : FSharpFunc<string, string>
    {
        public FSharpFunc<string, string> innerFunction;

        internal StringFunctionWrapper2(FSharpFunc<string, string> innerFunction)
        {
            this.innerFunction = innerFunction;
        }

        public override string Invoke(string second)
        {
            return innerFunction.Invoke(second);
        }
    }

    /// <summary>
    /// Curried adapter over the printf formatter. It applies the language first and returns a
    /// StringFunctionWrapper2 for the key.
    /// </summary>
    internal sealed class CurriedStringWrapper : FSharpFunc<string, FSharpFunc<string, string>>
    {
        public FSharpFunc<string, FSharpFunc<string, string>> outerFunction;

        internal CurriedStringWrapper(FSharpFunc<string, FSharpFunc<string, string>> outerFunction)
        {
            this.outerFunction = outerFunction;
        }

        public override FSharpFunc<string, string> Invoke(string first)
        {
            var applied = outerFunction.Invoke(first);
            return new StringFunctionWrapper2(applied);
        }
    }

    /// <summary>
    /// Warn-level logging action; it writes msg with the notification's Id and Version once an
    /// adapter is present.
    /// </summary>
    internal sealed class LogWarnMessageWithDefault : FSharpFunc<ILoggerAdapterV1, Unit>
    {
        public IToolboxCustomNotificationV3 notification;
        public string msg;

        internal LogWarnMessageWithDefault(IToolboxCustomNotificationV3 notification, string msg)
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
    /// Reads loggerAdapter from the load parameters so that OptionModule.Map yields an optional
    /// adapter.
    /// </summary>
    internal sealed class LoaderAdapterSelector : FSharpFunc<LoadParametersV1, ILoggerAdapterV1>
    {
        internal LoaderAdapterSelector()
        {
        }

        public override ILoggerAdapterV1 Invoke(LoadParametersV1 p)
        {
            return p.loggerAdapter;
        }
    }

    /// <summary>
    /// Builds a GetAdapters message around the reply channel supplied by PostAndReply.
    /// </summary>
    internal sealed class AdapterMessageFactory : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>>, LoadParameterMsgs>
    {
        internal AdapterMessageFactory()
        {
        }

        public override LoadParameterMsgs Invoke(FSharpAsyncReplyChannel<FSharpOption<LoadParametersV1>> rc)
        {
            return LoadParameterMsgs.NewGetAdapters(rc);
        }
    }

    /// <summary>
    /// Info-level logging action; like the other log actions, it returns null as the unit value.
    /// </summary>
    internal sealed class LogInfoNotifier : FSharpFunc<ILoggerAdapterV1, Unit>
    {
        public IToolboxCustomNotificationV3 notification;
        public string msg;

        internal LogInfoNotifier(IToolboxCustomNotificationV3 notification, string msg)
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

    internal sealed partial class BodyLoggerAdapterSelector : FSharpFunc<LoadParametersV1, ILoggerAdapterV1>
    {
        internal BodyLoggerAdapterSelector()
        {
        }
    }
}
