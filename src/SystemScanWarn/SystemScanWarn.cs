    /*
     * Handles a user's response to the system-scan warning notification and holds a fixed table of
     * diagnostic status strings. The nested handler's Invoke receives an app-state store adapter
     * and branches on the stored event name. The dismiss, archive and read branches each pass a
     * SetAppstateValue action to an optional pair of telemetry and logger adapters, then record
     * the matching status under one app-state key. The dismiss and view_event branches also log a
     * click. Every path returns the first choice carrying unit, so this handler never produces a
     * ChoiceMessage.
     */
    using static Addon.Common.Utilities;
    using static Addon.Common.UtilitiesV3;
    using Addon.Interfaces.V3;
    using AddOn.Interfaces.V1;
    using FSharp.Data;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using System;
    using System.Diagnostics;
    using System.IO.Compression;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;

    public static partial class SystemScanWarn
    {
        internal sealed partial class NotificationStateHandler : FSharpFunc<IAppStateDataStoreAdapterV1, FSharpChoice<Unit, ChoiceMessage>>
        {
            public override FSharpChoice<Unit, ChoiceMessage> Invoke(IAppStateDataStoreAdapterV1 _arg17)
            {
                ITelemetryAdapterV1 item;
                string id;
                FSharpOption<string> fSharpOption;
                int version;
                AddonActionStrings addonActionStr;
                FSharpOption<string> fSharpOption1;
                FSharpOption<FSharpMap<string, string>> fSharpOption2;
                // The static string.Equals here is ordinal and case-sensitive, and it returns
                // false for a null event. A value such as "Dismiss" therefore matches no branch
                // and reaches the final return with no telemetry and no state change.
                if (string.Equals(this.notificationEvent, "dismiss"))
                {
                    item = this.loadParameters.telemetryAdapter;
                    id = this.notification.Id;
                    fSharpOption = FSharpOption<string>.Some(id);
                    version = this.notification.Version;
                    // The click is logged before any state change, with the notification's id and
                    // version, as a navigation from the details page to the overview page.
                    item.TrackClick("button_dismiss", "/notifications/details", fSharpOption, FSharpOption<int>.Some(version), "navigate", FSharpOption<string>.Some("/notifications/overview"), null);
                    addonActionStr = AddonActionStrings.SetAppstateValue;
                    fSharpOption1 = FSharpOption<string>.Some("dismissed");
                    fSharpOption2 = null;
                    // OptionModule.Map turns the load parameters into the telemetry and logger
                    // tuple, and Iterate runs the action only when that option is Some. When it is
                    // None, no action is sent, but the status entry below is still written.
                    OptionModule.Iterate<Tuple<ITelemetryAdapterV1, ILoggerAdapterV1>>(new DismissStateAction(this.notification, addonActionStr, fSharpOption1, fSharpOption2), OptionModule.Map<LoadParametersV3, Tuple<ITelemetryAdapterV1, ILoggerAdapterV1>>(new ExtractTelemetryPair(), ParameterStateV3.PostAndReply<FSharpOption<LoadParametersV3>>(new GetAdaptersMessageFactory(), null)));
                    // All three state branches write to this same key, so a later event overwrites
                    // the status that an earlier one stored.
                    _arg17.AddEntry("notification.System.Scan.Warn.status", "dismissed");
                    return FSharpChoice<Unit, ChoiceMessage>.NewChoice1Of2(null);
                }
                else if (string.Equals(this.notificationEvent, "archive"))
                {
                    addonActionStr = AddonActionStrings.SetAppstateValue;
                    fSharpOption1 = FSharpOption<string>.Some("archived");
                    fSharpOption2 = null;
                    // This branch follows the dismiss pattern but uses its own factory and
                    // extractor types and tracks no click.
                    OptionModule.Iterate<Tuple<ITelemetryAdapterV1, ILoggerAdapterV1>>(new ArchiveNotificationHandler(this.notification, addonActionStr, fSharpOption1, fSharpOption2), OptionModule.Map<LoadParametersV3, Tuple<ITelemetryAdapterV1, ILoggerAdapterV1>>(new ExtractTelemetryPairForArchive(), ParameterStateV3.PostAndReply<FSharpOption<LoadParametersV3>>(new GetAdaptersMsgFactory(), null)));
                    _arg17.AddEntry("notification.System.Scan.Warn.status", "archived");
                    return FSharpChoice<Unit, ChoiceMessage>.NewChoice1Of2(null);
                }
                else if (string.Equals(this.notificationEvent, "read"))
                {
                    addonActionStr = AddonActionStrings.SetAppstateValue;
                    fSharpOption1 = FSharpOption<string>.Some("read");
                    fSharpOption2 = null;
                    OptionModule.Iterate<Tuple<ITelemetryAdapterV1, ILoggerAdapterV1>>(new ReadNotificationHandler(this.notification, addonActionStr, fSharpOption1, fSharpOption2), OptionModule.Map<LoadParametersV3, Tuple<ITelemetryAdapterV1, ILoggerAdapterV1>>(new ExtractTelemetryPairForRead(), ParameterStateV3.PostAndReply<FSharpOption<LoadParametersV3>>(new GetAdaptersMsgFactory2(), null)));
                    _arg17.AddEntry("notification.System.Scan.Warn.status", "read");
                    return FSharpChoice<Unit, ChoiceMessage>.NewChoice1Of2(null);
                }
                else
                {
                    // A view_event only records telemetry for a navigation to the history page and
                    // changes no app state.
                    if (string.Equals(this.notificationEvent, "view_event"))
                    {
                        item = this.loadParameters.telemetryAdapter;
                        id = this.notification.Id;
                        fSharpOption = FSharpOption<string>.Some(id);
                        version = this.notification.Version;
                        item.TrackClick("link_view_event", "/notifications/details", fSharpOption, FSharpOption<int>.Some(version), "navigate", FSharpOption<string>.Some("/history/overview"), null);
                    }
                    // F# represents unit as null, so this returns the unit choice.
                    return FSharpChoice<Unit, ChoiceMessage>.NewChoice1Of2(null);
                }
            }
        }
    }

namespace Diagnostics
{
    using System.Diagnostics;

    internal static class DiagnosticStatusMessages
    {
        /// <summary>
        /// This attribute only hides the field from debugger variable windows and has no effect at
        /// run time.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly string[] StatusMessages;

        /// <summary>
        /// The field is not readonly, and it starts at its default of zero, which is the index of
        /// WARNING.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int MessageIndex;

        static DiagnosticStatusMessages()
        {
            // The array holds twenty-nine entries at indices 0 to 28, so any code that indexes
            // into it depends on this order.
            string[] strArrays = new string[] { "WARNING", "INDETERMINATE", "TIMED OUT", "MAX TIME EXCEEDED", "EXEC FAILED", "MODULE FAILED TO START", "UNKNOWN ERROR", "INTERNAL ERROR", "EXITED ABNORMALLY", "INSUFFICIENT PRIVILEGE", "NO TEST", "NO MODULE", "DUPLICATE GUID", "NO INDICATOR", "TEST NOT AVAILABLE IN DEMO", "NO CABLE", "NO CONNECTION", "NODIALTONE", "NO SIGNAL", "LOW SIGNAL STRENGTH", "INCORRECT MEDIA", "NO MEDIA", "CANNOT RUN", "DEVICE BUSY", "DEVICE ABORTED", "NO DEVICE", "MISCONFIGURED", "DEVICE NOT TESTABLE", "DEVICE DISABLED" };
            StatusMessages = strArrays;
        }
    }
}
