/*
 * Serializable records of one day's results: satisfaction parts, money, headcount per client type,
 * activities and shop stats, plus a daily hint and the thoughts saved that day. Derived totals are
 * computed properties rather than stored fields. SaveThought creates the thought list on first
 * use, and the read helpers treat a null list as empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public struct SatisfactionStats
{
    public int Total;
    public int Beauty;
    public int StreetShopGrades;
    public int StreetShopPrices;
    public int StreetShopDiversity;
    /// <summary>
    /// Sum of the three street shop parts, e.g. 5 + 3 + 2 = 10; Total is stored separately and
    /// isn't derived from these parts.
    /// </summary>
    public int Street => StreetShopGrades + StreetShopPrices + StreetShopDiversity;
    
    public int BonusCats;
}

[Serializable]
public struct MoneyStats
{
    public int Shops;
    public int Other;
    public int Total => Shops + Other;
}

[Serializable]
public struct PeopleStats
{
    public int TotalPeople;
    public List<ClientTypeStats> ClientTypes;

    /// <summary>
    /// Returns the first matching entry's Value, or 0 when the list is null or has no entry for
    /// that client type.
    /// </summary>
    public int GetPeopleCount(EClientType clientTypeName)
    {
        if (ClientTypes != null)
        {
            foreach (ClientTypeStats villagerType in ClientTypes)
            {
                if (clientTypeName == villagerType.ClientType)
                {
                    return villagerType.Value;
                }
            }
        }
        
        return 0;
    }
}

[Serializable]
public struct DailyStats
{
    public SatisfactionStats Satisfaction;
    public PeopleStats People;
    public MoneyStats Money;
    public ActivitiesStats Activities;
    public ShopsStats Shops;

    public string DailyHint;
    public List<Thought> SavedThoughts;

    public bool IsThoughtSaved(Thought thought)
    {
        if (this.SavedThoughts == null)
        {
            return false;
        }

        foreach (Thought savedThought in this.SavedThoughts)
        {
            if (savedThought.ShopId == thought.ShopId && 
                savedThought.LocalizationKey == thought.LocalizationKey && 
                savedThought.ClientType == thought.ClientType)
            {
                // Every saved arg must appear somewhere in the new thought's args, order ignored:
                // saved ["3"] matches ["3", "5"], but saved ["3", "5"] doesn't match ["3"].
                if (savedThought.LocalizationArgValues.All(s => thought.LocalizationArgValues.Contains(s)))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Appends without checking for duplicates, so pair it with IsThoughtSaved; since this is a
    /// struct method, calling it on a copy whose list is still null leaves the new list on the copy
    /// only.
    /// </summary>
    public void SaveThought(Thought thought)
    {
        if (this.SavedThoughts == null)
        {
            this.SavedThoughts = new List<Thought>();
        }
        this.SavedThoughts.Add(thought);
    }

    public List<Thought> GetSavedThoughts(string shopId)
    {
        if (this.SavedThoughts == null)
        {
            return new List<Thought>();
        }

        List<Thought> shopThoughts = new List<Thought>();

        foreach (Thought thought in this.SavedThoughts)
        {
            if (thought.ShopId == shopId)
            {
                shopThoughts.Add(thought);
            }
        }

        return shopThoughts;
    }
}
