/*
 * Serializable per-client-type results for one shop (grades, client count, profits, and the
 * ingredients and articles marked perfect), with two membership checks that scan those lists
 * linearly.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct ClientTypeShopStats
{
   public EClientType ClientType;
   public int RecipeGrade;
   public int PriceGrade;
   public int ClientsCount;
   public int ProfitPerClient;
   public int ProfitTotal;
   public List<EIngredientName> PerfectIngredients;
   public List<EArticleName> PerfectArticles;

   public bool IsIngredientMarkedPerfect(EIngredientName ingredientName)
   {
      // A null list, as in a default-constructed value, means nothing is marked, so the check
      // returns false rather than throwing.
      if (this.PerfectIngredients == null)
      {
         return false;
      }

      foreach (EIngredientName perfectIngredient in PerfectIngredients)
      {
         if (perfectIngredient == ingredientName)
         {
            return true;
         }
      }
      
      return false;
   }

   public bool IsArticleMarkedPerfect(EArticleName articleName)
   {
      if (this.PerfectArticles == null)
      {
         return false;
      }
      
      foreach (EArticleName perfectArticle in PerfectArticles)
      {
         if (perfectArticle == articleName)
         {
            return true;
         }
      }
      
      return false;
   }
}
