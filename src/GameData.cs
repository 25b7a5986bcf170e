/*
 * Builds static lookup tables keyed by client type, building type and service name from
 * MissionParameters, and turns ingredient and article enums into localized names. Initialize must
 * run before any Get or Has call. It clears all four tables and refills them, so running it again
 * replaces the earlier mission's data. Client and building lookups throw on a missing key, while
 * service lookups report absence. The name methods read arrays set in the inspector on the
 * singleton instance. Each scans for the first entry with the matching enum and localizes its key,
 * or returns "NO_NAME" when no entry matches.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class GameData : Singleton<GameData>
{
    /// <summary>
    /// These tables are static, so every caller shares them for as long as the app domain is
    /// loaded, independent of any GameData instance.
    /// </summary>
    private static readonly HashSet<EClientType> _existingClientTypes = new();
    private static readonly Dictionary<EClientType, ClientTypeData> _clientTypesData = new();
    private static readonly Dictionary<EBuildingType, BuildingData> _buildingsData = new();
    private static readonly Dictionary<EServiceName, ServiceData> _servicesData = new Dictionary<EServiceName, ServiceData>();

    public static HashSet<EClientType> ExistingClientTypes => _existingClientTypes;

    [Header("Static Data")]
    [SerializeField] private ArticleDisplayName[] _articleDisplayNames = null;
    [SerializeField] private ArticleDisplayName[] _articleThoughtNames = null;
    [SerializeField] private IngredientDisplayName[] _ingredientDisplayNames = null;
    [SerializeField] private IngredientDisplayName[] _ingredientThoughtNames = null;

    public static void Initialize()
    {
        // Clearing first ensures types that were in a previous mission's data but are not in the
        // current one do not linger.
        _existingClientTypes.Clear();
        _clientTypesData.Clear();
        _buildingsData.Clear();
        _servicesData.Clear();

        foreach(var ctd in MissionParameters.ClientTypesData)
        {
            // HashSet.Add ignores a repeat, and the indexer below overwrites, so with two entries
            // for the same name the later one is kept.
            _existingClientTypes.Add(ctd.Name);
            _clientTypesData[ctd.Name] = ctd;
        }

        foreach(var b in MissionParameters.BuildingsData)
        {
            _buildingsData[b.BuildingType] = b;
        }

        foreach(var sd in MissionParameters.ServicesData)
        {
            _servicesData[sd.Name] = sd;
        }
    }

    public static ClientTypeData GetClientTypeData(EClientType clientType)
    {
        // The indexer throws KeyNotFoundException when the type was not in the data loaded by
        // Initialize.
        return _clientTypesData[clientType];
    }

    public static BuildingData GetBuildingData(EBuildingType buildingType)
    {
        return _buildingsData[buildingType];
    }

    public static ServiceData GetServiceData(EServiceName serviceType)
    {
        // Unlike the client and building getters, a missing service yields null instead of an
        // exception; HasService gives the same test without the lookup.
        if (!_servicesData.ContainsKey(serviceType))
            return null;

        return _servicesData[serviceType];
    }

    public static bool HasService(EServiceName serviceType)
    {
        return _servicesData.ContainsKey(serviceType);
    }

    public static string GetIngredientDisplayName(EIngredientName ingredient)
    {
        // Reads through _instance, so a GameData component must exist in the scene; the linear
        // scan returns the first match only.
        foreach (IngredientDisplayName idn in _instance._ingredientDisplayNames)
        {
            if (ingredient == idn.Ingredient)
                return LocalizationManager.GetLocalizedString(idn.DisplayNameKey);
        }
        return "NO_NAME";
    }

    public static string GetIngredientThoughtName(EIngredientName ingredient)
    {
        // Same lookup as above but over the separate thought-name array, so a thought can use a
        // different key than the display name.
        foreach (IngredientDisplayName idn in _instance._ingredientThoughtNames)
        {
            if (ingredient == idn.Ingredient)
                return LocalizationManager.GetLocalizedString(idn.DisplayNameKey);
        }
        return "NO_NAME";
    }

    public static string GetArticleDisplayName(EArticleName article)
    {
        // Note the loop variable is named idn although it holds an ArticleDisplayName.
        foreach (ArticleDisplayName idn in _instance._articleDisplayNames)
        {
            if (article == idn.Article)
                return LocalizationManager.GetLocalizedString(idn.DisplayNameKey);
        }
        return "NO_NAME";
    }

    public static string GetArticleThoughtName(EArticleName article)
    {
        foreach (ArticleDisplayName idn in _instance._articleThoughtNames)
        {
            if (article == idn.Article)
                return LocalizationManager.GetLocalizedString(idn.DisplayNameKey);
        }
        return "NO_NAME";
    }
}
