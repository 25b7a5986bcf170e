/*
 * Switches scenes behind a transition animation while showing a random localized hint chosen for
 * the player's input device. LoadScene picks the hint, resets time speed, starts TransitionAndLoad
 * and fades out menu music. The coroutine plays the quit animation, saves global data, loads the
 * scene asynchronously, resets time and plays the arrive animation. _isLoading rejects further
 * requests until that coroutine ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.Localization;

public class SceneTransitionManager : SingletonMultiScene<SceneTransitionManager>
{
    #region Consts
    public const string SCENE_MENU = "MenuScene";
    public const string SCENE_MENU_END = "EndScene";
    public const string SCENE_GAME = "GameScene";

    private const string ANIMATOR_TRANSITION_QUIT = "Quit";
    private const string ANIMATOR_TRANSITION_ARRIVE = "Arrive";
    #endregion


    #region Editor
    [SerializeField] private float _transitionAnimTime = 1;
    [SerializeField] private float _transitionBufferTime = 0.2f;

    [SerializeField] private Animator _transitionAnimator;

    [Header("Scene Transition Hints")]
    [SerializeField] private TMP_Text _hintText;
    [SerializeField] private string[] _keyboardHintKeys;
    [SerializeField] private string[] _gamepadHintKeys;
    [SerializeField] private string[] _playstationHintKeys;
    [SerializeField] private string[] _switchHintKeys;
    #endregion


    #region Fields
    private bool _isLoading;
    #endregion


    #region Public Methods
    public static string GetCurrentSceneName()
    {
        return SceneManager.GetActiveScene().name;
    }

    public static void LoadScene(string sceneName)
    {
        if (!_instance._isLoading)
        {
            string[] keys;

            // Steam Deck or the gamepad scheme selects the gamepad hints; otherwise the keyboard
            // hints are used. A Switch or PlayStation gamepad type then overrides that choice,
            // with no check of the current scheme.
            if (InputsManager.IsOnSteamDeck || InputsManager.CurrentScheme == EControlScheme.Gamepad)
            {
                keys = _instance._gamepadHintKeys;
            }
            else
            {
                keys = _instance._keyboardHintKeys;
            }

            if (InputsManager.GetCurrentGamepadType() == EGamepadType.Switch)
            {
                keys = _instance._switchHintKeys;
            }

            if (InputsManager.GetCurrentGamepadType() == EGamepadType.Playstation)
            {
                keys = _instance._playstationHintKeys;
            }

            // The int overload of Random.Range excludes the upper bound, so the index stays within
            // 0 to Length - 1. The chosen hint array needs at least one key.
            _instance._hintText.text = LocalizationManager.GetLocalizedString(keys[UnityEngine.Random.Range(0, keys.Length)]);

            TimeManager.ChangeTimeSpeed(EdaytimeSpeedName.Normal);
            _instance.StartCoroutine(_instance.TransitionAndLoad(sceneName));

            // The active scene is still the old one at this point, because the coroutine waits out
            // the animation before it starts loading.
            if (SceneManager.GetActiveScene() == SceneManager.GetSceneByName(SCENE_MENU))
            {
                MenuMusicManager menuMusicManager = FindObjectOfType<MenuMusicManager>();

                if (menuMusicManager != null)
                {
                    menuMusicManager.FadeOut();
                }
            }

            if (SceneManager.GetActiveScene() == SceneManager.GetSceneByName(SCENE_MENU_END))
            {
                EndMenuMusicManager endMenuMusicManager = FindObjectOfType<EndMenuMusicManager>();

                if (endMenuMusicManager != null)
                {
                    endMenuMusicManager.FadeOut();
                }
            }
        }
        else
        {
            Debug.LogWarning($"{nameof(SceneTransitionManager)} is already loading");
        }
    }

    IEnumerator TransitionAndLoad(string sceneName)
    {
        // StartCoroutine runs this method up to its first yield at once, so the flag is set before
        // LoadScene returns.
        _isLoading = true;
        _transitionAnimator.SetTrigger(ANIMATOR_TRANSITION_QUIT);

        // Realtime waits keep the transition running even when the time scale is zero.
        yield return new WaitForSecondsRealtime(_transitionAnimTime);

        // Saves while the screen is covered, before the old scene is unloaded.
        SaveManager.SaveGlobal();

        yield return new WaitForSecondsRealtime(_transitionBufferTime);

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneName);

        while (!asyncLoad.isDone)
        {
            yield return null;
        }

        // Time is reset only after the new scene has finished loading, and before the arrive
        // animation plays.
        TimeManager.ResetTime();

        yield return new WaitForSecondsRealtime(_transitionBufferTime);

        _transitionAnimator.SetTrigger(ANIMATOR_TRANSITION_ARRIVE);

        _isLoading = false;
    }
    #endregion
}
