/*
 * Fills a panel offering one or two upgrades for an UpgradableBuilding and forwards the player's
 * choices to it. Initialize stores the building, shows the arrow buttons when other upgradable
 * buildings exist, and calls Refresh. Refresh hides the panel once the building is upgraded, and
 * otherwise fills icon, price, price-change badge, details and effects for Upgrades[0] and, when
 * present, Upgrades[1]. Hovering an enabled button previews its upgrade, leaving stops previews,
 * and clicking executes the upgrade by 1-based index, then refreshes and previews again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeWindow : MonoBehaviour
{
	[SerializeField] private GameObject _twoOptionsIntro;
	[SerializeField] private GameObject _oneOptionIntro;
	[SerializeField] private GameObject _leftBuildingButton;
	[SerializeField] private GameObject _rightBuildingButton;

	[Header("Button 1")]
	[SerializeField] private Button _button1;
	[SerializeField] private Image _upgrade1Icon;
	[SerializeField] private TMP_Text _upgrade1TextPrice;
	[SerializeField] private GameObject _upgrade1DiscountObject;
	[SerializeField] private Image _upgrade1DiscountBackground;
	[SerializeField] private TMP_Text _upgrade1DiscountText;
	[SerializeField] private TMP_Text _upgrade1TextDetails;
	[SerializeField] private TMP_Text _upgrade1TextEffects;
	[SerializeField] private GameObject _upgrade1ShopLevelStars;

	[Header("Button 2")]
	[SerializeField] private GameObject[] _button2GameObjects;
	[SerializeField] private Button _button2;
	[SerializeField] private Image _upgrade2Icon;
	[SerializeField] private TMP_Text _upgrade2TextPrice;
	[SerializeField] private GameObject _upgrade2DiscountObject;
	[SerializeField] private Image _upgrade2DiscountBackground;
	[SerializeField] private TMP_Text _upgrade2DiscountText;
	[SerializeField] private TMP_Text _upgrade2TextDetails;
	[SerializeField] private TMP_Text _upgrade2TextEffects;
	[SerializeField] private GameObject _upgrade2ShopLevelStars;

	private UpgradableBuilding _building;


	public void Initialize(UpgradableBuilding building)
	{
		_building = building;

		_leftBuildingButton.SetActive(StreetManager.HasOtherUpgradableBuildings());
		_rightBuildingButton.SetActive(StreetManager.HasOtherUpgradableBuildings());

		Refresh();
	}

	private void Refresh()
	{
		// Once the building is upgraded the panel deactivates itself and none of the fields are
		// filled.
		gameObject.SetActive(!_building.IsUpgraded);
		if (!_building.IsUpgraded)
		{
			// A nonzero change shows a badge: +15 shows "+15%" in the negative color and -20 shows
			// "-20%" in the positive color, because negative numbers already carry their sign.
			// Zero hides the badge.
			int upgradesPercentageChange = DailyEventsManager.GetUpgradesPriceChangePercentage();

			UpgradeData upgradeData = _building.Upgrades[0];
			_upgrade1Icon.sprite = upgradeData.UISprite;
			_upgrade1TextPrice.text = LocalizationManager.GetLocalizedSmartString("MONEY_AMOUNT", "Number", upgradeData.TruePrice.ToString());
			// Price color and button interactability use the same money check, so an unaffordable
			// price shows red and cannot be clicked.
			_upgrade1TextPrice.color = MoneyManager.Money >= upgradeData.TruePrice ? UIParameters.ColorPositive : UIParameters.ColorNegative;
			_upgrade1DiscountObject.SetActive(upgradesPercentageChange != 0);
			string sign = upgradesPercentageChange > 0 ? "+" : "";
			_upgrade1DiscountText.text = $"{sign}{upgradesPercentageChange}%";
			_upgrade1DiscountBackground.color = upgradesPercentageChange > 0 ? UIParameters.ColorNegative : UIParameters.ColorPositive;
			// An empty details key gives empty text instead of a lookup.
			_upgrade1TextDetails.text = string.IsNullOrEmpty(upgradeData.DetailsKey) ? "" : LocalizationManager.GetLocalizedString(upgradeData.DetailsKey);
			_upgrade1TextEffects.text = _building.GetUpgradeDescription(upgradeData);
			_upgrade1ShopLevelStars.SetActive(upgradeData.NewShopLevel > 0);
			_button1.interactable = MoneyManager.Money >= upgradeData.TruePrice;

			// With one upgrade, the second button's objects and the two-option intro are hidden.
			bool hasTwoOptions = _building.Upgrades.Length > 1;
			_twoOptionsIntro.SetActive(hasTwoOptions);
			_oneOptionIntro.SetActive(!hasTwoOptions);

			foreach (GameObject obj in _button2GameObjects)
			{
				obj.SetActive(hasTwoOptions);
			}

			if (hasTwoOptions)
			{
				UpgradeData upgrade2Data = _building.Upgrades[1];
				_upgrade2Icon.sprite = upgrade2Data.UISprite;
				_upgrade2TextPrice.text = LocalizationManager.GetLocalizedSmartString("MONEY_AMOUNT", "Number", upgrade2Data.TruePrice.ToString());
				_upgrade2TextPrice.color = MoneyManager.Money >= upgrade2Data.TruePrice ? UIParameters.ColorPositive : UIParameters.ColorNegative;
				_upgrade2DiscountObject.SetActive(upgradesPercentageChange != 0);
				// Reuses the sign computed for the first upgrade, since both share the same
				// percentage.
				_upgrade2DiscountText.text = $"{sign}{upgradesPercentageChange}%";
				_upgrade2DiscountBackground.color = upgradesPercentageChange > 0 ? UIParameters.ColorNegative : UIParameters.ColorPositive;
				_upgrade2TextDetails.text = string.IsNullOrEmpty(upgrade2Data.DetailsKey) ? "" : LocalizationManager.GetLocalizedString(upgrade2Data.DetailsKey);
				_upgrade2TextEffects.text = _building.GetUpgradeDescription(upgrade2Data);
				_upgrade2ShopLevelStars.SetActive(upgrade2Data.NewShopLevel > 0);
				_button2.interactable = MoneyManager.Money >= upgrade2Data.TruePrice;
			}

			// Rebuilds the layout now so the panel fits the new text in this frame.
			LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
		}
	}

	public void OnButton1Clicked()
	{
		// Index 1 corresponds to Upgrades[0]. Refresh may hide the panel, and the preview is shown
		// again only if the button is still affordable.
		_building.ExecuteUpgrade(1);
		Refresh();
		OnButton1PointerEnter();
	}

	public void OnButton1PointerEnter()
	{
		if (_button1.interactable)
		{
			_building.PreviewUpgrade(1);
		}
	}

	public void OnButton2Clicked()
	{
		_building.ExecuteUpgrade(2);
		Refresh();
		OnButton2PointerEnter();
	}

	public void OnButton2PointerEnter()
	{
		if (_button2.interactable)
		{
			_building.PreviewUpgrade(2);
		}
	}

	public void OnButtonPointerExit()
	{
		_building.StopPreviewUpgrades();
	}

	public void OnLeftBuildingButtonClicked()
	{
		// The left arrow opens upgrades for the building StreetManager returns as next, and the
		// right arrow for the one it returns as previous.
		ManagementManager.ManageUpgrades(StreetManager.GetNextUpgradableBuildings(_building.Building));
	}

	public void OnRightBuildingButtonClicked()
	{
		ManagementManager.ManageUpgrades(StreetManager.GetPreviousUpgradableBuildings(_building.Building));
	}
}
