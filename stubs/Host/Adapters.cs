// Stand-ins for the adapters the host application hands to an add-on: an app-state store kept in a
// key=value text file, an event store read from script-result rows, a logger and telemetry adapter
// that print each call as one line, and a fixed locale.
using System.Globalization;
using AddOn.Interfaces.V1;
using IEventDataStoreAdapter.V1;
using IEventDataStoreAdapter.V2;
using IReaverAdapter.V1;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Host
{
    public sealed class FileAppStateStore : IAppStateDataStoreAdapterV1
    {
        private readonly string path;

        public FileAppStateStore(string path)
        {
            this.path = path;
        }

        private Dictionary<string, string> Read()
        {
            if (!File.Exists(path))
                return new Dictionary<string, string>();
            return File.ReadAllLines(path).Where(line => line.Contains('=')).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1]);
        }

        private void Write(Dictionary<string, string> entries)
        {
            File.WriteAllLines(path, entries.Select(entry => entry.Key + "=" + entry.Value));
        }

        public FSharpOption<string> RequestEntry(string key)
        {
            return Read().TryGetValue(key, out string value) ? FSharpOption<string>.Some(value) : null;
        }

        public void AddEntry(string key, string value)
        {
            Dictionary<string, string> entries = Read();
            entries[key] = value;
            Write(entries);
        }

        public void RemoveEntry(string key)
        {
            Dictionary<string, string> entries = Read();
            if (entries.Remove(key))
                Write(entries);
        }
    }

    /// <summary>
    /// Rows are "name|result|days before today|UTC time of day", for example
    /// "Script.ScheduledScan|Warning|2|08:30:00".
    /// </summary>
    public sealed class RowsEventStore : IEventDataStoreAdapterV2
    {
        private readonly List<ScriptResultLogV1> results;

        public RowsEventStore(IEnumerable<string> rows)
        {
            results = rows.Where(row => row.Trim().Length > 0).Select(row => row.Split('|')).Select(fields => new ScriptResultLogV1(
                fields[0], fields[1],
                DateTime.UtcNow.Date.AddDays(-int.Parse(fields[2], CultureInfo.InvariantCulture)).Add(TimeSpan.Parse(fields[3], CultureInfo.InvariantCulture)))).ToList();
        }

        // The add-on filters by since alone; the other filters are not used and are ignored here.
        public IEnumerable<ScriptResultLogV1> GetScriptResultLog(FSharpOption<DateTime> since, FSharpOption<DateTime> until, FSharpOption<string> name, FSharpOption<string> result, FSharpOption<int> count)
        {
            return results.Where(row => since == null || row.timeStamp >= since.Value).ToList();
        }
    }

    public sealed class PrintingAdapter : ILoggerAdapterV1, ITelemetryAdapterV1
    {
        private readonly TextWriter writer;

        public PrintingAdapter(TextWriter writer)
        {
            this.writer = writer;
        }

        private static string Show<T>(FSharpOption<T> option)
        {
            return option == null ? "None" : option.Value.ToString();
        }

        public void Info(string id, int version, string message) => writer.WriteLine($"log info {id} v{version}: {message}");

        public void Warn(string id, int version, string message) => writer.WriteLine($"log warn {id} v{version}: {message}");

        public void Error(string id, int version, string message) => writer.WriteLine($"log error {id} v{version}: {message}");

        public void TrackClick(string control, string page, FSharpOption<string> id, FSharpOption<int> version, string action, FSharpOption<string> target, FSharpOption<FSharpMap<string, string>> properties) =>
            writer.WriteLine($"telemetry click {control} on {page}: id={Show(id)} version={Show(version)} action={action} target={Show(target)} properties={Show(properties)}");

        public void TrackAddonAction(string id, int version, string action, FSharpOption<string> label, FSharpOption<FSharpMap<string, string>> properties) =>
            writer.WriteLine($"telemetry action {id} v{version}: {action} label={Show(label)} properties={Show(properties)}");

        public void TrackException(Exception exception, string message) => writer.WriteLine($"telemetry exception {message}: {exception.Message}");
    }

    public sealed class FixedLocale : IReaverAdapterV1
    {
        private readonly string language;

        public FixedLocale(string language)
        {
            this.language = language;
        }

        public LocaleV1 GetLocale() => new LocaleV1(language);
    }
}
