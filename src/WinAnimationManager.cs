/*
 * Plays the win animation. When the animator's end event calls OnAnimatorAnimationEnd, it starts
 * the outro dialogue with the stored callback, and IsPlayingAnimation stays true between those two
 * calls.
 */
using UnityEngine;

public class WinAnimationManager : Singleton<WinAnimationManager>
{
    /// <summary>
    /// Static and overwritten by each StartAnimation, so only the latest callback runs.
    /// </summary>
    private static DialogueManager.DialogueCompletedCallback _callback;
    private static bool _isPlayingAnimation;

    private const string ANIMATOR_TRIGGER_WIN = "Win";

    [SerializeField] private Animator _animator;

    public static bool IsPlayingAnimation => _isPlayingAnimation;

    public static void StartAnimation(DialogueManager.DialogueCompletedCallback callback)
    {
        _callback = callback;
        _instance._animator.SetTrigger(ANIMATOR_TRIGGER_WIN);
        _isPlayingAnimation = true;
    }

    // Triggered on animation's last frame
    public void OnAnimatorAnimationEnd()
    {
        DialogueManager.StartDialogue(MissionParameters.OutroDialogue, _callback, false, false);
        _isPlayingAnimation = false;
    }
}
