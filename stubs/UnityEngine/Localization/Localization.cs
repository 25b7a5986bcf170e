// Stand-in for the Localization package: Locale, LocalizedString, LocalizationSettings with its string database.
// String tables are JSON files `<Table>.<code>.json` (a flat key → text object) in EngineHost.LocalizationFolder;
// the locales are the codes found there, English first. Smart strings: `{name}` from the dictionaries passed, `{0}` by position.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine.Localization.Settings;

namespace UnityEngine.Localization
{
    public struct LocaleIdentifier
    {
        public LocaleIdentifier(string code) { Code = code; }
        public string Code { get; }
    }

    public class Locale
    {
        public Locale(string code)
        {
            Identifier = new LocaleIdentifier(code);
            string english;
            try { english = CultureInfo.GetCultureInfo(code).EnglishName; } catch (CultureNotFoundException) { english = code; }
            LocaleName = $"{english} ({code})";
        }
        public LocaleIdentifier Identifier { get; }
        /// <summary>"English (en)", "Japanese (ja)"… as the package names its locale assets.</summary>
        public string LocaleName { get; }
        public string name => LocaleName;
    }

    public class LocalizedString
    {
        public LocalizedString() { }
        public LocalizedString(string tableReference, string entryReference) { TableReference = tableReference; TableEntryReference = entryReference; }
        public string TableReference { get; set; }
        public string TableEntryReference { get; set; }

        /// <summary>The entry in the selected locale, its smart arguments filled from these.</summary>
        public string GetLocalizedString(params object[] arguments) => LocalizationSettings.StringDatabase.GetLocalizedString(TableReference, TableEntryReference, arguments);
    }
}

namespace UnityEngine.Localization.Settings
{
    public class LocalesProvider
    {
        public List<Locale> Locales { get; } = new List<Locale>();
    }

    public class LocalizedStringDatabase
    {
        readonly Dictionary<string, Dictionary<string, string>> _tables = new Dictionary<string, Dictionary<string, string>>();
        static readonly Regex Placeholder = new Regex(@"\{([^{}]+)\}");

        Dictionary<string, string> Table(string table, Locale locale)
        {
            string path = Path.Combine(LocalizationSettings.Folder, $"{table}.{locale?.Identifier.Code}.json");
            if (!_tables.TryGetValue(path, out var entries))
                _tables[path] = entries = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
            return entries;
        }

        /// <summary>The entry of the selected locale, smart arguments filled; a missing entry gives the key (with a warning).</summary>
        public string GetLocalizedString(string tableReference, string tableEntryReference, params object[] arguments)
        {
            if (!Table(tableReference, LocalizationSettings.SelectedLocale).TryGetValue(tableEntryReference ?? "", out var text))
            {
                Debug.LogWarning($"No translation found for '{tableEntryReference}' in {tableReference}");
                return tableEntryReference;
            }
            if (arguments == null || arguments.Length == 0) return text;
            return Placeholder.Replace(text, m =>
            {
                string key = m.Groups[1].Value;
                if (int.TryParse(key, out int index)) return index < arguments.Length && arguments[index] != null ? arguments[index].ToString() : m.Value;
                foreach (var arg in arguments)
                    if (arg is IDictionary d && d.Contains(key)) return d[key]?.ToString() ?? "";
                return m.Value;
            });
        }

        internal void Clear() => _tables.Clear();
    }

    public static class LocalizationSettings
    {
        static LocalesProvider _locales;
        static string _localesFolder;
        static Locale _selected;

        internal static string Folder => EngineHost.LocalizationFolder ?? Path.Combine(System.AppContext.BaseDirectory, "Localization");
        public static LocalizedStringDatabase StringDatabase { get; } = new LocalizedStringDatabase();

        /// <summary>The codes of the table files in the folder, English first.</summary>
        public static LocalesProvider AvailableLocales
        {
            get
            {
                if (_locales != null && _localesFolder == Folder) return _locales;
                _localesFolder = Folder;
                _locales = new LocalesProvider();
                _selected = null;
                var codes = Directory.Exists(Folder)
                    ? Directory.GetFiles(Folder, "*.json").Select(f => Path.GetExtension(Path.GetFileNameWithoutExtension(f)).TrimStart('.')).Where(c => c != "").Distinct()
                    : Enumerable.Empty<string>();
                foreach (var code in codes.OrderBy(c => c == "en" ? 0 : 1).ThenBy(c => c, System.StringComparer.Ordinal)) _locales.Locales.Add(new Locale(code));
                return _locales;
            }
        }

        /// <summary>The chosen locale, kept in PlayerPrefs as the package's startup selector does; English (the first) until one is chosen.</summary>
        public static Locale SelectedLocale
        {
            get
            {
                var locales = AvailableLocales.Locales;
                return _selected ??= locales.FirstOrDefault(l => l.Identifier.Code == PlayerPrefs.GetString(SelectedLocaleKey)) ?? (locales.Count > 0 ? locales[0] : new Locale("en"));
            }
            set { _selected = value; PlayerPrefs.SetString(SelectedLocaleKey, value.Identifier.Code); }
        }
        const string SelectedLocaleKey = "selected-locale";

        /// <summary>Nothing loads asynchronously here: already done.</summary>
        public static IEnumerator InitializationOperation => Done();
        static IEnumerator Done() { yield break; }

        /// <summary>Forgets the tables and the chosen locale (EngineHost.Reset).</summary>
        internal static void HostReset() { _locales = null; _selected = null; StringDatabase.Clear(); }
    }
}
