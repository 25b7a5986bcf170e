/*
 * Spawns a random bird prefab at random intervals, aimed at one of the perch transforms kept in a
 * static list. AddBirdPoint and RemoveBirdPoint fill and empty that list. Initialize clears it and
 * zeroes the timer, so the next Update spawns at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class BirdsManager : Singleton<BirdsManager>
{
    [SerializeField] private float _birdTimeMin = 5f;

    [SerializeField] private float _birdTimeMax = 30f;

    [SerializeField] private Bird[] _birdPrefabs;

    private static readonly List<Transform> _birdPoints = new();

    private float _timer;

    public static void Initialize()
    {
        _birdPoints.Clear();
        _instance._timer = 0f;
    }

    public static void AddBirdPoint(Transform birdPoint)
    {
        _birdPoints.Add(birdPoint);
    }

    public static void RemoveBirdPoint(Transform birdPoint)
    {
        _birdPoints.Remove(birdPoint);
    }

    private void Update()
    {
        _timer -= Time.deltaTime;
        if (_timer <= 0f)
        {
            SpawnBird();
            _timer = Random.Range(_birdTimeMin, _birdTimeMax);
        }
    }

    private void SpawnBird()
    {
        if (_birdPoints.Count == 0)
            return;

        var birdPointPosition = _birdPoints[Random.Range(0, _birdPoints.Count)].position;

        var spawnPoint = new Vector3
        {
            x = StreetManager.NextBuildingPosition.x - 30f,
        };
        // Spawn and end points lie on a line of slope 1/sqrt(3) through the perch, with z left at
        // 0. For example, perch (0,0) and NextBuildingPosition.x 10 give a spawn at (-20, -11.55)
        // and an end at (20, 11.55).
        spawnPoint.y = birdPointPosition.y - (birdPointPosition.x - spawnPoint.x) / Mathf.Sqrt(3);

        var endPoint = new Vector3 { x = 20 };
        endPoint.y = birdPointPosition.y + (endPoint.x - birdPointPosition.x) / Mathf.Sqrt(3);

        var bird = Instantiate(_birdPrefabs[Random.Range(0, _birdPrefabs.Length)], transform);
        bird.transform.position = spawnPoint;
        bird.Initialize(birdPointPosition, endPoint);
    }
}
