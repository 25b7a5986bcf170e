/*
 * A trash item that can be clicked. Initialize moves it away from nearby TrashPusher zones and
 * picks a random sprite, and with the waste service active it starts two timers. Update spawns a
 * tanuki worker when the first timer runs out and cleans the trash when the second does. Clean
 * pays out once, guarded by _isCleaned, and only a player click also counts achievements, stats
 * and rumble.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Trash : MonoBehaviour, IPointerDownHandler
{
  private const string ANIMATOR_TRIGGER_CLICKED = "Clean";
  
  [SerializeField] private float _pusherDistanceCheck = 0.4f;
  [SerializeField] private Sprite[] _objectSprites;
  
  [Header("Inner References")]
  [SerializeField] private SpriteRenderer _objectSpriteRenderer;
  [SerializeField] private Animator _animator;
  [SerializeField] private StreetStuffSpriteOrderer _spriteOrderer;
  
  [Header("Tanuki Worker")]
  [SerializeField] private float _autoCleanTime = 3.2f;
  [SerializeField] private float _workerTime = 3f;
  [SerializeField] private StreetStuffSpriteOrderer _tanukiWorkerPrefab;
  
  private float _workerTimer;
  private float _autoCleanTimer;
  private bool _isCleaned;

  public void Initialize()
  {
    // The "overlap" is verified only with things that are on the "Ignore Raycast" layer, so only the TrashPusher objects
    foreach (Collider2D collider in Physics2D.OverlapCircleAll(transform.position, _pusherDistanceCheck, LayerMask.GetMask("Ignore Raycast")))
    {
      TrashPusher trashPusher = collider.GetComponent<TrashPusher>();

      if (trashPusher != null)
      {
        // Each overlapping pusher moves the trash to its next fallback spot. With several pushers,
        // the last one read sets the position, and the new spot is not checked again.
        transform.position = trashPusher.GetNewPosition();
      }
    }
    
    _objectSpriteRenderer.sprite = _objectSprites[Random.Range(0, _objectSprites.Length)];
    _spriteOrderer.RefreshOrder();

    DailyStatsManager.RegisterNewTrash();

    // Without the service both timers stay at 0 and Update does nothing, so only a click cleans
    // the trash.
    if (ServicesManager.IsServiceActive(EServiceName.Waste))
    {
      _workerTimer = _workerTime;
      _autoCleanTimer = _autoCleanTime;
    }
  }

  private void Update()
  {
    if (_workerTimer > 0)
    {
      _workerTimer -= Time.deltaTime;

      // The worker spawns once. With the default values this happens at 3 s, shortly before the
      // auto-clean at 3.2 s.
      if (_workerTimer <= 0)
      {
        StreetStuffSpriteOrderer spawned = Instantiate(_tanukiWorkerPrefab, transform.position, Quaternion.identity);
        spawned.RefreshOrder();
      }
    }

    if (_autoCleanTimer > 0)
    {
      _autoCleanTimer -= Time.deltaTime;

      if (_autoCleanTimer <= 0)
     {
       Clean(true);
     }
    }
  }

  private void Clean(bool isAutoClean = false)
  {
    if (!_isCleaned)
    {
      // Set first, so a second click, or the timer after a click, pays nothing.
      _isCleaned = true;
      
      MoneyManager.ChangeMoney(GameParameters.MoneyPerTrash);
      
      FXManager.SpawnMoneyFX((Vector2)transform.position + Vector2.up * 0.3f);
      SoundsManager.PlaySound(ESoundName.Trash);
      SoundsManager.PlaySound(ESoundName.Money);
      
      _animator.SetTrigger(ANIMATOR_TRIGGER_CLICKED);
      
      DailyStatsManager.RegisterTrashCleaned();

      if (!isAutoClean)
      {
        AchievementsManager.AddStatTrash();
        GameStatsManager.RegisterTrashClicked();

        RumbleManager.RumbleTrash();
      }
    }
  }

  public void OnPointerDown(PointerEventData eventData)
  {
    Clean();
  }
}
