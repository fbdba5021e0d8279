/*
 * Decides whether the scan warning should trigger, and records when its notification is dismissed.
 * EventStoreResolver, RecentScanLookup and ResultMappingTrigger form a chain of Choice binds. The
 * event store comes from the load parameters, and the newest scheduled-scan result with a warning
 * key from the last 30 days is picked. That result is mapped to a constant and handed to
 * WarningTriggerEvaluator, and the first step that finds nothing stops the chain with a
 * DoNotTrigger message naming that step. DismissStateAction writes an info log line and a
 * telemetry action, using closures that partially apply printf formats.
 */
using System;
using System.Collections.Generic;
using Addon.Common;
using AddOn.Interfaces.V1;
using Addon.Interfaces.V3;
using IEventDataStoreAdapter.V1;
using IEventDataStoreAdapter.V2;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using static TestInterfaces;
using ChoiceMessage = Addon.Common.Utilities.ChoiceMessage;
using TriggerChoice = Microsoft.FSharp.Core.FSharpChoice<TestInterfaces.TriggerInfo, Addon.Common.Utilities.ChoiceMessage>;
using StringFunc = Microsoft.FSharp.Core.FSharpFunc<string, string>;
using StringFunc2 = Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>;
using StringFunc3 = Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>;

public static partial class SystemScanWarn
{
    internal sealed partial class ResultMappingTrigger : FSharpFunc<ScriptResultLogV1, TriggerChoice>
    {
        /// <summary>
        /// Captured state passed in by the constructor; the mapper, evaluator and data store it
        /// holds are used on every Invoke.
        /// </summary>
        public ScanWarnContext context;
        public IAppStateDataStoreAdapterV1 appStateDataStore;

        internal ResultMappingTrigger(ScanWarnContext context, IAppStateDataStoreAdapterV1 appStateDataStore)
        {
            this.context = context;
            this.appStateDataStore = appStateDataStore;
        }

        /// <summary>
        /// Last link of the chain: turns one chosen scan result into the trigger decision.
        /// </summary>
        public override TriggerChoice Invoke(ScriptResultLogV1 result)
        {
            // MapKeyToConstant yields an option; None becomes DoNotTrigger("result_mapping_error")
            // with no detail, so unknown result strings never reach the evaluator.
            FSharpChoice<string, ChoiceMessage> mappedResult = Utilities.OptionToChoice<ChoiceMessage, string>(
                ChoiceMessage.NewDoNotTrigger(new Tuple<string, FSharpOption<string>>("result_mapping_error", null)),
                context.mHelper.MapKeyToConstant(result.result));
            // Choice.bind runs WarningTriggerEvaluator only on the success case; a DoNotTrigger
            // message from the mapping step is passed through unchanged.
            return FSharpx.Choice.bind<string, TriggerInfo, ChoiceMessage>(new WarningTriggerEvaluator(appStateDataStore, result), mappedResult);
        }
    }

    internal sealed partial class ScanResultFilter : FSharpFunc<ScriptResultLogV1, bool>
    {
        internal ScanResultFilter()
        {
        }

        public override bool Invoke(ScriptResultLogV1 x)
        {
            // The result is trimmed and upper-cased before lookup, so " warn " and "WARN" match
            // the same entry in warnKeys; the array itself must hold upper-case keys for any
            // match.
            return ArrayModule.Contains<string>(x.result.Trim().ToUpperInvariant(), warnKeys);
        }
    }

    internal sealed class ScheduledScanFilter : FSharpFunc<ScriptResultLogV1, bool>
    {
        internal ScheduledScanFilter()
        {
        }

        public override bool Invoke(ScriptResultLogV1 x)
        {
            // The name is lower-cased and trimmed, so "Script.ScheduledScan " also passes; every
            // other script name is dropped.
            return string.Equals(x.name.ToLowerInvariant().Trim(), "script.scheduledscan");
        }
    }

    internal sealed class TimeStampComparer : OptimizedClosures.FSharpFunc<ScriptResultLogV1, ScriptResultLogV1, int>
    {
        internal TimeStampComparer()
        {
        }

        /// <summary>
        /// Orders newest first. For a at tick 200 and b at tick 100, bt &lt; at returns -1, so a
        /// sorts before b; equal ticks give 0.
        /// </summary>
        public override int Invoke(ScriptResultLogV1 a, ScriptResultLogV1 b)
        {
            long bt = b.timeStamp.Ticks;
            long at = a.timeStamp.Ticks;
            if (bt < at)
            {
                return -1;
            }
            return bt > at ? 1 : 0;
        }
    }

    internal sealed partial class RecentScanLookup : FSharpFunc<IEventDataStoreAdapterV2, TriggerChoice>
    {
        public ScanWarnContext context;
        public IAppStateDataStoreAdapterV1 appStateDataStore;

        internal RecentScanLookup(ScanWarnContext context, IAppStateDataStoreAdapterV1 appStateDataStore)
        {
            this.context = context;
            this.appStateDataStore = appStateDataStore;
        }

        /// <summary>
        /// Middle link: needs a resolved event store, then picks the single scan result that
        /// decides the warning.
        /// </summary>
        public override TriggerChoice Invoke(IEventDataStoreAdapterV2 eventDataStore)
        {
            // Only the start-time bound is set, to 30 days before the current UTC time; the four
            // null arguments are F# None, so no other limits apply.
            IEnumerable<ScriptResultLogV1> results = eventDataStore.GetScriptResultLog(
                FSharpOption<DateTime>.Some(DateTime.UtcNow.Subtract(TimeSpan.FromDays(30.0))),
                null, null, null, null);
            ResultMappingTrigger mapResult = new ResultMappingTrigger(context, appStateDataStore);
            // Returned when no result survives the filters, which includes an empty log.
            ChoiceMessage notFound = ChoiceMessage.NewDoNotTrigger(new Tuple<string, FSharpOption<string>>("warning_not_found", null));
            // The scheduled-scan name filter runs first, then the warning-key filter, so only
            // scheduled scans with a warning result remain.
            IEnumerable<ScriptResultLogV1> filtered = SeqModule.Filter<ScriptResultLogV1>(
                new ScanResultFilter(),
                SeqModule.Filter<ScriptResultLogV1>(new ScheduledScanFilter(), results));
            // With the comparer sorting descending by timestamp, TryHead takes the most recent
            // match; it gives None on an empty sequence.
            FSharpOption<ScriptResultLogV1> newest = SeqModule.TryHead<ScriptResultLogV1>(
                SeqModule.SortWith<ScriptResultLogV1>(new TimeStampComparer(), filtered));
            // None becomes warning_not_found; Some is passed to ResultMappingTrigger, so only one
            // result is ever evaluated.
            return FSharpx.Choice.bind<ScriptResultLogV1, TriggerInfo, ChoiceMessage>(
                mapResult,
                Utilities.OptionToChoice<ChoiceMessage, ScriptResultLogV1>(notFound, newest));
        }
    }

    internal sealed partial class EventStoreResolver : FSharpFunc<IAppStateDataStoreAdapterV1, TriggerChoice>
    {
        public ScanWarnContext context;
        public LoadParametersV3 loadParameters;

        internal EventStoreResolver(ScanWarnContext context, LoadParametersV3 loadParameters)
        {
            this.context = context;
            this.loadParameters = loadParameters;
        }

        /// <summary>
        /// First link: the event store adapter is optional in the load parameters.
        /// </summary>
        public override TriggerChoice Invoke(IAppStateDataStoreAdapterV1 appStateDataStore)
        {
            // A missing adapter ends the chain with event_datastore_missing before any query is
            // made.
            FSharpChoice<IEventDataStoreAdapterV2, ChoiceMessage> eventDataStore = Utilities.OptionToChoice<ChoiceMessage, IEventDataStoreAdapterV2>(
                ChoiceMessage.NewDoNotTrigger(new Tuple<string, FSharpOption<string>>("event_datastore_missing", null)),
                loadParameters.eventDataStoreAdapter);
            // The app state store is carried through unchanged so the final evaluator can use it.
            return FSharpx.Choice.bind<IEventDataStoreAdapterV2, TriggerInfo, ChoiceMessage>(new RecentScanLookup(context, appStateDataStore), eventDataStore);
        }
    }

    /// <summary>
    /// Forwards a string-to-string function; it is the second stage returned by StringFuncPartial.
    /// </summary>
    internal sealed class StringFuncAdapter : StringFunc
    {
        public StringFunc wrappedFunc;

        internal StringFuncAdapter(StringFunc wrappedFunc)
        {
            this.wrappedFunc = wrappedFunc;
        }

        public override string Invoke(string value)
        {
            return wrappedFunc.Invoke(value);
        }
    }

    internal sealed class StringFuncPartial : StringFunc2
    {
        public StringFunc2 outerFunc;

        internal StringFuncPartial(StringFunc2 outerFunc)
        {
            this.outerFunc = outerFunc;
        }

        /// <summary>
        /// Applies the first format argument and wraps the remaining one-argument function, letting
        /// InvokeFast supply key and then value.
        /// </summary>
        public override StringFunc Invoke(string value)
        {
            return new StringFuncAdapter(outerFunc.Invoke(value));
        }
    }

    internal sealed class KeyValueFormatter : FSharpFunc<KeyValuePair<string, string>, string>
    {
        internal KeyValueFormatter()
        {
        }

        public override string Invoke(KeyValuePair<string, string> kvp)
        {
            // Builds a curried formatter for "%s: %s"; applying two strings gives, for key "a" and
            // value "1", "a: 1".
            StringFunc2 format = PrintfModule.PrintFormatToStringThen<StringFunc2>(
                new PrintfFormat<StringFunc2, Unit, string, string, Tuple<string, string>>("%s: %s"));
            return StringFunc.InvokeFast<string>(new StringFuncPartial(format), kvp.Key, kvp.Value);
        }
    }

    /// <summary>
    /// Flattens metadata into one line for logging.
    /// </summary>
    internal sealed class MetaDataJoiner : FSharpFunc<FSharpMap<string, string>, string>
    {
        internal MetaDataJoiner()
        {
        }

        public override string Invoke(FSharpMap<string, string> meta)
        {
            // Entries are formatted and joined with ";". F# maps enumerate in ascending key order,
            // so {b→2, a→1} gives "a: 1;b: 2"; an empty map gives an empty string.
            return string.Join(";", SeqModule.Map<KeyValuePair<string, string>, string>(new KeyValueFormatter(), meta));
        }
    }

    internal sealed class StringFuncAdapterB : StringFunc
    {
        public StringFunc wrappedFunc;

        internal StringFuncAdapterB(StringFunc wrappedFunc)
        {
            this.wrappedFunc = wrappedFunc;
        }

        public override string Invoke(string value)
        {
            return wrappedFunc.Invoke(value);
        }
    }

    internal sealed class StringFuncPartialB : StringFunc2
    {
        public StringFunc2 wrappedFunc;

        internal StringFuncPartialB(StringFunc2 wrappedFunc)
        {
            this.wrappedFunc = wrappedFunc;
        }

        public override StringFunc Invoke(string value)
        {
            return new StringFuncAdapterB(wrappedFunc.Invoke(value));
        }
    }

    /// <summary>
    /// Three-argument version: applies the first string and wraps the rest in StringFuncPartialB,
    /// which takes the second.
    /// </summary>
    internal sealed class StringFuncPartialC : StringFunc3
    {
        public StringFunc3 outerFunc;

        internal StringFuncPartialC(StringFunc3 outerFunc)
        {
            this.outerFunc = outerFunc;
        }

        public override StringFunc2 Invoke(string value)
        {
            return new StringFuncPartialB(outerFunc.Invoke(value));
        }
    }

    internal sealed class StringFuncAdapterC : StringFunc
    {
        public StringFunc wrappedFunc;

        internal StringFuncAdapterC(StringFunc wrappedFunc)
        {
            this.wrappedFunc = wrappedFunc;
        }

        public override string Invoke(string value)
        {
            return wrappedFunc.Invoke(value);
        }
    }

    internal sealed class StringFuncPartialD : StringFunc2
    {
        public StringFunc2 outerFunc;

        internal StringFuncPartialD(StringFunc2 outerFunc)
        {
            this.outerFunc = outerFunc;
        }

        public override StringFunc Invoke(string value)
        {
            return new StringFuncAdapterC(outerFunc.Invoke(value));
        }
    }

    /// <summary>
    /// Logs and tracks a dismissal of the given notification; the tuple argument carries the
    /// telemetry and logger adapters.
    /// </summary>
    internal sealed class DismissStateAction : FSharpFunc<Tuple<ITelemetryAdapterV1, ILoggerAdapterV1>, Unit>
    {
        public IToolboxCustomNotificationV3 notification;
        public Utilities.AddonActionStrings action;
        public FSharpOption<string> details;
        public FSharpOption<FSharpMap<string, string>> metaData;

        internal DismissStateAction(IToolboxCustomNotificationV3 notification, Utilities.AddonActionStrings action, FSharpOption<string> details, FSharpOption<FSharpMap<string, string>> metaData)
        {
            this.notification = notification;
            this.action = action;
            this.details = details;
            this.metaData = metaData;
        }

        public override Unit Invoke(Tuple<ITelemetryAdapterV1, ILoggerAdapterV1> adapters)
        {
            ITelemetryAdapterV1 telemetryAdapter = adapters.Item1;
            ILoggerAdapterV1 loggerAdapter = adapters.Item2;
            string id = notification.Id;
            int version = notification.Version;
            // Option.map joins the metadata only when present; null here is F# None.
            FSharpOption<string> joinedMetaData = OptionModule.Map<FSharpMap<string, string>, string>(new MetaDataJoiner(), metaData);
            // With metadata the log line has three parts, e.g. action "X" and meta "a: 1" give "X:
            // dismissed - a: 1"; without metadata it is "X: dismissed".
            if (joinedMetaData != null)
            {
                StringFunc3 format = PrintfModule.PrintFormatToStringThen<StringFunc3>(
                    new PrintfFormat<StringFunc3, Unit, string, string, Tuple<string, string, string>>("%s: %s - %s"));
                loggerAdapter.Info(id, version, StringFunc.InvokeFast<string, string>(new StringFuncPartialC(format), action.ToString(), "dismissed", joinedMetaData.Value));
            }
            else
            {
                StringFunc2 format = PrintfModule.PrintFormatToStringThen<StringFunc2>(
                    new PrintfFormat<StringFunc2, Unit, string, string, Tuple<string, string>>("%s: %s"));
                loggerAdapter.Info(id, version, StringFunc.InvokeFast<string>(new StringFuncPartialD(format), action.ToString(), "dismissed"));
            }
            // Telemetry is sent in both branches and gets the raw details and metadata options,
            // not the joined string.
            telemetryAdapter.TrackAddonAction(id, version, action.ToString(), details, metaData);
            // null is the F# unit value expected as the return.
            return null;
        }
    }

    /// <summary>
    /// Pulls the telemetry and logger adapters out of the load parameters in the tuple shape
    /// DismissStateAction takes.
    /// </summary>
    internal sealed class ExtractTelemetryPair : FSharpFunc<LoadParametersV3, Tuple<ITelemetryAdapterV1, ILoggerAdapterV1>>
    {
        internal ExtractTelemetryPair()
        {
        }

        public override Tuple<ITelemetryAdapterV1, ILoggerAdapterV1> Invoke(LoadParametersV3 p)
        {
            return new Tuple<ITelemetryAdapterV1, ILoggerAdapterV1>(p.telemetryAdapter, p.loggerAdapter);
        }
    }

    internal sealed class GetAdaptersMessageFactory : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<LoadParametersV3>>, UtilitiesV3.LoadParameterMsgsV3>
    {
        internal GetAdaptersMessageFactory()
        {
        }

        /// <summary>
        /// Wraps the reply channel in a GetAdapters message, the function shape a
        /// MailboxProcessor's PostAndAsyncReply takes to build a request.
        /// </summary>
        public override UtilitiesV3.LoadParameterMsgsV3 Invoke(FSharpAsyncReplyChannel<FSharpOption<LoadParametersV3>> replyChannel)
        {
            return UtilitiesV3.LoadParameterMsgsV3.NewGetAdapters(replyChannel);
        }
    }

    internal sealed class StringFuncAdapterD : StringFunc
    {
        public StringFunc wrappedFunc;

        internal StringFuncAdapterD(StringFunc wrappedFunc)
        {
            this.wrappedFunc = wrappedFunc;
        }

        public override string Invoke(string value)
        {
            return wrappedFunc.Invoke(value);
        }
    }

    /// <summary>
    /// Same partial-application wrapper as StringFuncPartial, used by MetaEntryFormatter.
    /// </summary>
    internal sealed class StringFuncPartialE : StringFunc2
    {
        public StringFunc2 outerFunc;

        internal StringFuncPartialE(StringFunc2 outerFunc)
        {
            this.outerFunc = outerFunc;
        }

        public override StringFunc Invoke(string value)
        {
            return new StringFuncAdapterD(outerFunc.Invoke(value));
        }
    }

    internal sealed class MetaEntryFormatter : FSharpFunc<KeyValuePair<string, string>, string>
    {
        internal MetaEntryFormatter()
        {
        }

        /// <summary>
        /// Formats one entry as "key: value", identical to KeyValueFormatter.
        /// </summary>
        public override string Invoke(KeyValuePair<string, string> kvp)
        {
            StringFunc2 format = PrintfModule.PrintFormatToStringThen<StringFunc2>(
                new PrintfFormat<StringFunc2, Unit, string, string, Tuple<string, string>>("%s: %s"));
            return StringFunc.InvokeFast<string>(new StringFuncPartialE(format), kvp.Key, kvp.Value);
        }
    }

    internal sealed class MetaDataJoinerB : FSharpFunc<FSharpMap<string, string>, string>
    {
        internal MetaDataJoinerB()
        {
        }

        public override string Invoke(FSharpMap<string, string> meta)
        {
            // Joins formatted entries with ";" in the map's key order; an empty map yields "".
            return string.Join(";", SeqModule.Map<KeyValuePair<string, string>, string>(new MetaEntryFormatter(), meta));
        }
    }

    internal sealed class StringFuncAdapterE : StringFunc
    {
        public StringFunc wrappedFunc;

        internal StringFuncAdapterE(StringFunc wrappedFunc)
        {
            this.wrappedFunc = wrappedFunc;
        }

        public override string Invoke(string value)
        {
            return wrappedFunc.Invoke(value);
        }
    }

    internal sealed partial class PartialStringFunc2 : StringFunc2
    {
        /// <summary>
        /// Must be set before Invoke runs; Invoke applies it to the first string and wraps the
        /// returned function in StringFuncAdapterE.
        /// </summary>
        public StringFunc2 InnerFunc;

        public override StringFunc Invoke(string value)
        {
            return new StringFuncAdapterE(InnerFunc.Invoke(value));
        }
    }
}
