// Stand-in for the host application's contract: the types a desktop toolbox application hands to a
// notification add-on. The host is not rebuilt here; this file holds only the members the add-on
// calls, so that it builds and runs against the example host in stubs/Host.
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace AddOn.Interfaces.V1
{
    public interface ILoggerAdapterV1
    {
        void Info(string id, int version, string message);
        void Warn(string id, int version, string message);
        void Error(string id, int version, string message);
    }

    public interface ITelemetryAdapterV1
    {
        void TrackClick(string control, string page, FSharpOption<string> id, FSharpOption<int> version, string action, FSharpOption<string> target, FSharpOption<FSharpMap<string, string>> properties);
        void TrackAddonAction(string id, int version, string action, FSharpOption<string> label, FSharpOption<FSharpMap<string, string>> properties);
        void TrackException(Exception exception, string message);
    }

    public interface IAppStateDataStoreAdapterV1
    {
        FSharpOption<string> RequestEntry(string key);
        void AddEntry(string key, string value);
        void RemoveEntry(string key);
    }

    public class LoadParametersV1
    {
        public ILoggerAdapterV1 loggerAdapter { get; }

        public LoadParametersV1(ILoggerAdapterV1 loggerAdapter)
        {
            this.loggerAdapter = loggerAdapter;
        }
    }
}

namespace IReaverAdapter.V1
{
    public sealed class LocaleV1
    {
        public string language { get; }

        public LocaleV1(string language)
        {
            this.language = language;
        }
    }

    public interface IReaverAdapterV1
    {
        LocaleV1 GetLocale();
    }
}

namespace IEventDataStoreAdapter.V1
{
    public sealed class ScriptResultLogV1
    {
        public string name { get; }
        public string result { get; }
        public DateTime timeStamp { get; }

        public ScriptResultLogV1(string name, string result, DateTime timeStamp)
        {
            this.name = name;
            this.result = result;
            this.timeStamp = timeStamp;
        }
    }
}

namespace IEventDataStoreAdapter.V2
{
    public interface IEventDataStoreAdapterV2
    {
        // The add-on passes only since; the other filters stay None.
        IEnumerable<IEventDataStoreAdapter.V1.ScriptResultLogV1> GetScriptResultLog(FSharpOption<DateTime> since, FSharpOption<DateTime> until, FSharpOption<string> name, FSharpOption<string> result, FSharpOption<int> count);
    }
}

namespace Addon.Interfaces.V3
{
    public enum ToolboxNotificationLevelV3 { Warning }

    public enum ToolboxNotificationCategoryV3 { General }

    public enum ToolboxNotificationStatusV3 { Unread, Read, Dismissed, Deleted }

    public sealed class LoadParametersV3
    {
        public IReaverAdapter.V1.IReaverAdapterV1 reaverAdapter { get; }
        public AddOn.Interfaces.V1.ILoggerAdapterV1 loggerAdapter { get; }
        public AddOn.Interfaces.V1.ITelemetryAdapterV1 telemetryAdapter { get; }
        public FSharpOption<AddOn.Interfaces.V1.IAppStateDataStoreAdapterV1> appStateDataStoreAdapter { get; }
        public FSharpOption<IEventDataStoreAdapter.V2.IEventDataStoreAdapterV2> eventDataStoreAdapter { get; }

        public LoadParametersV3(IReaverAdapter.V1.IReaverAdapterV1 reaverAdapter, AddOn.Interfaces.V1.ILoggerAdapterV1 loggerAdapter, AddOn.Interfaces.V1.ITelemetryAdapterV1 telemetryAdapter, FSharpOption<AddOn.Interfaces.V1.IAppStateDataStoreAdapterV1> appStateDataStoreAdapter, FSharpOption<IEventDataStoreAdapter.V2.IEventDataStoreAdapterV2> eventDataStoreAdapter)
        {
            this.reaverAdapter = reaverAdapter;
            this.loggerAdapter = loggerAdapter;
            this.telemetryAdapter = telemetryAdapter;
            this.appStateDataStoreAdapter = appStateDataStoreAdapter;
            this.eventDataStoreAdapter = eventDataStoreAdapter;
        }
    }

    public interface IToolboxCustomNotificationV3 : IDisposable
    {
        string Id { get; }
        int Version { get; }
        int Rank { get; }
        DateTime DisplayDate { get; }
        string Title { get; }
        string ShortDescription { get; }
        string ToastDescription { get; }
        string ToastTitle { get; }
        ToolboxNotificationLevelV3 Level { get; }
        ToolboxNotificationCategoryV3 Category { get; }
        ToolboxNotificationStatusV3 Status { get; }
        string HTML { get; }
        Tuple<bool, string> Load(LoadParametersV3 loadParameters);
        FSharpAsync<Unit> HandleCallbackAsync(string notificationEvent, IEnumerable<Tuple<string, string>> arguments);
    }
}
