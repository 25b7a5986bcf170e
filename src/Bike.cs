/*
 * Moves a clickable bike toward a destination, removes it on arrival and records a miss if it was
 * never clicked. Initialize has to set the destination before the first Update, because Move reads
 * it every frame. A first click pays money, updates stats and starts a click animation whose
 * progress is fed to the animator in unscaled time.
 */
using BelvoDex.COTI;
using UnityEngine;
using UnityEngine.EventSystems;

public class Bike : MonoBehaviour, IPointerDownHandler
{
    private const string ANIMATOR_TRIGGER_CLICKED = "Clicked";
    private const string ANIMATOR_FLOAT_UNSCALEDTIME = "UnscaledTime";
    private const string ANIMATOR_TRIGGER_FORCENOCLICK = "ForceNoClick";

    [SerializeField] private float _speed = 1f;
    [SerializeField] private float _minDistanceToTarget = 0.1f;
    
    [Header("Inner References")] 
    [SerializeField] private StreetStuffSpriteOrderer _spriteOrderer;
    [SerializeField] private Animator _animator;
    
    private Transform _destination;
    private float _unscaledAnimatorTime = 1f; // It is supposed to finished instantly.

    private bool _isClicked;
    

    public void Initialize(Transform destination)
    {
        _destination = destination;
        
        SoundsManager.PlaySound(ESoundName.BikeDring, 1f, 1f);
        DailyStatsManager.RegisterNewBike();
    }
    
    
    private void Update()
    {
        Move();
        UpdateClickAnimation();
    }

    private void Move()
    {
        Vector3 toDestination = (_destination.position - transform.position).normalized;
        // The step is capped at the remaining distance so the bike never passes the destination;
        // at speed 1 and a 0.02 s frame it moves 0.02 units.
        Vector3 movement = Mathf.Min(Time.deltaTime * _speed, Vector2.Distance(_destination.position, transform.position)) * toDestination;
        transform.position += movement;
        _spriteOrderer.RefreshOrder();

        if (Vector2.Distance(_destination.position, transform.position) <= _minDistanceToTarget)
        {
            // Destroy is deferred to the end of the frame, so the miss check below still runs.
            Destroy(gameObject);
            
            if (!_isClicked)
            {
                // Missed the bike!
                GameStatsManager.MissBike();
            }
        }
    }


    
    public void OnPointerDown(PointerEventData eventData)
    {
        // Only the first click pays and counts; later clicks do nothing.
        if (!_isClicked)
        {
            _isClicked = true;
            SoundsManager.PlaySound(ESoundName.VillagerHello, 1f, 1f);
            SoundsManager.PlaySound(ESoundName.BikeDring, 1f, 1f);
            SoundsManager.PlaySound(ESoundName.Money, 1f, 1f);
            _animator.ResetTrigger(ANIMATOR_TRIGGER_FORCENOCLICK);
            _animator.SetTrigger(ANIMATOR_TRIGGER_CLICKED);
            // Restarting the clock at 0 lets UpdateClickAnimation advance it from the start.
            _unscaledAnimatorTime = 0f;
            _animator.SetFloat(ANIMATOR_FLOAT_UNSCALEDTIME, _unscaledAnimatorTime);
            RumbleManager.RumbleTrash();
            
            FXManager.SpawnMoneyFX((Vector2)transform.position + Vector2.up * 0.5f);
            MoneyManager.ChangeMoney(GameParameters.MoneyPerBike, false, true);
            DailyStatsManager.RegisterBikeClicked();
            GameStatsManager.RegisterBikeClicked();
        }
    }
    
    
    
    private void UpdateClickAnimation()
    {
        // Once the animation time as finished, disable the bike's animator so click on it don't trigger again.
        if (_unscaledAnimatorTime < 1f)
        {
            // Unscaled time keeps the animation running when the time scale is slowed or zero;
            // after about one second ForceNoClick fires once.
            _unscaledAnimatorTime += Time.unscaledDeltaTime;
            if (_unscaledAnimatorTime < 1f)
            {
                _animator.SetFloat(ANIMATOR_FLOAT_UNSCALEDTIME, _unscaledAnimatorTime);
            }
            else
            {
                _animator.SetTrigger(ANIMATOR_TRIGGER_FORCENOCLICK);
            }
        }
    }
}
