/*
 * Serializable street-wide save record: beauty, headcount per client type and the buildings' save
 * records.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct StreetManagerSaveData
{
    public int Beauty;

    public List<PeopleSaveData> People;
    public List<BuildingSaveData> Buildings;

    public int GetPeopleCount(EClientType clientTypeName)
    {
        // People must be non-null; a missing client type gives 0.
        foreach (PeopleSaveData villagerData in People)
        {
            if (clientTypeName == villagerData.ClientType)
            {
                return villagerData.People;
            }
        }

        return 0;
    }
}
