/*
 * Serializable per-shop sales and per-client-type stats for a day, with lookups that tolerate null
 * lists and return empty defaults on a miss.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct ShopStats
{
   public string ShopId;
   public int TotalSales;
   public List<ClientTypeShopStats> ClientTypeStats;

   /// <summary>
   /// Returns a copy, since the element is a struct. On a miss it returns zeroed stats tagged with
   /// the client type, whose null perfect lists make both perfect checks false.
   /// </summary>
   public ClientTypeShopStats GetClientTypeStats(EClientType clientType)
   {
      if (ClientTypeStats != null)
      {
         foreach (ClientTypeShopStats stat in ClientTypeStats)
         {
            if (stat.ClientType == clientType)
            {
               return stat;
            }
         }
      }

      return new ClientTypeShopStats()
      {
         ClientType = clientType
      };
   }

   public bool HasClients()
   {
      if (ClientTypeStats != null)
      {
         foreach (ClientTypeShopStats stat in ClientTypeStats)
         {
            if (stat.ClientsCount > 0)
            {
               return true;
            }
         }
      }

      return false;
   }
}

[Serializable]
public struct ShopsStats
{
   public int TotalShopSales;
   public List<ShopStats> ShopStats;
   public ShopHintData ShopHint;

   public ShopStats GetShopStats(string shopId)
   {
      if (this.ShopStats != null)
      {
         foreach (ShopStats stat in ShopStats)
         {
            if (stat.ShopId == shopId)
            {
               return stat;
            }
         }
      }

      // A default ShopStats has a null ClientTypeStats, so GetClientTypeStats and HasClients still
      // work on it.
      return new ShopStats();
   }
}
