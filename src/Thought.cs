/*
 * Holds one villager thought: a localization key with lists of argument names and values, a
 * preview theme, the villager's name, the client type and a shop id.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]

/* Struct to help typing in inspectors
 */
public struct Thought 
{
    public string VillagerName;
    public string Text;
    public string LocalizationKey;
    public List<string> LocalizationArgNames;
    public List<string> LocalizationArgValues;
    public EThoughtPreviewTheme Theme;
    public EClientType ClientType;
    public string ShopId;

    public Thought(string localizationKey, List<string> localizationArgNames, List<string> localizationArgValues,
        EThoughtPreviewTheme theme, string villagerName, EClientType clientType, string shopId)
    {
        // Assigning default first zeroes every field, so Text, which the constructor does not
        // take, stays null.
        this = default(Thought);
        VillagerName = villagerName;
        LocalizationKey = localizationKey;
        // The lists are stored by reference, so later changes made by the caller show up in this
        // thought.
        LocalizationArgNames = localizationArgNames;
        LocalizationArgValues = localizationArgValues;
        Theme = theme;
        ClientType = clientType;
        ShopId = shopId;
    }
}
