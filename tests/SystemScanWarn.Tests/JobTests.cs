using AddOn.Interfaces.V1;
using Addon.Interfaces.V3;
using Host;
using IEventDataStoreAdapter.V2;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Xunit;

// Each test loads the add-on as the example host does, through the stand-ins in stubs/Host. None
// disposes the notification: that would stop the process-wide parameter state.
public class JobTests : IDisposable
{
    /// <summary>
    /// A ScheduledScan Warning two days before today at 08:30 UTC, inside the 30 days the first
    /// test's name gives.
    /// </summary>
    private const string Warning2DaysAgo = "Script.ScheduledScan|Warning|2|08:30:00";

    /// <summary>
    /// The file does not exist until the add-on writes it, so each test starts with an empty store.
    /// Repeated Load calls within one test share it, which the Reappearance test relies on.
    /// </summary>
    private readonly string statePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
    /// <summary>
    /// The logger and the telemetry adapter both write one line per call here. Tests clear it after
    /// Load so that only the lines from the event remain.
    /// </summary>
    private readonly StringWriter output = new StringWriter();
    private IToolboxCustomNotificationV3 notification;

    /// <summary>
    /// Each call makes a new notification with new adapters. withState false passes None for the
    /// app-state store, and null rows pass None for the event store.
    /// </summary>
    private Tuple<bool, string> Load(string language, string[] rows, bool withState = true)
    {
        var printer = new PrintingAdapter(output);
        notification = new SystemScanWarn.ScanWarnContext();
        return notification.Load(new LoadParametersV3(new FixedLocale(language), printer, printer,
            withState ? FSharpOption<IAppStateDataStoreAdapterV1>.Some(new FileAppStateStore(statePath)) : null,
            rows == null ? null : FSharpOption<IEventDataStoreAdapterV2>.Some(new RowsEventStore(rows))));
    }

    /// <summary>
    /// File.Delete does not throw when the file was never written.
    /// </summary>
    public void Dispose() => File.Delete(statePath);

    private void Raise(string notificationEvent)
    {
        // RunSynchronously waits for the handling to finish, so the assertions that follow see its
        // effects.
        FSharpAsync.RunSynchronously(notification.HandleCallbackAsync(notificationEvent, new List<Tuple<string, string>>()), null, null);
    }

    [Fact]
    public void TriggerCheck_ShowsTheNewestScheduledScanWarningOfTheLast30Days()
    {
        // The expected cell shows that the Timed out row two days back wins over the Warning ten
        // days back. The newer Passed row and the QuickScan row are passed over.
        var loaded = Load("en", new[] {
            "Script.ScheduledScan|Warning|10|08:30:00",
            "Script.ScheduledScan|Timed out|2|08:30:00",
            "Script.ScheduledScan|Passed|1|08:30:00",
            "Script.QuickScan|No media|0|08:30:00" });

        // Load reports a trigger as (true, "").
        Assert.Equal(Tuple.Create(true, ""), loaded);
        Assert.Contains("<td>Timed out</td>", notification.HTML);
    }

    [Fact]
    public void TriggerCheck_SaysWhyItDoesNotTrigger()
    {
        // Passed does not count as a warning, and the Warning 31 days back falls outside the
        // window, so nothing triggers.
        Assert.Equal(Tuple.Create(false, "warning_not_found"), Load("en", new[] { "Script.ScheduledScan|Passed|1|08:30:00", "Script.ScheduledScan|Warning|31|08:30:00" }));
        // A warning row exists here but no app-state store is given, so the failure names the
        // missing app-state store.
        Assert.Equal(Tuple.Create(false, "event_datastore_missing"), Load("en", null));
        Assert.Equal(Tuple.Create(false, "appstate_datastore_missing"), Load("en", new[] { Warning2DaysAgo }, withState: false));
    }

    [Theory]
    [InlineData("en", "ltr", "Scheduled scan warning", "<td>Warning</td>")]
    [InlineData("de", "ltr", "Warnung zum geplanten Scan", "<td>Warnung</td>")]
    [InlineData("ar", "rtl", "Scheduled scan warning", "<td>Warning</td>")]
    [InlineData("he", "rtl", "Scheduled scan warning", "<td>Warning</td>")]
    public void Page_IsFilledInTheLanguage(string language, string direction, string title, string resultCell)
    {
        Load(language, new[] { Warning2DaysAgo });
        string html = notification.HTML;
        // Two days back at 8.5 hours is 08:30 UTC, the time in Warning2DaysAgo; the page shows it
        // as a local short date.
        DateTime scanDate = DateTime.UtcNow.Date.AddDays(-2).AddHours(8.5);

        // No double brace left means every placeholder in the page was filled.
        Assert.DoesNotContain("{{", html);
        Assert.Contains($"<html dir=\"{direction}\">", html);
        Assert.Contains(resultCell, html);
        Assert.Contains($"<td>{scanDate.ToLocalTime().ToShortDateString()}</td>", html);
        Assert.Contains(notification.DisplayDate.ToLocalTime().ToString(TestInterfaces.getDateTimeFormat(language)), html);
        Assert.Equal(title, notification.Title);
        Assert.Equal(title, notification.ToastTitle);
        Assert.Equal(notification.ShortDescription, notification.ToastDescription);
        Assert.Contains(notification.ShortDescription, html);
        // Only languages without a Title of their own log the missing translation and the fallback
        // to en.
        bool translated = language == "en" || language == "de";
        Assert.Equal(!translated, output.ToString().Contains($"log warn System.Scan.Warn v1: warning: {language}_Title_missing"));
        Assert.Equal(!translated, output.ToString().Contains("log info System.Scan.Warn v1: Attempting to retrieve default language: en"));
    }

    [Fact]
    public void Reappearance_KeepsTheSameScanAndResetsForANewerOne()
    {
        Load("en", new[] { Warning2DaysAgo });
        Raise("dismiss");
        // Overwrites the stored display date with a fixed time, so the next Load shows whether the
        // add-on keeps the stored one.
        new FileAppStateStore(statePath).AddEntry(TestInterfaces.displayDateKey, "2026-01-02T03:04:05Z");

        // The same newest scan keeps both the stored display date and the dismissed status.
        Load("en", new[] { Warning2DaysAgo });
        Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc), notification.DisplayDate);
        Assert.Equal(ToolboxNotificationStatusV3.Dismissed, notification.Status);

        DateTime before = DateTime.UtcNow;
        // A newer warning one day back makes the display date the time of this Load and sets the
        // status back to Unread.
        Load("en", new[] { Warning2DaysAgo, "Script.ScheduledScan|Warning|1|08:30:00" });
        Assert.InRange(notification.DisplayDate, before, DateTime.UtcNow);
        Assert.Equal(ToolboxNotificationStatusV3.Unread, notification.Status);

        // A scan time with half a second must still match the same scan on the next Load, so the
        // dismissal holds.
        string[] withFraction = { "Script.ScheduledScan|Warning|0|00:00:00.5" };
        Load("en", withFraction);
        DateTime shown = notification.DisplayDate;
        Raise("dismiss");
        Load("en", withFraction);
        Assert.Equal(shown, notification.DisplayDate);
        Assert.Equal(ToolboxNotificationStatusV3.Dismissed, notification.Status);
    }

    [Fact]
    public void Status_FollowsTheStoredValue()
    {
        Load("en", new[] { Warning2DaysAgo });
        Assert.Equal(ToolboxNotificationStatusV3.Unread, notification.Status);
        Raise("read");
        Assert.Equal(ToolboxNotificationStatusV3.Read, notification.Status);
        Raise("dismiss");
        Assert.Equal(ToolboxNotificationStatusV3.Dismissed, notification.Status);
        // The archive event shows as Deleted.
        Raise("archive");
        Assert.Equal(ToolboxNotificationStatusV3.Deleted, notification.Status);
    }

    [Theory]
    [InlineData("dismiss", "dismissed", "click button_dismiss")]
    [InlineData("archive", "archived", null)]
    [InlineData("read", "read", null)]
    public void Actions_WriteTheStatusLogAndSendTelemetry(string notificationEvent, string status, string click)
    {
        Load("en", new[] { Warning2DaysAgo });
        // Clears the lines written by Load, so only the lines from the event are compared.
        output.GetStringBuilder().Clear();
        Raise(notificationEvent);

        Assert.Equal(status, new FileAppStateStore(statePath).RequestEntry(TestInterfaces.statusKey).Value);
        Assert.Equal(new[] {
            $"log info System.Scan.Warn v1: SetAppstateValue: {status}",
            $"telemetry action System.Scan.Warn v1: SetAppstateValue label={status} properties=None" },
            output.ToString().Split(Environment.NewLine).Where(line => !line.StartsWith("telemetry click") && line != ""));
        // When click is null the text searched for is "telemetry  on /notifications/details" with
        // two spaces, which never appears. That makes the result false, as expected for archive
        // and read.
        Assert.Equal(click != null, output.ToString().Contains($"telemetry {click} on /notifications/details"));
    }

    [Fact]
    public void Actions_ViewEventOnlyTracksItsClickAndAnUnknownEventDoesNothing()
    {
        Load("en", new[] { Warning2DaysAgo });
        output.GetStringBuilder().Clear();
        Raise("view_event");
        // Event names match case exactly, so "Dismiss" is unknown and writes nothing.
        Raise("Dismiss");

        Assert.StartsWith("telemetry click link_view_event on /notifications/details: id=System.Scan.Warn version=1 action=navigate target=/history/overview", output.ToString());
        // The view_event click is the only non-empty line, so neither event wrote a log or a
        // status.
        Assert.Single(output.ToString().Split(Environment.NewLine), line => line != "");
        Assert.Null(new FileAppStateStore(statePath).RequestEntry(TestInterfaces.statusKey));
    }

    [Fact]
    public void Actions_WithoutAnAppStateStoreLogAnErrorAndSendIt()
    {
        Load("en", new[] { Warning2DaysAgo }, withState: false);
        output.GetStringBuilder().Clear();
        Raise("dismiss");

        // The last element is empty because WriteLine ends the final line with a newline.
        Assert.Equal(new[] {
            "log error System.Scan.Warn v1: appstate_datastore_missing",
            "telemetry action System.Scan.Warn v1: appstate_datastore_missing label=None properties=None", "" },
            output.ToString().Split(Environment.NewLine));
    }
}
