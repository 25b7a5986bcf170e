/*
 * Lists the current mission's objectives, with required and optional ones in separate holders, and
 * opens and closes through animator triggers. Initialize activates the panel, clears both holders
 * and creates one ObjectiveDisplay per objective. It keeps these displays in a list that Refresh
 * walks. Open refreshes before playing its animation, and _isOpened stops repeated open or close
 * triggers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ObjectivesPanel : MonoBehaviour
{
    private const string ANIMATOR_TRIGGER_OPEN = "Open";
    private const string ANIMATOR_TRIGGER_CLOSE = "Close";

    public bool IsOpened => _isOpened;

    [SerializeField] private Transform _missionHolder;
    [SerializeField] private Transform _optionalHolder;

    [Header("Prefabs")]
    [SerializeField] private ObjectiveDisplay _objectiveDisplayPrefab;

    [Header("Inner References")]
    [SerializeField] private Animator _animator;

    /// <summary>
    /// The displays are tracked in their own list so Refresh can reach them without walking both
    /// holders.
    /// </summary>
    private readonly List<ObjectiveDisplay> _objectiveDisplays = new();
    private bool _isOpened;

    public void Initialize()
    {
        gameObject.SetActive(true);

        foreach (Transform tr in _missionHolder)
        {
            Destroy(tr.gameObject);
        }

        foreach (Transform tr in _optionalHolder)
        {
            Destroy(tr.gameObject);
        }

        // The list is cleared along with the holders, so Refresh never touches displays destroyed
        // by an earlier Initialize.
        _objectiveDisplays.Clear();
        foreach (ObjectiveData objective in MissionParameters.Objectives)
        {
            Transform holder = objective.IsOptional ? _optionalHolder : _missionHolder;
            ObjectiveDisplay display = Instantiate(_objectiveDisplayPrefab, holder);
            display.Initialize(objective);

            _objectiveDisplays.Add(display);
        }
    }

    public void Refresh()
    {
        foreach (ObjectiveDisplay objectiveDisplay in _objectiveDisplays)
        {
            objectiveDisplay.Refresh();
        }

        // Row heights change inside ObjectiveDisplay.Refresh, so the layout is rebuilt at once
        // instead of waiting for the layout system's next pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
    }

    public void Open()
    {
        if (!_isOpened)
        {
            Refresh();

            if (_animator != null)
            {
                _animator.ResetTrigger(ANIMATOR_TRIGGER_CLOSE);
                _animator.SetTrigger(ANIMATOR_TRIGGER_OPEN);
            }

            _isOpened = true;
        }
    }

    public void Close()
    {
        if (_isOpened)
        {
            if (_animator != null)
            {
                _animator.SetTrigger(ANIMATOR_TRIGGER_CLOSE);
            }

            _isOpened = false;
        }
    }
}
