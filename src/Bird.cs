/*
 * Moves a spawned bird in two legs: toward a pause point, where it sits for _pauseTime seconds,
 * then on to an end point, where it destroys itself. Initialize must set both targets before the
 * first Update. Update runs the rest timer and the sitting animation, and Move does the travel and
 * switches legs.
 */
using UnityEngine;

public class Bird : MonoBehaviour
{
    private const string ANIMATOR_BOOL_ISSITTING = "IsSitting";

    [SerializeField] private float _speed = 5f;

    [SerializeField] private float _pauseTime = 2f;

    [SerializeField] private float _minDistanceToTarget = 0.1f;

    [SerializeField] private Animator _animator;

    private Vector3 _pausePoint;
    private Vector3 _endPoint;
    private float _pauseTimer;
    private bool _hasReachedPausePoint;

    public void Initialize(Vector3 pausePoint, Vector3 EndPoint)
    {
        _pausePoint = pausePoint;
        _endPoint = EndPoint;
        _pauseTimer = 0;
    }

    private void Update()
    {
        _animator.SetBool(ANIMATOR_BOOL_ISSITTING, _pauseTimer > 0f);
        if (_pauseTimer > 0f)
        {
            _pauseTimer -= Time.deltaTime;
            return;
        }

        Move();
    }

    private void Move()
    {
        var target = _hasReachedPausePoint ? _endPoint : _pausePoint;
        var direction = (target - transform.position).normalized;
        // The step is capped at the remaining distance, so a fast bird at a low frame rate lands
        // on its target instead of overshooting; distances use only x and y.
        var movement = Mathf.Min(Time.deltaTime * _speed, Vector2.Distance(target, transform.position)) * direction;

        transform.position += movement;

        if (Vector2.Distance(target, transform.position) <= _minDistanceToTarget)
        {
            if (!_hasReachedPausePoint)
            {
                _pauseTimer = _pauseTime;
                _hasReachedPausePoint = true;
            }
            else
                Destroy(gameObject);
        }
    }
}
