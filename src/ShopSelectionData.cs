/*
 * Describes a shop that sells ready articles, holding its article list and a starting profit of 2
 * by default. GetArticleData returns the first article with the requested name.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Buildings/Shop Selection Data")]
public class ShopSelectionData : ShopData
{
    [Header("Articles")]
    [SerializeField] private ArticleData[] _articles = null;
    [SerializeField] private int _startingProfit = 2;

    public ArticleData[] Articles => _articles;
    public int StartingProfit => _startingProfit;

    public ArticleData GetArticleData(EArticleName articleName)
    {
        foreach (ArticleData articleData in _articles)
        {
            if (articleName == articleData.Name)
                return articleData;
        }

        // Returns the type's default when no article matches, which is null if ArticleData is a
        // class.
        return default;
    }
}
