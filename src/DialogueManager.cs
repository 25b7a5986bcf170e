using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Random = UnityEngine.Random;

/// <summary>
/// Manage all the dialogue popups showed at the beginning or end of each mission.
/// </summary>
public class DialogueManager : Singleton<DialogueManager>
{
    //Delegates
    public delegate void DialogueCompletedCallback();

    //Constants
    private const string ANIMATOR_TRIGGER_TANUKIPOP = "TanukiPop";
    private const string ANIMATOR_TRIGGER_OPEN = "Open";
    private const string ANIMATOR_TRIGGER_CLOSE = "Close";
    private const string ANIMATOR_TRIGGER_DELAY = "Delay";
    
    //Variables
    [Header("Settings")]
    [SerializeField]
    private EUIShortcut _gamepadShortcut = EUIShortcut.X;
    [SerializeField]
    private int _dialogueSoundFrequency = 5;
    [SerializeField]
    private float _textSpeed = 10;

    [Header("Data")]
    [SerializeField]
    private TanukiEmotionSprite[] _tanukiEmotionSprites;
    
    [Header("Inner References")]
    [SerializeField]
    private Image _tanuki;
    [SerializeField]
    private TMP_Text _contentText;
    [SerializeField]
    private Animator _animator;
    [SerializeField]
    private GameObject _arrow;

    private static readonly List<DialogueInfo> _currentDialogue = new();
    private static string _currentLine;
    private static bool _isShowingDialogue;
    private static bool _isTypingDialogue;
    private static DialogueCompletedCallback _currentCallback;

    //Properties
    public static bool IsShowingDialogue { get { return _isShowingDialogue; } }
    
    //Methods
    public static void Initialize()
    {
        _currentDialogue.Clear();
        _isShowingDialogue = false;

        InputsManager.ShortcutTriggeredEvent += _instance.OnShortcutTriggered;
        InputsManager.MouseClickDownEvent += _instance.OnMouseClick;
    }

    /// <summary>
    /// Unsubscribes through _instance, matching Initialize, so the same delegates are removed.
    /// </summary>
    private void OnDisable()
    {
        InputsManager.ShortcutTriggeredEvent -= _instance.OnShortcutTriggered;
        InputsManager.MouseClickDownEvent -= _instance.OnMouseClick;
    }

    private void OnShortcutTriggered(EUIShortcut shortcut)
    {
        if (shortcut == _gamepadShortcut)
        {
            ProgressDialogueWithInput();
        }
    }

    private void OnMouseClick()
    {
        ProgressDialogueWithInput();
    }

    /// <summary>
    /// The first click finishes the line currently typing; the next click moves to the following
    /// line.
    /// </summary>
    private void ProgressDialogueWithInput()
    {
        if (_isShowingDialogue)
        {
            if (_isTypingDialogue) { ShowCompletedDialogue(); }
            else { ShowNextDialogue(); }
        }
    }

    /// <summary>
    /// The callback is stored before the empty check so that an empty dialogue still fires it at
    /// once, or with the dialogue in progress. Lines are appended, so a dialogue started during
    /// another one is queued behind it, and its callback is added to the other's; both fire when the
    /// popup closes.
    /// </summary>
    public static void StartDialogue(DialogueInfo[] dialogue, DialogueCompletedCallback callback, bool shouldDelay = false, bool shouldPause = false)
    {
        bool isInProgress = _isShowingDialogue || _currentDialogue.Count > 0;
        _currentCallback = isInProgress ? _currentCallback + callback : callback;

        //Nothing to show
        if (dialogue == null || dialogue.Length == 0)
        {
            if (!isInProgress) { _instance.OnAnimatorCloseEnd(); }
            return;
        }

        //Start
        _currentDialogue.AddRange(dialogue);

        //Delay, unless queued behind the dialogue in progress
        if (shouldDelay && !isInProgress)
        {
            _instance._animator.SetTrigger(ANIMATOR_TRIGGER_DELAY);
        }
        else if (!isInProgress)
        {
            _instance.OnAnimatorDelayEnd();
        }

        //Mission pause
        if (shouldPause) { TimeManager.StopTime(); }
    }

    /// <summary>
    /// Running out of lines closes the popup; the callback fires later, when the close animation
    /// ends.
    /// </summary>
    private static void ShowNextDialogue()
    {
        //Nothing left to show
        if (_currentDialogue.Count == 0)
        {
            EndDialogue();
            return;
        }

        //Animation
        _instance._animator.SetTrigger(ANIMATOR_TRIGGER_TANUKIPOP);

        //Show next dialogue
        DialogueInfo dialogueInfo = _currentDialogue[0];
        _currentDialogue.RemoveAt(0);
        ShowDialogue(dialogueInfo);
        _isShowingDialogue = true;
    }

    private static void EndDialogue()
    {
        //Close
        SoundsManager.PlaySound(ESoundName.ClicMid, 1f, 1);
        _instance._animator.SetTrigger(ANIMATOR_TRIGGER_CLOSE);
        TimeManager.ResetTime();
        _isShowingDialogue = false;
    }

    private static void ShowDialogue(DialogueInfo dialogueInfo)
    {
        //Architecture
        _instance._arrow.SetActive(false);

        //Content
        _instance._tanuki.sprite = _instance.GetTanukiSprite(dialogueInfo.Emotion);
        _currentLine = LocalizationManager.GetLocalizedString(dialogueInfo.LocalizationKey);
        _instance.StartCoroutine(_instance.TypeDialogueLine());
    }

    private static void ShowCompletedDialogue()
    {
        // Stops the typing coroutine so it can't keep appending after the full text is set.
        _instance.StopAllCoroutines();
        _isTypingDialogue = false;

        //Architecture
        _instance._contentText.text = _currentLine;
        _instance._arrow.SetActive(true);
    }

    /// <summary>
    /// Rich-text tags between '&lt;' and '&gt;' are appended without delay or sound, so they take
    /// effect at once. Realtime waits keep typing going while time is stopped.
    /// </summary>
    private IEnumerator TypeDialogueLine()
    {
        _isTypingDialogue = true;
        _contentText.text = "";

        bool isInsideBalise = false;
        int soundIterator = 0;

        foreach (char letter in _currentLine.ToCharArray())
        {
            _contentText.text += letter;

            if (letter == '<') { isInsideBalise = true; }
            if (letter == '>') { isInsideBalise = false; }

            if (!isInsideBalise)
            {
                //Sound
                soundIterator--;
                if (soundIterator <= 0)
                {
                    SoundsManager.PlaySound(ESoundName.Dialogue, 1f, Random.Range(0.9f, 1.1f));
                    soundIterator = _dialogueSoundFrequency;
                }

                //Progress
                float waitTime = letter switch
                {
                    '\n' => 5 / _textSpeed,
                    '.' => 10 / _textSpeed,
                    _ => 1 / _textSpeed,
                };
                yield return new WaitForSecondsRealtime(waitTime);
            }
        }

        //End line
        ShowCompletedDialogue();
    }

    /// <summary>
    /// Returns null when no entry matches the emotion.
    /// </summary>
    private Sprite GetTanukiSprite(ETanukiEmotion emotion)
    {
        foreach (var item in _tanukiEmotionSprites)
        {
            if (item.Emotion == emotion) { return item.Sprite; }
        }
        return null;
    }

    /// <summary>
    /// Animation event. The callback is cleared before it runs, so a later close can't fire it twice
    /// and a dialogue that it starts keeps its own callback.
    /// </summary>
    public void OnAnimatorCloseEnd()
    {
        //Call back
        if (_currentCallback != null)
        {
            DialogueCompletedCallback callback = _currentCallback;
            _currentCallback = null;
            callback();
        }
    }

    /// <summary>
    /// Animation event at the end of the delay; also called directly when no delay is wanted.
    /// </summary>
    public void OnAnimatorDelayEnd()
    {
        _instance._animator.SetTrigger(ANIMATOR_TRIGGER_OPEN);
        ShowNextDialogue();
    }
}
