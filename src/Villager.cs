/*
 * Drives one villager through a day. It waits unseen until the day's progress reaches a random
 * appearance time, then walks sidewalk paths from one interaction point to the next and interacts
 * at each. It may stop to chat with another villager it touches. Each day needs DailyInitialize,
 * then AddInteraction for every point, then SetSpeedAndTimes, which sets speed, path time,
 * appearance time and an optional moment to drop trash. Clicking focuses the camera and the
 * thought bubble on the villager, and the static FocusedOnVillagerEvent keeps one villager focused
 * at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Villager : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler
{
    private const string ANIM_TRIGGER_DISCUSSION = "Discussion";
    private const string ANIM_TRIGGER_STOP_INTERACTION = "StopInteraction";
    private const string ANIM_BOOL_SHOULDAPPEAR = "ShouldAppear";
    private const string ANIM_BOOL_ISGOINGUP = "IsGoingUp";
    
    [Header("ClientType")]
    [SerializeField]
    private ClientTypeData _clientTypeData;
    
    [Header("Inner References")]
    [SerializeField]
    private VillagerThinker _villagerThinker;
    [SerializeField]
    private VillagerSkinner _villagerSkinner;
    [SerializeField]
    private VillagerSpritesOrderer _spritesOrderer;
    [SerializeField]
    private Animator _animator;
    [SerializeField]
    private Transform _scaleRoot;
    [SerializeField]
    private Transform _headPoint;

    [Header("Params")]
    [SerializeField]
    private float _minDistanceToTarget = 0.1f;
    [SerializeField]
    private float _minSpeed = 1f;
    [SerializeField]
    private float _maxSpeed = 2f;
    [SerializeField]
    private float _speedBoostPerExtraInteraction = 0.5f;
    [SerializeField]
    private float _discussionProbability = 0.7f;

    /// <summary>
    /// Holds the visiting order; AddInteraction inserts at the front, so the last point added is
    /// visited first.
    /// </summary>
    private readonly List<InteractionPoint> _interactionPoints = new();
    private EVillagerState _state = EVillagerState.Invisible;

    private bool _hasDiscussedToday;
    /// <summary>
    /// The point being walked to; it moves past a point as soon as that point's interaction starts.
    /// </summary>
    private int _nextInteractionIndex;
    /// <summary>
    /// Waypoints toward the next interaction point, and _currentPathIndex is the waypoint currently
    /// approached.
    /// </summary>
    private List<Vector3> _currentPath;
    private int _currentPathIndex;

    /// <summary>
    /// A fraction of the day, compared against DaytimeManager.DayProgress.
    /// </summary>
    private float _apparitionTime;
    /// <summary>
    /// Set by SetSpeedAndTimes to _minSpeed plus a boost for each point beyond two, capped at
    /// _maxSpeed; with the defaults, 3 points give 1.5 and 5 points give 2.
    /// </summary>
    private float _speed;
    private float _pathTime;

    private bool _isFocused;
    
    /// <summary>
    /// Walking time at which trash drops; a value of 0 means no trash today.
    /// </summary>
    private float _trashTime;
    private float _trashTimer;
    
    public InteractionPoint NextInteractionPoint => _interactionPoints[_nextInteractionIndex];
    /// <summary>
    /// Null until the first interaction has started.
    /// </summary>
    public InteractionPoint PreviousInteractionPoint => _nextInteractionIndex == 0 ? null : _interactionPoints[_nextInteractionIndex - 1];
    public bool HasAppeared => _state != EVillagerState.Invisible;
    /// <summary>
    /// Only a moving villager that has not chatted today can start or accept a chat.
    /// </summary>
    public bool CanDiscuss => _state == EVillagerState.Moving && !_hasDiscussedToday;
    
    public EClientType ClientType => _clientTypeData.Name;
    public ClientTypeData ClientTypeData => _clientTypeData;

    public delegate void FocusedOnVillagerEventHandler();
    public static event FocusedOnVillagerEventHandler FocusedOnVillagerEvent;

    public void FirstTimeInitialize()
    {
        _villagerThinker.FirstTimeInitialize();
        _villagerSkinner.RandomizeSkin();
    }

    public void DailyInitialize()
    {
        // With the list cleared, AddInteraction and SetSpeedAndTimes have to follow before the
        // villager appears, because Appear reads the next point.
        _interactionPoints.Clear();
        _state = EVillagerState.Invisible;

        _hasDiscussedToday = false;
        _nextInteractionIndex = 0;
        _trashTimer = 0f;
        
        _villagerThinker.DailyInitialize();

        _animator.SetBool(ANIM_BOOL_SHOULDAPPEAR, false);
    }

    // Called after adding all interactions
    public void SetSpeedAndTimes(bool forceDirectAppearance = false)
    {
        // Speed boost on high density
        _speed = Mathf.Min(_maxSpeed, _minSpeed + _speedBoostPerExtraInteraction * (_interactionPoints.Count - 2));
        
        // Get path time
        EstimatePathTime();
        
        // Set appearance time
        if (forceDirectAppearance)
        {
            // A forced appearance uses 0, so the villager shows up on its first Update.
            _apparitionTime = 0f;
        }
        else
        {
            // The upper bound leaves room in the day for the estimated path: with DayDuration 100
            // and _pathTime 40 the fraction falls in [0, 0.6], and a path longer than the day
            // gives 0.
            _apparitionTime = Random.Range(0f, Mathf.Max(0f, GameParameters.DayDuration - _pathTime) / GameParameters.DayDuration);
        }
        
        // Runs last because the trash roll depends on _pathTime.
        SetTrashTime();
    }
    
    /// <summary>
    /// Ending focus here also removes this villager's handlers from the static events.
    /// </summary>
    private void OnDisable()
    {
        StopFocus();
    }

    private void Update()
    {
        // Trash timing advances in every visible state, but only Moving changes position.
        switch (_state)
        {
            case EVillagerState.Invisible:
                if (DaytimeManager.DayProgress >= _apparitionTime)
                {
                    Appear();
                }
                break;
            
            case EVillagerState.Moving:
                UpdateTrash();
                Move();
                break;
            
            case EVillagerState.Interacting:
                UpdateTrash();
                break;
            
            case EVillagerState.Discussing:
                UpdateTrash();
                break;
        }
    }

    /**
     * Animation methods
     */
    
    public void Appear()
    {
        _spritesOrderer.RefreshOrder();
        _villagerThinker.RefreshThought();
        
        // The appear animation is skipped only when the first point is an ExitPoint within 0.1
        // units, so the villager is already standing on it.
        if (NextInteractionPoint is not ExitPoint || Vector2.Distance(NextInteractionPoint.transform.position, transform.position) > 0.1f)
        {
            _animator.SetBool(ANIM_BOOL_SHOULDAPPEAR, true);
        }
        
        ComputePath();
        SetState(EVillagerState.Moving);
    }

    public void ChangeDirection(bool isLeft)
    {
        // The x scale is positive when facing left and negative when facing right.
        _scaleRoot.localScale = new Vector2(isLeft ? 1f : -1f, 1f);
    }
    
    /**
     * State machine methods
     */
    
    private void SetState(EVillagerState newState)
    {
        _state = newState;
    }

    /**
     * Interactions management methods
     */
    
    public void AddInteraction(InteractionPoint interactionPoint)
    {
        _interactionPoints.Insert(0, interactionPoint);
    }

    public void StartInteraction(EVillagerInteractionAnimTrigger animTrigger)
    {
        // The trigger name is the enum value's name, so the animator needs a trigger with exactly
        // that name.
        _animator.SetTrigger(animTrigger.ToString());
        SetState(EVillagerState.Interacting);
    }

    public void EndInteraction()
    {
        // After the last point the path is not computed again.
        if (_nextInteractionIndex < _interactionPoints.Count)
        {
            ComputePath();
        }
        
        _animator.SetTrigger(ANIM_TRIGGER_STOP_INTERACTION);
        SetState(EVillagerState.Moving);
        
        _villagerThinker.RefreshThought();
    }
    
    /**
     * Trash tracking
     */
    
    private void SetTrashTime()
    {
        // p is the chance per villager per day; trash only drops if the roll passes and the
        // estimated path lasts more than 1.
        float p = MissionParameters.TrashPerVillager * DailyEventsManager.GetTrashMultiplier();
        
        if (Random.value < p && _pathTime > 1f)
        {
            // With _pathTime 10 the drop time falls between 1 and 7, within the first 70% of the
            // route.
            _trashTime = Random.Range(1f, _pathTime * 0.7f);
        }
        else
        {
            _trashTime = 0f;
        }
    }
    
    private void UpdateTrash()
    {
        // Scaled Time.deltaTime stops this timer during a pause; with _trashTime 0 the check fails
        // and nothing spawns.
        if (_trashTimer < _trashTime)
        {
            _trashTimer += Time.deltaTime;
            // Crossing the threshold spawns trash exactly once, because afterwards the timer is no
            // longer below _trashTime.
            if (_trashTimer >= _trashTime)
            {
                DaytimeManager.SpawnTrash(transform.position);
            }
        }
    }
    
    /**
     * Discussion management methods
     */
    
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (CanDiscuss)
        {
            // Looked up through parents because the collider can sit on a child of the other
            // villager.
            Villager other = collision.gameObject.GetComponentInParent<Villager>();
            
            // The chat starts when the roll is below _discussionProbability, so with 0.7 it starts
            // on 70% of contacts. The other villager is asked last, so it only commits after this
            // roll.
            if (other != null && other.CanDiscuss && Random.value < _discussionProbability && other.AcceptDiscussion(this))
            {
                StartDiscussion(other);
            }
        }
    }

    private void StartDiscussion(Villager villager)
    {
        // Hides the thought preview while the chat lasts.
        _villagerThinker.StopPreview();
        
        // Upright if needed
        Vector3 distance = villager.transform.position - transform.position;
        // Faces the partner; both villagers run this method, so each one faces the other.
        ChangeDirection(distance.x < 0f);
        _animator.SetBool(ANIM_BOOL_ISGOINGUP, distance.y > 0f);
        
        // Play chat anim
        _animator.SetTrigger(ANIM_TRIGGER_DISCUSSION);
        SetState(EVillagerState.Discussing);
        // Marking the day keeps both villagers from chatting again, through CanDiscuss.
        _hasDiscussedToday = true;
    }
    
    private bool AcceptDiscussion(Villager villager)
    {
        // Checked again because this villager may have left Moving or chatted already.
        if (CanDiscuss)
        {
            StartDiscussion(villager);
            return true;
        }
        
        return false;
    }
    
    // Called by animation
    public void AnimatorEndDiscussion()
    {
        EndDiscussion();
    }
    
    private void EndDiscussion()
    {
        // Returning to Moving keeps the old path and waypoint index, so walking resumes where it
        // stopped.
        _animator.SetTrigger(ANIM_TRIGGER_STOP_INTERACTION);
        SetState(EVillagerState.Moving);
    }
    
    /**
     * Path management methods
     */
    private void EstimatePathTime()
    {
        _pathTime = 0;
        // Needs at least one interaction point; the first leg starts from the current position.
        _pathTime += Vector2.Distance(transform.position, _interactionPoints[0].transform.position) / _speed;
        _pathTime += _interactionPoints[0].Duration;

        for (int i = 1; i < _interactionPoints.Count; i++)
        {
            _pathTime += Vector2.Distance(_interactionPoints[i - 1].transform.position, _interactionPoints[i].transform.position) / _speed;
            // Each leg adds its distance divided by _speed plus that point's Duration, summed over
            // every point.
            _pathTime += _interactionPoints[i].Duration;
        }
    }
    
    /**
     * Movement methods
     */
    
    private void Move()
    {
        if (FollowPath(_speed))
        {
            // StartInteraction runs before the index advances, while NextInteractionPoint still
            // names the point just reached.
            NextInteractionPoint.StartInteraction(this);
            _nextInteractionIndex++;
        }
    }

    private void ComputePath()
    {
        // Paths start from the current position, so the path after an appearance or an interaction
        // begins where the villager stands.
        _currentPath = PathHelper.GetSidewalkPath(transform.position, NextInteractionPoint.transform.position);
        _currentPathIndex = 0;
    }

    private bool FollowPath(float speed)
    {
        Vector3 target = _currentPath[_currentPathIndex];
        Vector3 direction = (target - transform.position).normalized;
        // The step is capped at the remaining distance so it never overshoots: at speed 2 and 0.02
        // s per frame the step is 0.04, but only 0.03 when the waypoint is 0.03 away.
        Vector3 deltaPath = Mathf.Min(Time.deltaTime * speed, Vector2.Distance(target, transform.position)) * direction;
        
        transform.position += deltaPath;

        // The sorting order follows the height the villager has just moved to.
        _spritesOrderer.RefreshOrder();
        
        // A purely vertical step keeps the current facing.
        if (Mathf.Abs(deltaPath.x) > 0f)
        {
            ChangeDirection(deltaPath.x < 0f);
        }

        if (Mathf.Abs(deltaPath.y) > 0f)
        {
            _animator.SetBool(ANIM_BOOL_ISGOINGUP, deltaPath.y > 0f);
        }

        // A waypoint counts as reached within _minDistanceToTarget, and true is returned only
        // after the last one.
        if (Vector2.Distance(target, transform.position) <= _minDistanceToTarget)
        {
            _currentPathIndex += 1;
            if (_currentPathIndex >= _currentPath.Count)
            {
                return true;
            }
        }

        return false;
    }
    
    /**
     * Clicking methods
     */
    
    public void OnPointerDown(PointerEventData eventData)
    {
        // Clicking a villager that is already focused does nothing.
        if (HasAppeared && !_isFocused)
        {
            StartFocus();
        }
    }
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (HasAppeared)
        {
            _villagerThinker.StartPreview();
        }
    }
    
    private void StartFocus()
    {
        // Raised before this villager subscribes, so it stops only another focused villager, not
        // this one.
        FocusedOnVillagerEvent?.Invoke();
        
        _isFocused = true;
        if (SettingsManager.IsVillagerClickFollow)
        {
            CameraMover.MoveAndLock(_headPoint, SettingsManager.IsVillagerClickZoom);
        }

        if (SettingsManager.IsVillagerClickPause)
        {
            TimeManager.ChangeTimeSpeed(EdaytimeSpeedName.Paused);
        }
        
        _villagerThinker.StartThought();

        // The greeting sound follows the client type and falls back to the young greeting.
        ESoundName soundName = ClientTypeData.Name switch
        {
            EClientType.Young => ESoundName.VillagerHello,
            EClientType.Old => ESoundName.VillagerHelloOld,
            EClientType.Yokai => ESoundName.VillagerHelloYokai,
            _ => ESoundName.VillagerHello
        };
        SoundsManager.PlaySound(soundName, 1f, 1f);
        
        // Any attempt to move the camera, or another villager's focus, ends this focus.
        CameraMover.TriedToMoveEvent += OnCameraTryMove;
        FocusedOnVillagerEvent += OnFocusedOnVillager;
    }

    private void StopFocus()
    {
        // The guard makes repeated calls do nothing and keeps the handlers from being removed
        // twice.
        if (_isFocused)
        {
            _isFocused = false;
            _villagerThinker.StopThought();
            
            CameraMover.Unlock();
            
            if (SettingsManager.IsVillagerClickPause)
            {
                // Resumes at Normal speed, not at the speed that was set before the pause.
                TimeManager.ChangeTimeSpeed(EdaytimeSpeedName.Normal);
            }
            
            CameraMover.TriedToMoveEvent -= OnCameraTryMove;
            FocusedOnVillagerEvent -= OnFocusedOnVillager;
        }
    }

    private void OnCameraTryMove()
    {
        StopFocus();
    }

    private void OnFocusedOnVillager()
    {
        StopFocus();
    }
    
    public void OnThoughtQuitButtonClicked()
    {
        StopFocus();
    }
}
