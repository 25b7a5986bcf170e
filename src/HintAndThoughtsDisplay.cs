/*
 * Pages through a list of villager thoughts one at a time, showing the speaker's name, client type
 * icon with tooltip, and the thought's text. Left and right buttons move a selected index that is
 * clamped to the list. A warning sign flags thoughts whose client type is affected by the current
 * taste-change daily event.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HintAndThoughtsDisplay : MonoBehaviour
{
    #region Fields

    [Header("Thoughts")]
    [SerializeField] private GameObject _thoughtContent = null;
    [SerializeField] private Image _clientTypeIcon = null;
    [SerializeField] private TooltipOnHover _clientTypeTooltip = null;
    [SerializeField] private TMP_Text _nameText = null;
    [SerializeField] private TMP_Text _thoughtText = null;
    [SerializeField] private GameObject _warningSign = null;

    [Header("Buttons")]
    [SerializeField] private Button _buttonLeft = null;
    [SerializeField] private Button _buttonRight = null;

    private List<Thought> _thoughts;
    private int _selectedIndex;

    #endregion
    #region Methods

    public void Initialize(List<Thought> thoughts)
    {
        // An empty list hides the whole display, and nothing else is set up in that case.
        if (thoughts.Count == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);
        _thoughts = thoughts ?? new List<Thought>();
        _selectedIndex = 0;
        Refresh();
    }

    public void Refresh()
    {
        if (_selectedIndex < _thoughts.Count)
        {
            _thoughtContent.SetActive(true);

            Thought thought = _thoughts[_selectedIndex];
            ClientTypeData clientData = GameData.GetClientTypeData(thought.ClientType);

            _clientTypeIcon.sprite = clientData.Icon;
            _clientTypeTooltip.Refresh(clientData.IconTooltipKey);
            _nameText.text = thought.VillagerName;
            
            // A thought without a localization key shows its raw text; otherwise the text comes
            // from LocalizationManager.
            if (string.IsNullOrEmpty(thought.LocalizationKey))
            {
                _thoughtText.text = thought.Text;
            }
            else
            {
                _thoughtText.text = LocalizationManager.GetLocalizedThoughtString(thought);
            }

            // The sign shows when the current event changes taste in all shops for this thought's
            // client type. It also shows when the event changes taste for that client type in
            // shops whose building type matches the thought's shop.
            _warningSign.SetActive(
                DailyEventsManager.CurrentEvent != null
                && (
                (DailyEventsManager.CurrentEvent.Type == EDailyEventType.TasteChangeInAllShopsForClientType && DailyEventsManager.CurrentEvent.ClientTypeParameter == thought.ClientType)
                || (DailyEventsManager.CurrentEvent.Type == EDailyEventType.TasteChangeInShopTypeForClientType
                   && DailyEventsManager.CurrentEvent.ClientTypeParameter == thought.ClientType
                   && DailyEventsManager.CurrentEvent.BuildingTypeParameter == ShopsManager.GetShopById(thought.ShopId).Data.BuildingType)));
        }

        // With three thoughts, index 0 shows only the right button and index 2 only the left one.
        _buttonLeft.gameObject.SetActive(_selectedIndex > 0);
        _buttonRight.gameObject.SetActive(_selectedIndex < _thoughts.Count - 1);
    }

    #endregion
    #region Listeners

    public void OnButtonRightClicked()
    {
        // The index is clamped, so repeated clicks past the end stay on the last thought.
        _selectedIndex = Mathf.Min(_selectedIndex + 1, _thoughts.Count - 1);
        Refresh();
    }

    public void OnButtonLeftClicked()
    {
        _selectedIndex = Mathf.Max(_selectedIndex - 1, 0);
        Refresh();
    }

    #endregion
}
