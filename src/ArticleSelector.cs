/*
 * Drives one article row in the selection window. The plus and minus buttons add or remove the
 * article from the shop's selection, then ask the owning window to redraw every row and slot.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ArticleSelector : MonoBehaviour
{
    #region Fields

    [SerializeField] private TMP_Text _nameText = null;

    [SerializeField] private Button _buttonMinus = null;
    [SerializeField] private Button _buttonPlus = null;

    private ArticleData _data = default;
    private ShopSelection _shop = default;
    private ShopSelectionManagementWindow _window = default;

    #endregion
    #region Methods

    /// <summary>
    /// Listeners are removed before being added, so calling Initialize again on a reused row does
    /// not stack duplicate click handlers.
    /// </summary>
    public void Initialize(ArticleData data, ShopSelection shop, ShopSelectionManagementWindow window)
    {
        _data = data;
        _shop = shop;
        _window = window;

        _nameText.text = GameData.GetArticleDisplayName(data.Name);

        _buttonPlus.onClick.RemoveAllListeners();
        _buttonPlus.onClick.AddListener(OnPlusButtonClicked);
        _buttonMinus.onClick.RemoveAllListeners();
        _buttonMinus.onClick.AddListener(OnMinusButtonClicked);

        Refresh();
    }

    public void Refresh()
    {
        // Only one of the two buttons is visible at a time, and plus is also greyed out once the
        // shop can select no more articles. That is why the window refreshes every row after any
        // click.
        bool isSelected = _shop.IsArticleSelected(_data.Name);
        _buttonPlus.gameObject.SetActive(!isSelected);
        _buttonMinus.gameObject.SetActive(isSelected);

        _buttonPlus.interactable = _shop.CanSelectMoreArticles;
    }

    #endregion
    #region Listeners

    public void OnPlusButtonClicked()
    {
        _shop.SelectArticle(_data.Name);
        SoundsManager.PlaySound(ESoundName.ClicHigh, soundVariationMultiplier: 1f, volumeMultiplier: 1f);

        _window.Refresh();
    }

    public void OnMinusButtonClicked()
    {
        _shop.UnselectArticle(_data.Name);
        SoundsManager.PlaySound(ESoundName.ClicLow, soundVariationMultiplier: 1f, volumeMultiplier: 1f);

        _window.Refresh();
    }

    #endregion
}
