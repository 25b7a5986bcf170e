/*
 * Pages through all shops two at a time using two fixed ShopReport slots, with up and down buttons
 * and a page counter. Refresh updates the total sales and the no-shops notice and resets to the
 * first page. Each button changes the page within range and then calls RefreshPage.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopsReportPanel : MonoBehaviour
{
    [SerializeField] private TMPro.TMP_Text _totalSalesText;
    [SerializeField] private GameObject _noShops;
    [SerializeField] private ShopReport _shopReport1;
    [SerializeField] private ShopReport _shopReport2;
    [SerializeField] private Button _buttonUp;
    [SerializeField] private Button _buttonDown;
    [SerializeField] private TMPro.TMP_Text _pageCountText;

    private int _currentPage;

    public void Refresh()
    {
        _totalSalesText.text = LocalizationManager.GetLocalizedSmartString("MONEY_AMOUNT", "Number", DailyStatsManager.CompletedStats.Shops.TotalShopSales.ToString());
        _noShops.SetActive(ShopsManager.Shops.Count == 0);
        _currentPage = 0;
        RefreshPage();
    }

    private void RefreshPage()
    {
        // Page p shows the shops at indices 2p and 2p+1. With 3 shops, page 1 shows only index 2
        // and hides the second slot.
        bool isReport1Visible = _currentPage * 2 < ShopsManager.Shops.Count;
        bool isReport2Visible = _currentPage * 2 + 1 < ShopsManager.Shops.Count;

        _shopReport1.gameObject.SetActive(isReport1Visible);
        _shopReport2.gameObject.SetActive(isReport2Visible);

        if (isReport1Visible)
        {
            _shopReport1.Refresh(ShopsManager.Shops[_currentPage * 2]);
        }

        if (isReport2Visible)
        {
            _shopReport2.Refresh(ShopsManager.Shops[_currentPage * 2 + 1]);
        }

        _buttonUp.interactable = _currentPage > 0;
        // The last page index is (Count-1)/2, so 3 or 4 shops give 1 and 5 give 2. With 0 shops C#
        // integer division gives 0, so down is disabled and the counter reads "1/1".
        _buttonDown.interactable = _currentPage < (ShopsManager.Shops.Count - 1) / 2;
        _pageCountText.text = string.Format("{0}/{1}", _currentPage + 1, (ShopsManager.Shops.Count - 1) / 2 + 1);
    }

    public void OnUpButtonClicked()
    {
        _currentPage = Mathf.Max(0, _currentPage - 1);
        RefreshPage();
    }

    public void OnDownButtonClicked()
    {
        // The Max(0, …) keeps the upper bound at 0 or above, so the page cannot go negative.
        _currentPage = Mathf.Min(_currentPage + 1, Mathf.Max(0, (ShopsManager.Shops.Count - 1) / 2));
        RefreshPage();
    }
}
