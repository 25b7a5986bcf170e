/*
 * Registers its bird points with BirdsManager while the object is active and removes them when it
 * is disabled, so hidden street elements offer no bird points.
 */
using UnityEngine;

public class StreetElement : MonoBehaviour
{ 
  [Header("Bird Points")]
  [SerializeField] private Transform[] _birdPoints;
  
  private void OnEnable()
  {
    if (_birdPoints != null)
    {
      foreach (Transform point in _birdPoints)
      {
        BirdsManager.AddBirdPoint(point);
      }
    }
  }
  
  private void OnDisable()
  {
    if (_birdPoints != null)
    {
      foreach (Transform point in _birdPoints)
      {
        BirdsManager.RemoveBirdPoint(point);
      }
    }
  }
}
