/*
 * Drops leaf instances under this object at random intervals between _timeMin and _timeMax
 * seconds; Start also delays the first leaf by a random amount.
 */
using UnityEngine;

public class LeavesSpanwner : MonoBehaviour
{
    [SerializeField] private GameObject _leafPrefab;

    [SerializeField] private float _width = 0.8f;

    [SerializeField] private float _timeMin = 10f;

    [SerializeField] private float _timeMax = 30f;

    private float _timer;

    private void Start()
    {
        _timer = Random.Range(_timeMin, _timeMax);
    }

    private void Update()
    {
        _timer -= Time.deltaTime;

        if (_timer <= 0f)
        {
            var go = Instantiate(_leafPrefab, transform);
            // Each leaf appears at a random horizontal offset within ±_width of the spawner, at
            // its height.
            go.transform.localPosition = new Vector2(Random.Range(-_width, _width), 0f);

            _timer = Random.Range(_timeMin, _timeMax);
        }
    }
}
