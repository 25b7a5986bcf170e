using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Shop selling a selection of its data's articles, each at its own price. A client buys the
/// selected articles its type likes.
/// </summary>
public class ShopSelection : Shop
{
    #region Fields

    private readonly List<EArticleName> _selectedArticles = new List<EArticleName>();
    private readonly Dictionary<EArticleName, int> _articlePrices = new Dictionary<EArticleName, int>();

    #endregion
    #region Props

    public new ShopSelectionData Data => (ShopSelectionData)base.Data;
    public List<EArticleName> SelectedArticles => _selectedArticles;
    /// <summary>
    /// One price per article of the data, selected or not.
    /// </summary>
    public Dictionary<EArticleName, int> ArticlePrices => _articlePrices;
    public bool CanSelectMoreArticles => _selectedArticles.Count < GameParameters.MaxSelectedArticles;

    #endregion
    #region Initialization and Save

    /// <summary>
    /// A new shop sells the first articles unlocked at start, up to MaxSelectedArticles, every
    /// article priced at its cost plus the data's starting profit.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        foreach (ArticleData article in Data.Articles)
        {
            _articlePrices[article.Name] = article.Cost + Data.StartingProfit;

            if (article.UnlockedAtStart)
            {
                SelectArticle(article.Name);
            }
        }
    }

    /// <summary>
    /// A saved selection replaces the starting one; saved prices overwrite the starting ones.
    /// </summary>
    public override void LoadSave(BuildingSaveData data)
    {
        ShopSelectionSaveData saveData = data.ShopSelectionSaveData;
        _efficiencyLevel = saveData.EfficiencyLevel;
        _displayName = saveData.DisplayName;
        _uniqueId = saveData.UniqueId;

        if (saveData.SelectedArticles != null)
        {
            _selectedArticles.Clear();
            _selectedArticles.AddRange(saveData.SelectedArticles);
        }

        if (saveData.ArticlePrices != null)
        {
            foreach (ArticlePriceSaveData articlePrice in saveData.ArticlePrices)
            {
                _articlePrices[articlePrice.Article] = articlePrice.Price;
            }
        }
    }

    public override void FillSave(ref BuildingSaveData data)
    {
        data.ShopSelectionSaveData = new ShopSelectionSaveData
        {
            EfficiencyLevel = _efficiencyLevel,
            DisplayName = _displayName,
            UniqueId = _uniqueId,
            SelectedArticles = new List<EArticleName>(_selectedArticles),
            ArticlePrices = _articlePrices.Select(pair => new ArticlePriceSaveData { Article = pair.Key, Price = pair.Value }).ToList()
        };
    }

    #endregion
    #region Selection

    public bool IsArticleSelected(EArticleName article)
    {
        return _selectedArticles.Contains(article);
    }

    /// <summary>
    /// No more than MaxSelectedArticles are sold at once.
    /// </summary>
    public void SelectArticle(EArticleName article)
    {
        if (CanSelectMoreArticles)
        {
            _selectedArticles.Add(article);
        }
    }

    public void UnselectArticle(EArticleName article)
    {
        _selectedArticles.Remove(article);
    }

    public void ChangeArticlePrice(EArticleName article, int delta)
    {
        _articlePrices[article] += delta;
    }

    public int GetArticleProfit(EArticleName article)
    {
        return _articlePrices[article] - Data.GetArticleData(article).Cost;
    }

    /// <summary>
    /// Selected articles in today's perfect selection of this shop type for that client type.
    /// </summary>
    public int ComputeLikedCount(EClientType type)
    {
        return GetPerfectArticles(type).Count;
    }

    /// <summary>
    /// One of the articles a client of that type buys, None if it buys none.
    /// </summary>
    public EArticleName GetRandomBoughtArticle(EClientType type)
    {
        List<EArticleName> boughtArticles = GetPerfectArticles(type);
        return boughtArticles.Count == 0 ? EArticleName.None : boughtArticles[Random.Range(0, boughtArticles.Count)];
    }

    #endregion
    #region Grades

    /// <summary>
    /// The liked selected articles, which are the ones a client of that type buys.
    /// </summary>
    public override List<EArticleName> GetPerfectArticles(EClientType type)
    {
        List<EArticleName> perfectSelection = ShopsManager.GetPerfectSelection(Data.BuildingType, type);
        return _selectedArticles.Where(article => perfectSelection.Contains(article)).ToList();
    }

    /// <summary>
    /// MaxShopGrade shared out over the ArticlesLikedCount liked articles.
    /// </summary>
    protected override int ComputeGrade(EClientType type)
    {
        return Mathf.RoundToInt((float)GameParameters.MaxShopGrade * ComputeLikedCount(type) / GameParameters.ArticlesLikedCount);
    }

    /// <summary>
    /// Average profit of the bought articles, 0 when none is bought.
    /// </summary>
    protected override int GetSaleProfit(EClientType type)
    {
        List<EArticleName> boughtArticles = GetPerfectArticles(type);
        return boughtArticles.Count == 0 ? 0 : Mathf.RoundToInt((float)boughtArticles.Sum(GetArticleProfit) / boughtArticles.Count);
    }

    protected override float GetProfitSatisfaction(ClientTypeData clientTypeData, float profit) => clientTypeData.GetArticleProfitSatisfaction(profit);

    protected override float GetProfitClientsMultiplier(ClientTypeData clientTypeData, float profit) => clientTypeData.GetArticleProfitClientsMultiplier(profit);

    #endregion
}
