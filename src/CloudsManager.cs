/*
 * Spawns clouds at a fixed interval with a random prefab, scale and speed, and parents them under
 * this object. Start places one slow cloud at once. Because the timer starts at zero, Update
 * spawns another cloud on the first frame and then one every _cloudTimer seconds.
 */
using UnityEngine;

public class CloudsManager : MonoBehaviour
{
    [SerializeField] private float _cloudTimer = 2f;

    [SerializeField] private float _cloudScaleMin = 0.5f;

    [SerializeField] private float _cloudScaleMax = 1f;

    [SerializeField] private float _cloudYMin = 0f;

    [SerializeField] private float _cloudYMax = 5f;

    [SerializeField] private float _cloudSpeedMin = 5f;

    [SerializeField] private float _cloudSpeedMax = 5f;

    [SerializeField] private Cloud[] _cloudPrefabs;

    private float _timer;


    private void Start()
    {
        var scale = Random.Range(_cloudScaleMin, _cloudScaleMax) * Vector3.one;

        var cloud = Instantiate(_cloudPrefabs[Random.Range(0, _cloudPrefabs.Length)], transform);
        cloud.transform.localScale = scale;
        cloud.transform.position = new Vector3(-15f, 0f, 0);
        cloud.Initialize(0.25f);
    }

    private void Update()
    {
        _timer -= Time.deltaTime;
        if (_timer <= 0f)
        {
            SpawnCloud();
            _timer = _cloudTimer;
        }
    }

    private void SpawnCloud()
    {
        var scale = Random.Range(_cloudScaleMin, _cloudScaleMax) * Vector3.one;

        var xPosition = StreetManager.NextBuildingPosition.x - 30f;
        // Height follows the line y = x/sqrt(3) plus a random offset, so clouds sit in a band
        // above the slope they drift along. For example, x -20 gives y from about -11.55 to -6.55
        // with the default range.
        var yPosition = xPosition / Mathf.Sqrt(3) + Random.Range(_cloudYMin, _cloudYMax);

        var speed = Random.Range(_cloudSpeedMin, _cloudSpeedMax);

        var cloud = Instantiate(_cloudPrefabs[Random.Range(0, _cloudPrefabs.Length)], transform);
        cloud.transform.localScale = scale;
        cloud.transform.position = new Vector3(xPosition, yPosition, 0);
        cloud.Initialize(speed);
    }
}
