using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows queued popups one after the other in the game scene: the mission's unlock popups on its
/// first day, then the day's news. Its button shows the next one, and the last closes the panel.
/// </summary>
public class PopupManager : Singleton<PopupManager>
{
    #region Editor
    [SerializeField] private GameObject _popupPanel;
    [SerializeField] private TMP_Text _titleText;
    [SerializeField] private TMP_Text _descriptionText;
    [SerializeField] private TMP_Text _buttonText;
    [SerializeField] private Image _image;
    #endregion

    /// <summary>
    /// PopupUnlockData and DailyEventData assets, in the order they were queued.
    /// </summary>
    private static readonly Queue<ScriptableObject> _popups = new Queue<ScriptableObject>();


    #region Managers
    public static void Initialize()
    {
        _popups.Clear();
        _instance._popupPanel.SetActive(false);
    }
    #endregion


    #region Popups
    public static void QueuePopup(PopupUnlockData data)
    {
        _popups.Enqueue(data);
    }

    /// <summary>
    /// A day without news passes null: nothing is queued.
    /// </summary>
    public static void QueueDailyEventPopup(DailyEventData data)
    {
        if (data != null)
        {
            _popups.Enqueue(data);
        }
    }

    /// <summary>
    /// Shows the oldest queued popup, or closes the panel once the queue is empty.
    /// </summary>
    public static void ShowNextPopup()
    {
        _instance._popupPanel.SetActive(_popups.Count > 0);

        if (_popups.Count == 0)
        {
            return;
        }

        ScriptableObject popup = _popups.Dequeue();

        if (popup is PopupUnlockData unlockData)
        {
            _instance.Show(unlockData.TitleKey, unlockData.DescriptionKey, unlockData.ButtonTextKey, unlockData.Image);
            SoundsManager.PlaySound(ESoundName.Unlock, 1f, 1f);
        }
        else
        {
            // Anything else queued is the day's news, which has no image.
            DailyEventData eventData = (DailyEventData)popup;
            _instance.Show(eventData.TitleKey, eventData.DescriptionKey, eventData.ButtonTextKey, null);
            SoundsManager.PlaySound(ESoundName.MenuOpen, 1f, 1f);
        }
    }

    private void Show(string titleKey, string descriptionKey, string buttonTextKey, Sprite image)
    {
        _titleText.text = LocalizationManager.GetLocalizedString(titleKey);
        _descriptionText.text = LocalizationManager.GetLocalizedString(descriptionKey);
        _buttonText.text = LocalizationManager.GetLocalizedString(buttonTextKey);
        _image.sprite = image;
        _image.gameObject.SetActive(image != null);
    }
    #endregion


    #region Buttons
    public void OnPopupButtonClicked()
    {
        ShowNextPopup();
    }
    #endregion
}
