/*
 * Wraps Unity Localization lookups against one configurable string table: plain strings, smart
 * strings with named arguments, thought texts and locale display names. It is a singleton that
 * persists across scenes, and every static member reads _instance, so one must exist before any
 * lookup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

public class LocalizationManager : SingletonMultiScene<LocalizationManager>
{
    private const int MAX_ARGUMENTS = 5;

    [SerializeField] private string _mainStringTable = "MainStringTable";
    [SerializeField] private LocaleKey[] _localeKeys = default;

    /// <summary>
    /// Shared five-slot argument buffer reused by every smart-string call; each slot holds a
    /// one-entry name-to-value dictionary.
    /// </summary>
    private static object[] _arguments = new object[MAX_ARGUMENTS];

    public static string MainStringTable { get { return _instance._mainStringTable; } }
    /// <summary>
    /// Both checks compare the selected locale's display name, so they depend on the exact locale
    /// asset names.
    /// </summary>
    public static bool IsSelectedLocaleJP { get { return LocalizationSettings.SelectedLocale.name == "Japanese (ja)"; } }
    public static bool IsSelectedLocaleSCN { get { return LocalizationSettings.SelectedLocale.name == "Chinese (Simplified) (zh-Hans)"; } }

    public static string GetLocalizedString(string localizationKey)
    {
        return LocalizationSettings.StringDatabase.GetLocalizedString(MainStringTable, localizationKey);
    }

    public static string GetLocalizedSmartString(string localizationKey, string argName, string argValue)
    {
        // Only slot 0 is written here before the buffer is passed on.
        _arguments[0] = new Dictionary<string, string> { { argName, argValue } };
        return GetLocalizedSmartString(localizationKey, _arguments);
    }

    public static string GetLocalizedSmartString(string localizationKey, object[] arguments)
    {
        // A new LocalizedString is built per call from the table name and key, and the arguments
        // feed its smart format.
        LocalizedString localizedString = new LocalizedString();
        localizedString.TableReference = MainStringTable;
        localizedString.TableEntryReference = localizationKey;
        return localizedString.GetLocalizedString(arguments);
    }

    public static string GetLocalizedThoughtString(Thought thought)
    {
        // A thought without argument names is looked up as a plain string.
        if (thought.LocalizationArgNames == null || thought.LocalizationArgNames.Count == 0)
        {
            return GetLocalizedString(thought.LocalizationKey);
        }

        // Names and values are paired by index; more than five names runs past the five-slot
        // buffer and throws.
        for (int i = 0; i < thought.LocalizationArgNames.Count; i++)
        {
            _arguments[i] = new Dictionary<string, string> { { thought.LocalizationArgNames[i], thought.LocalizationArgValues[i] } };
        }

        LocalizedString localizedString = new LocalizedString();
        localizedString.TableReference = MainStringTable;
        localizedString.TableEntryReference = thought.LocalizationKey;
        return localizedString.GetLocalizedString(_arguments);
    }

    public static string GetLocalizedLocale(string localeName)
    {
        string localizationKey = "";

        // Linear scan in which the last matching locale name wins.
        foreach (LocaleKey localeKey in _instance._localeKeys)
        {
            if (localeKey.LocaleName == localeName)
            {
                localizationKey = localeKey.LocalizationKey;
            }
        }
        return GetLocalizedString(localizationKey);
    }
}
