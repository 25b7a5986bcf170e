/*
 * Lets the player rename a shop in place. The input field stays locked until the edit button
 * unlocks and focuses it. Finishing the edit stores the name and locks the field again at the end
 * of the frame.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopNameDisplay : MonoBehaviour
{
    #region Fields

    [SerializeField] private TMP_InputField _inputField = null;

    private Shop _shop = default;

    #endregion
    #region Methods

    public void Initialize(Shop shop)
    {
        _shop = shop;

        _inputField.text = _shop.DisplayName;
        _inputField.interactable = false;
    }

    #endregion
    #region Listsners

    public void OnEndEdit(string newName)
    {
        _shop.SetDisplayName(newName);

        // Unity cannot start a coroutine on an inactive object, so the field is relocked only
        // while the display is active.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(WaitAndSetNotInteractible());
        }
    }

    private IEnumerator WaitAndSetNotInteractible()
    {
        yield return new WaitForEndOfFrame();
        _inputField.interactable = false;
    }

    public void OnEditButtonClicked()
    {
        _inputField.interactable = true;
        _inputField.Select();

        // - Open keyboard if on steamdeck AND online (inputField.Select() doesn't seem to open the keyboard if the game is onlineand you're using controller input)
        if (!SteamManager.Initialized)
        {
            // Without an initialized Steam client, focusing the field is all that happens.
            return;
        }
        RectTransform rectTransform = _inputField.gameObject.GetComponent<RectTransform>();
        if (rectTransform == null)
        {
            return;
        }

        Canvas canvas = rectTransform.GetComponentInParent<Canvas>();
        if (canvas == null)
        {
            return;
        }

        // The field's pixel-aligned rectangle on its canvas gives the position and size passed to
        // the floating gamepad keyboard.
        Rect screenRect = RectTransformUtility.PixelAdjustRect(rectTransform, canvas);

        Steamworks.SteamUtils.ShowFloatingGamepadTextInput(
            Steamworks.EFloatingGamepadTextInputMode.k_EFloatingGamepadTextInputModeModeSingleLine,
            (int)screenRect.x,
            (int)screenRect.y,
            (int)screenRect.size.x,
            (int)screenRect.size.y);
    }

    #endregion
}
