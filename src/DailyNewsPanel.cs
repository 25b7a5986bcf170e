/*
 * Shows the current daily event with the day number. Open and Close show or hide the panel and
 * hide or restore the management buttons. Both are guarded by _isOpened, so repeated calls do
 * nothing.
 */
using UnityEngine;
using TMPro;

public class DailyNewsPanel : MonoBehaviour
{
  [SerializeField] private TMP_Text _dayText;
  [SerializeField] private TMP_Text _titleText;
  [SerializeField] private TMP_Text _descriptionText;

  public bool IsOpened => _isOpened;

  private bool _isOpened;

  public void Refresh()
  {
    DailyEventData currentEvent = DailyEventsManager.CurrentEvent;

    // Without a current event, the previous texts stay as they were.
    if (currentEvent != null)
    {
      _dayText.text = $"{GameManager.Day}";
      _titleText.text = LocalizationManager.GetLocalizedString(currentEvent.TitleKey);
      _descriptionText.text = LocalizationManager.GetLocalizedString(currentEvent.DescriptionKey);
    }
   
  }

  public void Open()
  {
    if (!_isOpened)
    {
      Refresh();
      // Buttons are hidden while the panel is open and restored by Close through RefreshButtons.
      ManagementManager.HideButtons();
      gameObject.SetActive(true);
      _isOpened = true;
    }
  }
  
  public void Close()
  {
    if (_isOpened)
    {
      ManagementManager.RefreshButtons();
      gameObject.SetActive(false);
      _isOpened = false;
    }
  }

  public void OnDailyNewsConfirmButtonClicked()
  {
    Close();
  }
}
