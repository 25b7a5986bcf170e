/*
 * Hands out its fallback positions in turn and wraps to the first after the last: with three
 * positions, calls return positions 0, 1, 2, 0.
 */
using UnityEngine;

public class TrashPusher : MonoBehaviour
{
  [SerializeField] private Transform[] _fallbackPositions;

  private int _nextIndex;
  
  public Vector3 GetNewPosition()
  {
    Vector3 returnPosition = _fallbackPositions[_nextIndex].position;
    
    _nextIndex++;

    if (_nextIndex >= _fallbackPositions.Length)
    {
      _nextIndex = 0;
    }

    return returnPosition;
  }
}
