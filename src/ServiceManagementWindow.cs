/*
 * Lets the player pick a service through a row of toggles and hire it. ChangeService records the
 * chosen service, syncs every toggle without firing its callback, and redraws the name,
 * description, image, bought state and cost. Hiring subtracts the cost from money, marks the
 * service active and redraws.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ServiceManagementWindow : MonoBehaviour
{
    #region Fields

    [Header("Toggles")]
    [SerializeField] private ServiceToggle[] _toggles = null;

    [Header("Content")]
    [SerializeField] private TMP_Text _nameText = null;
    [SerializeField] private TMP_Text _descriptionText = null;
    [SerializeField] private Image _image = null;
    [SerializeField] private GameObject _notBought = null;
    [SerializeField] private GameObject _bought = null;
    [SerializeField] private TMP_Text _costText = null;
    [SerializeField] private Button _buyButton = null;

    private EServiceName _currentService = default;

    #endregion
    #region Methods

    public void Initialize()
    {
        // Recycling is the service shown first each time the window opens, and ChangeService also
        // plays the menu-open sound.
        ChangeService(EServiceName.Recycling);

        foreach (ServiceToggle serviceToggle in _toggles)
        {
            serviceToggle.RefreshInteractable();
        }

        Refresh();
    }

    private void Refresh()
    {
        ServiceData data = GameData.GetServiceData(_currentService);
        _nameText.text = LocalizationManager.GetLocalizedString(data.UINameKey);
        _descriptionText.text = LocalizationManager.GetLocalizedString(data.UIDescriptionKey);
        _image.sprite = data.UISprite;

        // Exactly one of the two panels is visible, chosen by whether the service is active.
        _notBought.SetActive(!ServicesManager.IsServiceActive(_currentService));
        _bought.SetActive(ServicesManager.IsServiceActive(_currentService));

        _costText.text = LocalizationManager.GetLocalizedSmartString(
            "MONEY_AMOUNT",
            "Number", data.Cost.ToString());
        // The cost colour and the buy button both follow whether current money covers the cost.
        // For example, money 50 against cost 60 shows the negative colour and disables the button.
        _costText.color = MoneyManager.Money >= data.Cost ? UIParameters.ColorPositive : UIParameters.ColorNegative;
        _buyButton.interactable = MoneyManager.Money >= data.Cost;
    }

    public void ChangeService(EServiceName service)
    {
        _currentService = service;

        foreach (ServiceToggle toggle in _toggles)
        {
            // Setting the toggle without notify keeps ServiceToggle.OnToggleClicked from calling
            // back into this method.
            toggle.SetToggleOnWithoutNotify(toggle.Service == service);
        }

        Refresh();

        SoundsManager.PlaySound(ESoundName.MenuOpen, soundVariationMultiplier: 1f, volumeMultiplier: 1f);
    }

    #endregion
    #region Listeners

    public void OnHireButtonClicked()
    {
        // Money is changed with events and saving both turned off.
        MoneyManager.ChangeMoney(-GameData.GetServiceData(_currentService).Cost, sendEvents: false, save: false);
        ServicesManager.SetServiceStatus(_currentService, true);

        SoundsManager.PlaySound(ESoundName.ServiceHire, soundVariationMultiplier: 1f, volumeMultiplier: 1f);

        Refresh();
    }

    #endregion
}
