/*
 * Defines F# function objects for notification events and the mailbox request that fetches the
 * adapters they need. An extractor turns LoadParametersV3 into a telemetry and logger pair. A
 * handler then takes that pair, writes one Info line and reports the action to telemetry. A
 * factory wraps an F# async reply channel in a GetAdapters message, the
 * function-from-reply-channel shape used to post a request and await a reply.
 * NotificationStateHandler captures an event string, the load parameters and a notification for
 * use by its Invoke.
 */
using System;
using System.Linq;
using static Addon.Common.Utilities;
using static Addon.Common.UtilitiesV3;
using Addon.Interfaces.V3;
using AddOn.Interfaces.V1;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

public static partial class SystemScanWarn
{
    /// <summary>
    /// Tracks telemetry and logs the archive event.
    /// </summary>
    [Serializable]
    internal sealed class ArchiveNotificationHandler : FSharpFunc<Tuple<ITelemetryAdapterV1, ILoggerAdapterV1>, Unit>
    {
        /// <summary>
        /// Set once by the constructor and read on every Invoke, so one instance always reports the
        /// same notification, action, details and metadata.
        /// </summary>
        public IToolboxCustomNotificationV3 notification;
        public AddonActionStrings action;
        public FSharpOption<string> details;
        public FSharpOption<FSharpMap<string, string>> metaData;

        internal ArchiveNotificationHandler(IToolboxCustomNotificationV3 notification, AddonActionStrings action, FSharpOption<string> details, FSharpOption<FSharpMap<string, string>> metaData)
        {
            this.notification = notification;
            this.action = action;
            this.details = details;
            this.metaData = metaData;
        }

        /// <summary>
        /// Expects telemetry as Item1 and logger as Item2, the order ExtractTelemetryPairForArchive
        /// produces, so the two compose into a function from LoadParametersV3 to unit. Logging runs
        /// before telemetry tracking.
        /// </summary>
        public override Unit Invoke(Tuple<ITelemetryAdapterV1, ILoggerAdapterV1> adapters)
        {
            ITelemetryAdapterV1 telemetryAdapter = adapters.Item1;
            ILoggerAdapterV1 loggerAdapter = adapters.Item2;
            string addonId = notification.Id;
            int version = notification.Version;
            // Map calls MetaDataJoinerB only when metaData is Some; F# represents None as null, so
            // a missing map yields null here and selects the shorter message.
            FSharpOption<string> joinedMeta = OptionModule.Map<FSharpMap<string, string>, string>(new MetaDataJoinerB(), metaData);
            if (joinedMeta != null)
            {
                // For an action whose ToString is "Open" and a joined value "a: 1", the line reads
                // "Open: archived - a: 1".
                loggerAdapter.Info(addonId, version, string.Format("{0}: {1} - {2}", action.ToString(), "archived", joinedMeta.Value));
            }
            else
            {
                loggerAdapter.Info(addonId, version, string.Format("{0}: {1}", action.ToString(), "archived"));
            }
            // Telemetry receives the raw details and metadata options, not the joined string, so
            // None values pass through unchanged.
            telemetryAdapter.TrackAddonAction(addonId, version, action.ToString(), details, metaData);
            // F# represents the unit value as null.
            return null;
        }
    }

    /// <summary>
    /// Projects the load parameters to the pair ArchiveNotificationHandler consumes, in the same
    /// order.
    /// </summary>
    [Serializable]
    internal sealed class ExtractTelemetryPairForArchive : FSharpFunc<LoadParametersV3, Tuple<ITelemetryAdapterV1, ILoggerAdapterV1>>
    {
        internal ExtractTelemetryPairForArchive()
        {
        }

        public override Tuple<ITelemetryAdapterV1, ILoggerAdapterV1> Invoke(LoadParametersV3 p)
        {
            return new Tuple<ITelemetryAdapterV1, ILoggerAdapterV1>(p.telemetryAdapter, p.loggerAdapter);
        }
    }

    /// <summary>
    /// The reply carries an option, so a receiver can answer None when no load parameters are
    /// available.
    /// </summary>
    [Serializable]
    internal sealed class GetAdaptersMsgFactory : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<LoadParametersV3>>, LoadParameterMsgsV3>
    {
        internal GetAdaptersMsgFactory()
        {
        }

        public override LoadParameterMsgsV3 Invoke(FSharpAsyncReplyChannel<FSharpOption<LoadParametersV3>> rc)
        {
            return LoadParameterMsgsV3.NewGetAdapters(rc);
        }
    }

    /// <summary>
    /// Joins metadata entries as "key: value" pairs separated by ";".
    /// </summary>
    [Serializable]
    internal sealed class MetaDataFormatter : FSharpFunc<FSharpMap<string, string>, string>
    {
        internal MetaDataFormatter()
        {
        }

        /// <summary>
        /// F# maps enumerate in ascending key order, so {"b"-&gt;"2","a"-&gt;"1"} gives "a: 1;b:
        /// 2", and an empty map gives an empty string.
        /// </summary>
        public override string Invoke(FSharpMap<string, string> meta)
        {
            return string.Join(";", meta.Select(kvp => string.Format("{0}: {1}", kvp.Key, kvp.Value)));
        }
    }

    /// <summary>
    /// Tracks telemetry and logs the read event.
    /// </summary>
    [Serializable]
    internal sealed class ReadNotificationHandler : FSharpFunc<Tuple<ITelemetryAdapterV1, ILoggerAdapterV1>, Unit>
    {
        public IToolboxCustomNotificationV3 notification;
        public AddonActionStrings action;
        public FSharpOption<string> details;
        public FSharpOption<FSharpMap<string, string>> metaData;

        internal ReadNotificationHandler(IToolboxCustomNotificationV3 notification, AddonActionStrings action, FSharpOption<string> details, FSharpOption<FSharpMap<string, string>> metaData)
        {
            this.notification = notification;
            this.action = action;
            this.details = details;
            this.metaData = metaData;
        }

        /// <summary>
        /// Same order and pairing as the archive handler, but it formats metadata with
        /// MetaDataFormatter and logs the verb "read".
        /// </summary>
        public override Unit Invoke(Tuple<ITelemetryAdapterV1, ILoggerAdapterV1> adapters)
        {
            ITelemetryAdapterV1 telemetryAdapter = adapters.Item1;
            ILoggerAdapterV1 loggerAdapter = adapters.Item2;
            string addonId = notification.Id;
            int version = notification.Version;
            // With metadata {"a"->"1"} and action "Open", this yields "a: 1" and the line "Open:
            // read - a: 1"; None skips the formatter and logs "Open: read".
            FSharpOption<string> joinedMeta = OptionModule.Map<FSharpMap<string, string>, string>(new MetaDataFormatter(), metaData);
            if (joinedMeta != null)
            {
                loggerAdapter.Info(addonId, version, string.Format("{0}: {1} - {2}", action.ToString(), "read", joinedMeta.Value));
            }
            else
            {
                loggerAdapter.Info(addonId, version, string.Format("{0}: {1}", action.ToString(), "read"));
            }
            // Tracking follows logging, so if the logger throws, no telemetry is sent for this
            // event.
            telemetryAdapter.TrackAddonAction(addonId, version, action.ToString(), details, metaData);
            return null;
        }
    }

    /// <summary>
    /// Builds the same pair as ExtractTelemetryPairForArchive, for composition with
    /// ReadNotificationHandler.
    /// </summary>
    [Serializable]
    internal sealed class ExtractTelemetryPairForRead : FSharpFunc<LoadParametersV3, Tuple<ITelemetryAdapterV1, ILoggerAdapterV1>>
    {
        internal ExtractTelemetryPairForRead()
        {
        }

        public override Tuple<ITelemetryAdapterV1, ILoggerAdapterV1> Invoke(LoadParametersV3 p)
        {
            return new Tuple<ITelemetryAdapterV1, ILoggerAdapterV1>(p.telemetryAdapter, p.loggerAdapter);
        }
    }

    /// <summary>
    /// Builds the same GetAdapters message as GetAdaptersMsgFactory.
    /// </summary>
    [Serializable]
    internal sealed class GetAdaptersMsgFactory2 : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<LoadParametersV3>>, LoadParameterMsgsV3>
    {
        internal GetAdaptersMsgFactory2()
        {
        }

        public override LoadParameterMsgsV3 Invoke(FSharpAsyncReplyChannel<FSharpOption<LoadParametersV3>> rc)
        {
            return LoadParameterMsgsV3.NewGetAdapters(rc);
        }
    }

    /// <summary>
    /// Acts only on feedback that pertains to completion of a prior request.
    /// </summary>
    [Serializable]
    internal sealed partial class NotificationStateHandler : FSharpFunc<IAppStateDataStoreAdapterV1, FSharpChoice<Unit, ChoiceMessage>>
    {
        /// <summary>
        /// All three are fixed by the constructor and exposed as public fields for the class's
        /// Invoke, which maps an app state data store adapter to an FSharpChoice of unit or
        /// ChoiceMessage.
        /// </summary>
        public string notificationEvent;
        public LoadParametersV3 loadParameters;
        public IToolboxCustomNotificationV3 notification;

        internal NotificationStateHandler(string notificationEvent, LoadParametersV3 loadParameters, IToolboxCustomNotificationV3 notification)
        {
            this.notificationEvent = notificationEvent;
            this.loadParameters = loadParameters;
            this.notification = notification;
        }
    }
}
