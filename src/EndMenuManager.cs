/*
 * Runs the end scene. On Start it initializes sounds and dialogue and plays _dialogue. When that
 * dialogue completes, StartPostDialogue fades in the end music if one exists, fires the Credits
 * trigger and arms the lightbug timer. Update then spawns a random lightbug prefab under
 * _lightbugsHolder each time the timer runs out.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndMenuManager : Singleton<EndMenuManager>
{
    [SerializeField] private DialogueInfo[] _dialogue;
    [SerializeField] private Animator _animator;

    [Header("Lightbugs")]
    [SerializeField] private GameObject[] _lightbugsPrefabs;
    [SerializeField] private Transform _lightbugsHolder;
    [SerializeField] private float _lightbugsFrequencyMin = 1f;
    [SerializeField] private float _lightbugsFrequencyMax = 2f;

    /// <summary>
    /// Stays 0 until StartPostDialogue arms it, and UpdateLightbugs does nothing at 0, so no
    /// lightbugs spawn during the dialogue.
    /// </summary>
    private float _lightbugsTimer;

    private void Start()
    {
        SoundsManager.Initialize();
        DialogueManager.Initialize();

        DialogueManager.StartDialogue(_dialogue, StartPostDialogue, true, false);
    }

    public static void StartPostDialogue()
    {
        if (FindObjectOfType<EndMenuMusicManager>() is EndMenuMusicManager musicManager)
        {
            musicManager.FadeIn();
        }

        _instance._animator.SetTrigger("Credits");
        _instance._lightbugsTimer = Random.Range(_instance._lightbugsFrequencyMin, _instance._lightbugsFrequencyMax);
    }

    private void Update()
    {
        UpdateLightbugs();
    }

    private void UpdateLightbugs()
    {
        if (_lightbugsTimer > 0f)
        {
            // Unscaled time keeps lightbugs spawning even when the time scale is 0.
            _lightbugsTimer -= Time.unscaledDeltaTime;

            if (_lightbugsTimer <= 0f)
            {
                GameObject lightbugObject = Instantiate(_lightbugsPrefabs[Random.Range(0, _lightbugsPrefabs.Length)], _lightbugsHolder);
                Vector2 newPosition = (lightbugObject.transform as RectTransform).anchoredPosition;
                // Only x is randomized, within -980 to 980 anchored units; y keeps the prefab's
                // anchored value.
                newPosition.x = Random.Range(-980f, 980f);

                (lightbugObject.transform as RectTransform).anchoredPosition = newPosition;

                // Rearming after each spawn spaces spawns randomly: with min 1 and max 2, the next
                // one comes 1 to 2 seconds later.
                _lightbugsTimer = Random.Range(_lightbugsFrequencyMin, _lightbugsFrequencyMax);
            }
        }
    }

    public void OnBackButtonClicked()
    {
        SceneTransitionManager.LoadScene("MenuScene");
    }
}
