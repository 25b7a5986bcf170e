/*
 * Saves the shown thought to DailyStatsManager, by click or by its shortcut key, and shows the
 * saved state through an animator bool. Refresh must run first: it hides the button when thought
 * saving is off or the thought has no shop id. Otherwise it stores the thought that later clicks
 * will save.
 */
using UnityEngine;

public class ThoughtSaveButton : MonoBehaviour
{
    public const string ANIMATOR_SAVED_BOOL = "IsSaved";
    
    [SerializeField]
    private Animator _animator;
    [SerializeField]
    private EUIShortcut _shortcut = EUIShortcut.Y;
    
    private Thought _thought;
    
    private void OnEnable()
    {
        InputsManager.ShortcutTriggeredEvent += OnShortcutTriggered;
    }
    
    private void OnDisable()
    {
        InputsManager.ShortcutTriggeredEvent -= OnShortcutTriggered;
    }
    
    public void Refresh(Thought thought)
    {
        if (!MissionParameters.IsThoughtSaveActive || string.IsNullOrEmpty(thought.ShopId))
        {
            // Deactivating also runs OnDisable, so a hidden button stops listening for shortcuts.
            gameObject.SetActive(false);
            return;
        }
        
        gameObject.SetActive(true);
        _thought = thought;
        RefreshVisual();
    }

    private void RefreshVisual()
    {
        _animator.SetBool(ANIMATOR_SAVED_BOOL, DailyStatsManager.IsThoughtSaved(_thought));
    }

    public void OnPointerClick()
    {
        // A thought that is already saved is ignored, so it gets no second sound and no second
        // save.
        if (!DailyStatsManager.IsThoughtSaved(_thought))
        {
            SoundsManager.PlaySound(ESoundName.ClicMid, 1f, 1f);
            DailyStatsManager.SaveThought(_thought);
            RefreshVisual();
        }
    }

    public void OnShortcutTriggered(EUIShortcut shortcut)
    {
        // The hierarchy check stops a hidden button from saving through its shortcut.
        if (shortcut == _shortcut && gameObject.activeInHierarchy)
        {
            OnPointerClick();
        }
    }
}
