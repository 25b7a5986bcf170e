/*
 * Places a hidden object with a random sprite, moves it aside when it lands near a trash pusher,
 * and pays money once when clicked.
 */
using BelvoDex.COTI;
using UnityEngine;
using UnityEngine.EventSystems;

public class HiddenObject : MonoBehaviour, IPointerDownHandler
{
    private const string ANIMATOR_TRIGGER_CLICKED = "Pop";

    [SerializeField] private Sprite[] _objectSprites;
    [SerializeField] private float _pusherDistanceCheck = 0.4f;
    
    [Header("Inner References")] 
    [SerializeField] private SpriteRenderer _objectSpriteRenderer;
    [SerializeField] private Animator _animator;
    [SerializeField] private SpritesOrderer _spritesOrderer;

    private bool _isPopped;

    public void Initialize(Vector2 position, int spriteOrder)
    {
        _objectSpriteRenderer.sprite = _objectSprites[Random.Range(0, _objectSprites.Length)];
        transform.position = position;

		// Trash Pusher check
		Collider2D[] collider2ds = Physics2D.OverlapCircleAll(transform.position, _pusherDistanceCheck, LayerMask.GetMask("Ignore Raycast"));
		foreach (Collider2D collider2D in collider2ds)
		{
			TrashPusher trashPusher = collider2D.GetComponent<TrashPusher>();
			if (trashPusher != null)
				transform.position = trashPusher.GetNewPosition();
		}

		_spritesOrderer.ChangeSpritesOrder(spriteOrder);
    }

	public void OnPointerDown(PointerEventData eventData)
    {
	    // Only the first click pays and triggers Pop; later clicks do nothing.
	    if (!_isPopped)
	    {
		    _isPopped = true;
		    
		    MoneyManager.ChangeMoney(GameParameters.MoneyPerTanuki, false, true);
		    RumbleManager.RumbleTanuki();
			FXManager.SpawnMoneyFX((Vector2)transform.position + Vector2.up * 0.3f);
			SoundsManager.PlaySound(ESoundName.HiddenObject, 1f, 1f);
			SoundsManager.PlaySound(ESoundName.Money, 1f, 1f);
			DailyStatsManager.RegisterHiddenObject();

		    _animator.SetTrigger(ANIMATOR_TRIGGER_CLICKED);
	    }
    }
}
