/*
 * Serializable save record for one building: its type, beauty, headcount per client type and its
 * customization, upgrade and shop sub-records, plus a headcount lookup.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct BuildingSaveData
{
    public EBuildingType BuildingType;
    public int Beauty;

    public List<PeopleSaveData> People;

    public CustomizableBuildingSaveData CustomizableBuildingSaveData;

    public UpgradableBuildingSaveData UpgradableBuildingSaveData;
    public ShopRecipeSaveData ShopRecipeSaveData;
    public ShopSelectionSaveData ShopSelectionSaveData;

    public int GetPeopleCount(EClientType clientTypeName)
    {
        foreach (PeopleSaveData villagerData in People)
        {
            if (clientTypeName == villagerData.ClientType)
            {
                return villagerData.People;
            }
        }

        // No entry for that client type counts as 0 people; People must be non-null because it is
        // iterated unchecked.
        return 0;
    }
}
