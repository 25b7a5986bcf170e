/*
 * Base for menu panels. Open enables every entry in _selectables, fires the optional
 * _animationTrigger and selects a default object, while Close disables them and fires the shared
 * close trigger. Subclasses override Open or Close and call SelectDefault again after changing
 * which objects are active.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuPanel : MonoBehaviour
{
    private const string ANIMATOR_TRIGGER_CLOSE = "Main";

    [SerializeField] protected Selectable[] _selectables;
    [SerializeField] protected GameObject[] _defaultSelected;

    [Header("Animation")]
    [SerializeField] protected Animator _animator;
    [SerializeField] private string _animationTrigger;

    /// <summary>
    /// Opens this menu panel.
    /// </summary>
    public virtual void Open()
    {
        SetButtonsInteractable(true);

        if (!string.IsNullOrEmpty(_animationTrigger))
        {
            _animator.SetTrigger(_animationTrigger);
        }

        SelectDefault();
    }

    /// <summary>
    /// Closes this menu panel.
    /// </summary>
    public virtual void Close()
    {
        SetButtonsInteractable(false);

        _animator.SetTrigger(ANIMATOR_TRIGGER_CLOSE);
    }

    public void SetButtonsInteractable(bool status)
    {
        foreach (Selectable selectable in _selectables)
        {
            selectable.interactable = status;
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
    }

    protected void SelectDefault()
    {
        foreach (GameObject defaultSelectedObject in _defaultSelected)
        {
            // Picks the first entry that is active in the hierarchy; if none is active, the
            // selection is left unchanged.
            if (defaultSelectedObject.activeInHierarchy)
            {
                InputsManager.SetDefaultSelectedObject(defaultSelectedObject);
                break;
            }
        }
    }

    public void OnButtonBackToMainClicked()
    {
        // Closing first disables this panel's buttons before the main panel enables its own.
        Close();
        MainMenuManager.OpenPanelMain();
    }
}
