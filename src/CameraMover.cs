/*
 * Moves an orthographic camera rig over an isometric street by cursor drag, screen-edge hovering
 * and movement input, and zooms it with the scroll wheel or zoom input, keeping the position
 * inside a diamond-shaped area around the street. LateUpdate drives everything: while unlocked it
 * runs the player paths and eases zoom back after a lock ends, and while locked it runs a timed
 * eased move toward a world point or Transform, then follows that target. MoveAndLock records the
 * zoom to return to and Unlock starts the zoom-back timer, so the two are called as a pair. Static
 * members all reach state through the shared _instance.
 */
using UnityEngine;
using UnityEngine.EventSystems;
// ReSharper disable ClassNeverInstantiated.Global

public class CameraMover : Singleton<CameraMover>
{
	public delegate void TriedToDragEventHandler();

	public delegate void CameraZoomChangedEventHandler();

	public static event TriedToDragEventHandler TriedToMoveEvent;

	public static event CameraZoomChangedEventHandler CameraZoomChangedEvent;

	/// <summary>
	/// Maps the orthographic size to 0 at _zoomMin (farthest out) and 1 at _zoomMax (closest); with
	/// the defaults, size 5 gives 1 - (5 - 3) / (15 - 3) ≈ 0.83. Without a camera it returns 0.
	/// </summary>
	public static float ZoomedRatio => _instance._camera != null ? 1 - (_instance._camera.orthographicSize - _instance._zoomMax) / (_instance._zoomMin - _instance._zoomMax) : 0;

	/// <summary>
	/// Current size relative to the default size, so size 7.5 with default 5 gives 1.5; without a
	/// camera it returns 1.
	/// </summary>
	public static float ZoomMultiplier => _instance._camera != null ? _instance._camera.orthographicSize / _instance._zoomDefault : 1;

	[SerializeField] private Vector3 _startingPosition = new Vector3(-3, 1, 0);

	[SerializeField] private float _borderMoveSpeed = 3;
	[SerializeField] private float _inputMoveSpeed = 6;
	/// <summary>
	/// The clamp values are in the rotated coordinates computed by ClampCamera, with up/down
	/// bounding the across-street value and the extra margin bounding the along-street value.
	/// </summary>
	[SerializeField] private float _isometricYClampUp = 5;
	[SerializeField] private float _isometricYClampDown = -3;
	[SerializeField] private float _isometricXExtra = 3;
	[Header("Border Move")]
	[SerializeField] private float _borderSize = 0.02f;
	[SerializeField] private float _angleSize = 0.25f;
	[Header("Auto Move")]
	[SerializeField] private AnimationCurve _autoMoveCurve;
	[SerializeField] private float _autoMoveTime = 1;
	[Header("Zoom")]
	[SerializeField] private float _zoomSpeed = 1;
	[SerializeField] private float _zoomScrollSpeed = 1;
	[SerializeField] private float _zoomDefault = 5;
	/// <summary>
	/// _zoomMax is the smallest orthographic size (closest zoom) and _zoomMin the largest, matching
	/// the order of Mathf.Clamp in ZoomWithInputs.
	/// </summary>
	[SerializeField] private float _zoomMax = 3;
	[SerializeField] private float _zoomMin = 15;
	[Header("Inner References")]
	[SerializeField] private Camera _camera;

	/// <summary>
	/// Slope of 1/sqrt(3), i.e. 30 degrees, the street axis of the isometric view; the perpendicular
	/// axis mirrors it.
	/// </summary>
	private readonly Vector2 _streetDirection = new Vector2(GameParameters.XY_RATIO, 1);
	private readonly Vector2 _perpendicularDirection = new Vector2(-GameParameters.XY_RATIO, 1);

	private bool _isLocked;
	/// <summary>
	/// Set by a lock that does not zoom, so the player can still zoom while the position is locked.
	/// </summary>
	private bool _canZoomBypassLock;
	/// <summary>
	/// Counts down from _autoMoveTime; while above zero a locked camera is still easing toward its
	/// target.
	/// </summary>
	private float _autoMoveTimer;
	private Vector3 _positionTarget;
	private Transform _transformTarget;
	private Vector3 _autoMoveStartPoint;
	private float _autoMoveStartZoom;
	/// <summary>
	/// Orthographic size from before the lock, which ZoomBack eases back to after Unlock.
	/// </summary>
	private float _autoMoveReturnZoom;
	private bool _shouldAutoMoveZoom;
	/// <summary>
	/// Set by Unlock and counted down by ZoomBack; any manual zoom sets it to 0, which cancels the
	/// zoom-back.
	/// </summary>
	private float _zoomBackTimer;
	private Vector3 _lastDragPosition;
	private bool _isDragging;


	/// <summary>
	/// Left and right presses both start a drag, and either release ends it.
	/// </summary>
	private void Start()
	{
		transform.position = _startingPosition;
		InputsManager.MouseClickDownEvent += OnMouseClickDown;
		InputsManager.MouseRightClickDownEvent += OnMouseClickDown;
		InputsManager.MouseClickUpEvent += OnMouseClickUp;
		InputsManager.MouseRightClickUpEvent += OnMouseClickUp;
	}

	private void OnDisable()
	{
		InputsManager.MouseClickDownEvent -= OnMouseClickDown;
		InputsManager.MouseRightClickDownEvent -= OnMouseClickDown;
		InputsManager.MouseClickUpEvent -= OnMouseClickUp;
		InputsManager.MouseRightClickUpEvent -= OnMouseClickUp;
	}

	private void LateUpdate()
	{
		// Zooming is allowed when unlocked or when the lock allows it, and only while no dialogue,
		// daily report, intro/outro or big panel is showing.
		if (!_isLocked || _canZoomBypassLock)
		{
			if (!DialogueManager.IsShowingDialogue && GameManager.GameState != EGameState.DailyReport && !IntroOutroManager.IsShowingSomething && !HUDManager.HasBigPanelOpened)
			{
				ZoomWithInputs();
			}
		}

		if (!_isLocked)
		{
			// An active drag goes on even while one of those screens is showing; border and input
			// movement do not.
			if (_isDragging)
			{
				MoveWithDrag();
			}
			else if (!DialogueManager.IsShowingDialogue && GameManager.GameState != EGameState.DailyReport && !IntroOutroManager.IsShowingSomething && !HUDManager.HasBigPanelOpened)
			{
				MoveWithBorders();
				MoveWithInputs();
			}

			if (_zoomBackTimer > 0)
			{
				ZoomBack();
			}
		}
		else
		{
			// Locked: ease toward the target until the timer runs out, then follow the target
			// exactly every frame.
			if (_autoMoveTimer > 0)
			{
				AutoMove();
			}
			else
			{
				StickToTarget();
			}
		}
	}

	private void AutoMove()
	{
		// Unscaled time keeps the move running when the time scale is zero.
		_autoMoveTimer -= Time.unscaledDeltaTime;

		Vector3 target = _transformTarget != null ? _transformTarget.position : _positionTarget;
		// Progress (_autoMoveTime - _autoMoveTimer) / _autoMoveTime runs from 0 to 1 and is shaped
		// by the curve; with a 1 s move and 0.25 s elapsed the curve is sampled at 0.25. The
		// target is read each frame, so a moving Transform is tracked.
		transform.position = _autoMoveStartPoint + (target - _autoMoveStartPoint) * _autoMoveCurve.Evaluate((_autoMoveTime - _autoMoveTimer) / _autoMoveTime);

		if (_shouldAutoMoveZoom)
		{
			// Zoom eases from the size at lock time to _zoomDefault on the same curve, and
			// listeners and ambiance are refreshed every frame of the move.
			_camera.orthographicSize = _autoMoveStartZoom + (_zoomDefault - _autoMoveStartZoom) * _autoMoveCurve.Evaluate((_autoMoveTime - _autoMoveTimer) / _autoMoveTime);
			CameraZoomChangedEvent?.Invoke();
			MusicManager.RefreshDaytimeAmbiance();
		}
	}

	private void StickToTarget()
	{
		transform.position = _transformTarget != null ? _transformTarget.position : _positionTarget;
	}

	/// <summary>
	/// Eases from _zoomDefault, not from the current size, back to _autoMoveReturnZoom over
	/// _autoMoveTime; nothing changes when the last lock did not zoom.
	/// </summary>
	private void ZoomBack()
	{
		_zoomBackTimer -= Time.unscaledDeltaTime;

		if (_shouldAutoMoveZoom)
		{
			_camera.orthographicSize = _zoomDefault + (_autoMoveReturnZoom - _zoomDefault) * _autoMoveCurve.Evaluate((_autoMoveTime - _zoomBackTimer) / _autoMoveTime);
			CameraZoomChangedEvent?.Invoke();
			MusicManager.RefreshDaytimeAmbiance();
		}
	}

	public static void MoveAndLock(Vector2 targetWorldPosition, bool shouldZoom = true)
	{
		// The Vector2 becomes a Vector3 with z = 0. A Transform target, while still set, takes
		// precedence over this point until Unlock clears it.
		_instance._positionTarget = targetWorldPosition;
		_instance.MoveAndLock(shouldZoom);
	}

	public static void MoveAndLock(Transform targetTransform, bool shouldZoom = true)
	{
		// A repeated call for the same Transform while already locked is ignored, so the eased
		// move does not restart.
		if (!_instance._isLocked || targetTransform != _instance._transformTarget)
		{
			_instance._transformTarget = targetTransform;
			_instance.MoveAndLock(shouldZoom);
		}
	}

	private void MoveAndLock(bool shouldZoom)
	{
		// The return zoom is captured only on the first lock with no zoom-back pending. For
		// example, the player is at size 12 and locks: 12 is stored, and a second lock or a relock
		// during zoom-back keeps 12.
		if (shouldZoom && _zoomBackTimer <= 0 && !_isLocked)
		{
			_autoMoveReturnZoom = _camera.orthographicSize;
		}

		Lock();
		_autoMoveTimer = _autoMoveTime;
		_autoMoveStartPoint = transform.position;
		_autoMoveStartZoom = _camera.orthographicSize;
		_shouldAutoMoveZoom = shouldZoom;
		// A lock without zoom hands zoom control back to the player.
		_canZoomBypassLock = !shouldZoom;
	}

	public static void Lock()
	{
		_instance._isLocked = true;
	}

	public static void Unlock()
	{
		// Unlock does nothing when not locked; otherwise it drops the Transform target and starts
		// the zoom-back over _autoMoveTime.
		if (_instance._isLocked)
		{
			_instance._transformTarget = null;
			_instance._isLocked = false;
			_instance._zoomBackTimer = _instance._autoMoveTime;
		}
	}

	private void MoveWithDrag()
	{
		Vector3 dragPosition = Camera.main.ScreenToWorldPoint(CursorManager.CursorPosition);
		// Moving by the world distance between the last and current cursor points keeps the
		// grabbed world point under the cursor.
		Vector3 diff = _lastDragPosition - dragPosition;
		transform.Translate(diff);

		ClampCamera();

		// Resampled after the move, because translating the camera changes which world point lies
		// under the same screen position.
		_lastDragPosition = Camera.main.ScreenToWorldPoint(CursorManager.CursorPosition);
	}

	private void MoveWithBorders()
	{
		// Cursor position normalized to 0..1 across the screen.
		Vector2 screenPosition = new Vector2(CursorManager.CursorPosition.x / Screen.width, CursorManager.CursorPosition.y / Screen.height);
		Vector2 moveDirection = Vector2.zero;

		// Corners are tested before plain edges. For example, with the defaults, a cursor at
		// (0.01, 0.1) is in the bottom-left corner and moves back along the street axis; top-right
		// moves forward, top-left moves along the perpendicular axis and bottom-right moves
		// against it.
		if (((screenPosition.x <= _borderSize) && (screenPosition.y <= _angleSize)) || ((screenPosition.y <= _borderSize) && (screenPosition.x <= _angleSize)))
		{
			moveDirection = _borderMoveSpeed * Time.unscaledDeltaTime * -_streetDirection;
		}
		else if (((screenPosition.x >= 1f - _borderSize) && (screenPosition.y >= 1f - _angleSize)) || ((screenPosition.y >= 1f - _borderSize) && (screenPosition.x >= 1f - _angleSize)))
		{
			moveDirection = _borderMoveSpeed * Time.unscaledDeltaTime * _streetDirection;
		}
		else if (((screenPosition.x <= _borderSize) && (screenPosition.y >= 1f - _angleSize)) || ((screenPosition.y >= 1f - _borderSize) && (screenPosition.x <= _angleSize)))
		{
			moveDirection = _borderMoveSpeed * Time.unscaledDeltaTime * _perpendicularDirection;
		}
		else if (((screenPosition.x >= 1f - _borderSize) && (screenPosition.y <= _angleSize)) || ((screenPosition.y <= _borderSize) && (screenPosition.x >= 1f - _angleSize)))
		{
			moveDirection = _borderMoveSpeed * Time.unscaledDeltaTime * -_perpendicularDirection;
		}
		else if (screenPosition.x <= _borderSize)
		{
			// Plain edges move along screen axes at twice _borderMoveSpeed.
			moveDirection = _borderMoveSpeed * Time.unscaledDeltaTime * 2 * Vector2.left;
		}
		else if (screenPosition.x >= 1f - _borderSize)
		{
			moveDirection = _borderMoveSpeed * Time.unscaledDeltaTime * 2 * Vector2.right;
		}
		else if (screenPosition.y <= _borderSize)
		{
			moveDirection = _borderMoveSpeed * Time.unscaledDeltaTime * 2 * Vector2.down;
		}
		else if (screenPosition.y >= 1f - _borderSize)
		{
			moveDirection = _borderMoveSpeed * Time.unscaledDeltaTime * 2 * Vector2.up;
		}

		transform.Translate(moveDirection);

		ClampCamera();
	}

	private void MoveWithInputs()
	{
		if (_isLocked || _isDragging || DialogueManager.IsShowingDialogue || GameManager.GameState == EGameState.DailyReport || IntroOutroManager.IsShowingSomething || HUDManager.HasBigPanelOpened)
			return;

		// Movement input scaled by speed and unscaled frame time, so it works at any time scale.
		Vector2 moveDirection = _inputMoveSpeed * Time.unscaledDeltaTime * InputsManager.PlayerMoveValue;
		transform.Translate(moveDirection);

		ClampCamera();
	}

	private void ClampCamera()
	{
		// Rotates the position into street coordinates. A move of k along _perpendicularDirection
		// changes acrossStreet by 2k and leaves alongStreet unchanged, and a move along
		// _streetDirection does the reverse; halving the excess therefore puts the value exactly
		// on the bound. For example, acrossStreet 7 with bound 5 gives k = -1.
		float alongStreet = transform.position.y + transform.position.x / GameParameters.XY_RATIO;
		float acrossStreet = transform.position.y - transform.position.x / GameParameters.XY_RATIO;

		if (acrossStreet > _isometricYClampUp)
		{
			transform.Translate((_isometricYClampUp - acrossStreet) / 2 * _perpendicularDirection);
		}
		else if (acrossStreet < _isometricYClampDown)
		{
			transform.Translate((_isometricYClampDown - acrossStreet) / 2 * _perpendicularDirection);
		}

		if (alongStreet > _isometricXExtra)
		{
			transform.Translate((_isometricXExtra - alongStreet) / 2 * _streetDirection);
		}
		else if (-alongStreet > StreetManager.TotalBuildingWidth + _isometricXExtra + 2)
		{
			transform.Translate((-(StreetManager.TotalBuildingWidth + _isometricXExtra + 2) - alongStreet) / 2 * _streetDirection);
		}
	}

	private void ZoomWithInputs()
	{
		// Scroll takes precedence over zoom input in the same frame. A scroll notch is a fixed
		// step (size 5, scroll +1, speed 1 gives 4), while zoom input is scaled by unscaled frame
		// time; both are clamped to [_zoomMax, _zoomMin].
		if (Mathf.Abs(Input.mouseScrollDelta.y) > 0)
		{
			_camera.orthographicSize = Mathf.Clamp(_camera.orthographicSize - Input.mouseScrollDelta.y * _zoomScrollSpeed, _zoomMax, _zoomMin);
			CameraZoomChangedEvent?.Invoke();
			MusicManager.RefreshDaytimeAmbiance();

			_instance._zoomBackTimer = 0;
		}
		else if (InputsManager.PlayerZoomValue != 0)
		{
			_camera.orthographicSize = Mathf.Clamp(_camera.orthographicSize - InputsManager.PlayerZoomValue * Time.unscaledDeltaTime * _zoomSpeed, _zoomMax, _zoomMin);
			CameraZoomChangedEvent?.Invoke();
			MusicManager.RefreshDaytimeAmbiance();
			
			_instance._zoomBackTimer = 0;
		}
	}

	/// <summary>
	/// Waiting until the end of the frame lets the EventSystem register the pointer first, so a
	/// press that lands on UI does not start a drag; TriedToMoveEvent fires only when a drag
	/// actually begins.
	/// </summary>
	private System.Collections.IEnumerator StartDraggingAtEndOfFrame()
	{
		yield return new WaitForEndOfFrame();

		if (!EventSystem.current.IsPointerOverGameObject())
		{
			_isDragging = true;
			_lastDragPosition = Camera.main.ScreenToWorldPoint(CursorManager.CursorPosition);
			TriedToMoveEvent?.Invoke();
		}
	}

	private void OnMouseClickDown()
	{
		StartCoroutine(StartDraggingAtEndOfFrame());
	}

	private void OnMouseClickUp()
	{
		_isDragging = false;
	}
}
