/*
 * Fills a building card from a BuildingData: the localized name and description, the people and
 * beauty stats, an optional client-type line, a shop level icon for ShopData, the people and
 * satisfaction requirements, the cost and any daily price change. Each requirement and the price
 * is colored by comparing it with the current values in StreetManager, SatisfactionManager and
 * MoneyManager, so the card shows the state at the moment Initialize runs. Initialize ends by
 * clearing the selected flag, which SetSelected drives after that. The close button hands control
 * back to BuildingSelectionManager.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class BuildingCard : MonoBehaviour
{	
	/// <summary>
	/// Animator bool parameter driven by SetSelected. It must match the parameter name in the
	/// card's animator controller.
	/// </summary>
	protected const string ANIMATOR_SELECTED = "Selected";

	[SerializeField] private Animator _animator;
	
	// UI
	[Header("UI")]
	[SerializeField] private TMP_Text _nameText;
	[SerializeField] private TMP_Text _descriptionText;
	
	// Stats
	[Header("Stats")]
	[SerializeField] private GameObject _peopleObject;
	[SerializeField] private TMP_Text _peopleText;
	[SerializeField] private GameObject _clientTypeObject;
	[SerializeField] private TMP_Text _mostlyText;
	[SerializeField] private Image _clientTypeIcon;
	[SerializeField] private TooltipOnHover _clientTypeTooltip;
	[SerializeField] private GameObject _beautyObject;
	[SerializeField] private TMP_Text _beautyText;

	// Shop
	[Header("Shop")]
	[SerializeField] private GameObject _shopPart;
	[SerializeField] private Image _shopLevelIcon;
	
	// Requirements
	[Header("Requirements")] 
	[SerializeField] private GameObject _requirementsPart;
	[SerializeField] private GameObject _requirementPeoplePart;
	[SerializeField] private GameObject _requirementSatisfactionPart;
	[SerializeField] private GameObject _requirementBarPart;
	[SerializeField] private TMP_Text _requirementPeopleText;
	[SerializeField] private Image _requirementSatisfactionIcon;
	[SerializeField] private Image _requirementsatisfactionContourBackground;
	[SerializeField] private Image _requirementsatisfactionContourFiller;
	[SerializeField] private TMP_Text _requirementSatisfactionText;

	// Cost
	[Header("Cost")]
	[SerializeField] private TMP_Text _costText;
	[SerializeField] private GameObject _discountObject;
	[SerializeField] private Image _discountBackground;
	[SerializeField] private TMP_Text _discountText;

	/// <summary>
	/// Virtual, so derived cards can extend it. Every branch sets the active state of each optional
	/// section's root, so a card filled again with other data shows no section left over from
	/// before.
	/// </summary>
	public virtual void Initialize(BuildingData buildingData)
	{
		_nameText.text = LocalizationManager.GetLocalizedString(buildingData.DefaultDisplayNameKey);
		_descriptionText.text = LocalizationManager.GetLocalizedString(buildingData.DescriptionKey);

		_peopleObject.SetActive(buildingData.People > 0);
		// The text is filled even when People is 0; the object above hides it in that case.
		_peopleText.text = LocalizationManager.GetLocalizedSmartString("STAT_PLUS_PEOPLE", "Number", buildingData.People.ToString());
		
		// The client-type line needs people, a preferred type and a mission with several client
		// types; otherwise it is hidden.
		if (buildingData.People > 0)
		{
			if (buildingData.PreferredClientType != null && MissionParameters.IsMultipleClientTypes)
			{
				_clientTypeObject.SetActive(true);

				
				// Yokai gets the ONLY wording, and every other preferred type gets MOSTLY.
				_mostlyText.text = LocalizationManager.GetLocalizedString(buildingData.PreferredClientType == EClientType.Yokai ? "ONLY" : "MOSTLY");
				
				// Value is read only after the null check above.
				ClientTypeData clientTypeData = GameData.GetClientTypeData(buildingData.PreferredClientType.Value);

				_clientTypeIcon.sprite = clientTypeData.Icon;
				_clientTypeTooltip.Refresh(clientTypeData.IconTooltipKey);
			}
			else
			{
				_clientTypeObject.SetActive(false);
			}
		}
		else
		{
			_clientTypeObject.SetActive(false);
		}

		_beautyObject.SetActive(buildingData.Beauty > 0);
		_beautyText.text = LocalizationManager.GetLocalizedSmartString("STAT_PLUS_BEAUTY", "Number", buildingData.Beauty.ToString());

		if (buildingData is ShopData shopData)
		{			
			_shopPart.SetActive(true);
			_shopLevelIcon.sprite = UIParameters.GetShopLevelSprite(shopData.EfficiencyLevel);
		}
		else
		{
			_shopPart.SetActive(false);
		}

		// The block appears when either requirement is above zero. The sub-parts below then pick
		// which rows show, and the bar shows only when both do.
		if (buildingData.RequirementPeople > 0 || buildingData.RequirementSatisfaction > 0)
		{
			_requirementsPart.SetActive(true);
			
			_requirementPeopleText.text = $"{buildingData.RequirementPeople}";
			// Positive when the street already has at least the required people. For example, 40
			// people against a requirement of 30 is positive, while 20 is negative.
			_requirementPeopleText.color = StreetManager.TotalPeople >= buildingData.RequirementPeople 
				? UIParameters.ColorPositive 
				: UIParameters.ColorNegative;

			_requirementSatisfactionIcon.sprite = SatisfactionManager.GetSatisfactionLevel(buildingData.RequirementSatisfaction).Icon;
			
			// The requirement is a percentage: 60 gives a filler of 0.6 and a background of 0.62,
			// so the background reaches 0.02 beyond the filler.
			_requirementsatisfactionContourBackground.fillAmount = buildingData.RequirementSatisfaction / 100f + 0.02f;
			_requirementsatisfactionContourFiller.fillAmount = buildingData.RequirementSatisfaction / 100f;

			_requirementSatisfactionText.text = LocalizationManager.GetLocalizedSmartString("PERCENT_AMOUNT", "Number", buildingData.RequirementSatisfaction.ToString());
			// The requirement and the current satisfaction are compared directly, so both are read
			// on the same scale.
			_requirementSatisfactionText.color = SatisfactionManager.ClampedSatisfaction >= buildingData.RequirementSatisfaction 
				? UIParameters.ColorPositive 
				: UIParameters.ColorNegative;

			_requirementPeoplePart.SetActive(buildingData.RequirementPeople > 0);
			_requirementSatisfactionPart.SetActive(buildingData.RequirementSatisfaction > 0);
			_requirementBarPart.SetActive(buildingData.RequirementPeople > 0 && buildingData.RequirementSatisfaction > 0);
		}
		else
		{
			_requirementsPart.SetActive(false);
		}
		
		// A cost of 0 shows the FREE_CAPS text instead of an amount.
		_costText.text = buildingData.Cost == 0 ? LocalizationManager.GetLocalizedString("FREE_CAPS") : LocalizationManager.GetLocalizedSmartString("MONEY_AMOUNT", "Number", buildingData.Cost.ToString());
		
		// The comparison is inclusive, so a price equal to the player's money still shows as
		// affordable.
		_costText.color = MoneyManager.Money >= buildingData.Cost ? UIParameters.ColorPositive : UIParameters.ColorNegative;

		// Percentage change from the day's event for this building type; 0 hides the badge.
		int discountValue = DailyEventsManager.GetBuildingPriceChangePercentage(buildingData.BuildingType);
		_discountObject.SetActive(discountValue != 0);

		// Only positive values need a sign added: -20 already prints as "-20%", while 15 becomes
		// "+15%".
		string discountSign = discountValue > 0 ? "+" : "";
		
		_discountText.text = $"{discountSign}{discountValue}%";
		
		// A price increase uses the negative color and a reduction uses the positive one.
		_discountBackground.color = discountValue > 0 ? UIParameters.ColorNegative : UIParameters.ColorPositive;
		
		// Every initialized card starts unselected, so SetSelected(true) has to come after
		// Initialize to take effect.
		SetSelected(false);
	}

	public void SetSelected(bool status)
	{
		_animator.SetBool(ANIMATOR_SELECTED, status);
	}

	/// <summary>
	/// Closing goes through BuildingSelectionManager's back action rather than hiding the card
	/// here.
	/// </summary>
	public void OnCloseButtonClicked()
	{
		BuildingSelectionManager.OnBackButtonClicked();
	}
}
