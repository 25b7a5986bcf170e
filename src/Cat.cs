/*
 * Walks a clickable cat along a path from PathHelper, pauses once at a set path point and destroys
 * the cat when the last point is reached. Each frame Update either counts down a pause or moves,
 * then advances the click animation clock. The first click pays money, satisfaction and stats,
 * including the cats achievement counter; later clicks only replay a petting animation. Initialize
 * has to run before Update because it builds the path.
 */
using System.Collections.Generic;
using BelvoDex.COTI;
using UnityEngine;
using UnityEngine.EventSystems;

public class Cat : MonoBehaviour, IPointerDownHandler
{
    [SerializeField] private float _speed = 4f;
    [SerializeField] private float _minDistanceToTarget = 0.1f;
    /// <summary>
    /// The pause starts when the path index advances to this value; 0 or a value past the path end
    /// never pauses.
    /// </summary>
    [SerializeField] private int _pausePointIndex = 2;
    [SerializeField] private float _pauseTime = 3f;
    /// <summary>
    /// Inclusive range for the random sit animation index.
    /// </summary>
    [SerializeField] private int _minPauseIndex = 1;
    [SerializeField] private int _maxPauseIndex = 3;

	private const string ANIM_BOOL_ISWALKING = "IsWalking";
	private const string ANIM_BOOL_ISGOINGUP = "IsGoingUp";
	private const string ANIM_INT_PAUSEINDEX = "SitIndex";
	private const string ANIMATOR_TRIGGER_CLICKED = "Clicked";
	private const string ANIMATOR_TRIGGER_CLICKEDAGAIN = "ClickedAgain";
	private const string ANIMATOR_FLOAT_UNSCALEDTIME = "UnscaledTime";
	private const string ANIMATOR_TRIGGER_FORCENOCLICK = "ForceNoClick";

    [Header("Inner References")] 
    [SerializeField] private Transform _scaleRoot;
    [SerializeField] private CatsSpritesOrderer _spritesOrderer;
    [SerializeField] private Animator _animator;
    
    private bool _isClicked;

    private List<Vector3> _currentPath;
    private int _currentPathIndex;
    
    private float _pauseTimer;
    private float _unscaledAnimatorTime = 1f; // It is supposed to finished instantly.


    public void Initialize(Vector3 destination)
    {
		ComputePath(destination);

		_pauseTimer = 0f;
		_animator.SetBool(ANIM_BOOL_ISWALKING, true);
		_animator.SetBool(ANIM_BOOL_ISGOINGUP, true);
		
		SoundsManager.PlaySound(ESoundName.CatMeow, 1f, 1f);
		DailyStatsManager.RegisterNewCat();
    }


	private void Update()
	{
		if (_pauseTimer > 0f)
			UpdatePause();
		else
			Move();

		UpdateClickAnimation();
	}

	private void StartPause()
	{
		_pauseTimer = _pauseTime;

		SoundsManager.PlaySound(ESoundName.CatPurr, 1f, 1f);
		
		_animator.SetBool(ANIM_BOOL_ISWALKING, false);
		// Random.Range with ints excludes the maximum, so the +1 gives 1 to 3 with the defaults.
		_animator.SetInteger(ANIM_INT_PAUSEINDEX, UnityEngine.Random.Range(_minPauseIndex, _maxPauseIndex + 1));
	}

	private void UpdatePause()
	{
		_pauseTimer -= Time.deltaTime;
		// The walk flag is set on the frame the timer reaches zero; movement resumes on the next
		// frame.
		if (_pauseTimer <= 0f)
			_animator.SetBool(ANIM_BOOL_ISWALKING, true);
	}

	private void Move()
	{
		// FollowPath returns true after the final point, which ends the cat; no miss is recorded
		// for cats.
		if (FollowPath(_speed))
		{
			Destroy(gameObject);
		}
	}

	
	private void ComputePath(Vector3 destination)
	{
		_currentPath = PathHelper.GetCatPath(transform.position, destination);
		_currentPathIndex = 0;
	}
	
	private bool FollowPath(float speed)
	{
		Vector3 pathPoint = _currentPath[_currentPathIndex];

		Vector3 toPoint = (pathPoint - transform.position).normalized;
		// The step is capped at the remaining distance so a path point is never overshot.
		Vector3 movement = Mathf.Min(Time.deltaTime * speed, Vector2.Distance(pathPoint, transform.position)) * toPoint;
		transform.position += movement;
		_spritesOrderer.RefreshOrder();


		// Update X : flip if going left
		if (Mathf.Abs(movement.x) > 0f)
			ChangeDirection(movement.x < 0f);
	
		// The vertical flag changes only while moving vertically, so horizontal segments keep the
		// last value.
		if (Mathf.Abs(movement.y) > 0f)
			_animator.SetBool(ANIM_BOOL_ISGOINGUP, movement.y > 0f);
		
		if (Vector2.Distance(pathPoint, transform.position) <= _minDistanceToTarget)
		{
			// Point reached, so aim at the next one; with the default 2, the pause starts right
			// after point 1 is reached.
			_currentPathIndex++;
			if (_currentPathIndex >= _currentPath.Count)
				return true;

			if (_currentPathIndex == _pausePointIndex)
				StartPause();
		}

		return false;
	}

	private void ChangeDirection(bool isLeft)
	{
		// A positive x scale is used for left and a negative one for right.
		_scaleRoot.localScale = new Vector2(isLeft ? 1f : -1f, 1f);
	}


	public void OnPointerDown(PointerEventData eventData)
    {
	    if (!_isClicked)
	    {
			_isClicked = true;

			SoundsManager.PlaySound(ESoundName.CatPurr, 1f, 1f);
			SoundsManager.PlaySound(ESoundName.Money, 1f, 1f);
			
			_animator.ResetTrigger(ANIMATOR_TRIGGER_FORCENOCLICK);
			_animator.SetTrigger(ANIMATOR_TRIGGER_CLICKED);
		    FXManager.SpawnMoneyFX((Vector2)transform.position + Vector2.up * 0.5f);
		    MoneyManager.ChangeMoney(GameParameters.MoneyPerCat, false, true);
		    SatisfactionManager.AddCatSatisfaction();
		    DailyStatsManager.RegisterCatClicked();
		    GameStatsManager.RegisterCatClicked();
		    AchievementsManager.AddStatCats();
	    }
	    else
	    {
			SoundsManager.PlaySound(ESoundName.CatPurr, 1f, 1f);
		    _animator.ResetTrigger(ANIMATOR_TRIGGER_FORCENOCLICK);
		    _animator.SetTrigger(ANIMATOR_TRIGGER_CLICKEDAGAIN);
	    }

	    // Both branches restart the click clock, so every click replays the animation.
	    _unscaledAnimatorTime = 0f;
	    _animator.SetFloat(ANIMATOR_FLOAT_UNSCALEDTIME, _unscaledAnimatorTime);
	    RumbleManager.RumbleCat();
		CursorManager.PetCat();
    }
	
	
	private void UpdateClickAnimation()
	{
		// Once the animation time as finished, disable the cat's animator so click on it don't trigger again.
		if (_unscaledAnimatorTime < 1f)
		{
			_unscaledAnimatorTime += Time.unscaledDeltaTime;
			if (_unscaledAnimatorTime < 1f)
				_animator.SetFloat(ANIMATOR_FLOAT_UNSCALEDTIME, _unscaledAnimatorTime);
			else
				_animator.SetTrigger(ANIMATOR_TRIGGER_FORCENOCLICK);
		}
	}
}
