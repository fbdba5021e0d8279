// Example host: does the part of the desktop toolbox application that loads this add-on, and no more.
// Usage: Host [--results FILE] [--state FILE] [--locale LANG] [--html FILE] [EVENT ...]
// Leaving out --results or --state hands the add-on no event store or no app-state store.
using AddOn.Interfaces.V1;
using Addon.Interfaces.V3;
using Host;
using IEventDataStoreAdapter.V2;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

var options = new Dictionary<string, string>();
var events = new List<string>();
for (int i = 0; i < args.Length; i++)
{
    if (args[i].StartsWith("--") && i + 1 < args.Length)
        options[args[i].Substring(2)] = args[++i];
    else
        events.Add(args[i]);
}

var printer = new PrintingAdapter(Console.Out);
var loadParameters = new LoadParametersV3(
    new FixedLocale(options.GetValueOrDefault("locale", "en")), printer, printer,
    options.TryGetValue("state", out var state) ? FSharpOption<IAppStateDataStoreAdapterV1>.Some(new FileAppStateStore(state)) : null,
    options.TryGetValue("results", out var results) ? FSharpOption<IEventDataStoreAdapterV2>.Some(new RowsEventStore(File.ReadAllLines(results))) : null);

IToolboxCustomNotificationV3 notification = new SystemScanWarn.ScanWarnContext();
var loaded = notification.Load(loadParameters);
Console.WriteLine($"Load: ({loaded.Item1}, \"{loaded.Item2}\")");
Console.WriteLine($"Id: {notification.Id}");
Console.WriteLine($"Version: {notification.Version}");
Console.WriteLine($"Title: {notification.Title}");
Console.WriteLine($"ShortDescription: {notification.ShortDescription}");
Console.WriteLine($"ToastTitle: {notification.ToastTitle}");
Console.WriteLine($"ToastDescription: {notification.ToastDescription}");
Console.WriteLine($"DisplayDate: {notification.DisplayDate:u}");
Console.WriteLine($"Level: {notification.Level}");
Console.WriteLine($"Category: {notification.Category}");
Console.WriteLine($"Rank: {notification.Rank}");
Console.WriteLine($"Status: {notification.Status}");
if (options.TryGetValue("html", out var html))
{
    File.WriteAllText(html, notification.HTML);
    Console.WriteLine($"HTML written to {html}");
}

foreach (var notificationEvent in events)
{
    FSharpAsync.RunSynchronously(notification.HandleCallbackAsync(notificationEvent, new List<Tuple<string, string>>()), null, null);
    Console.WriteLine($"{notificationEvent} -> Status: {notification.Status}");
}
notification.Dispose();
