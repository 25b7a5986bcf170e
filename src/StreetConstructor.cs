/*
 * Lays the street pavement as a diagonal row of random parts whose count follows the total
 * building width. Street elements and cat entries are spawned for each pavement index the first
 * time it is reached. Initialize resets the counters, schedules the random elements, picks the
 * sprites for the mission's pavement color and registers the initial bird points, so it needs to
 * run before ConstructNeededPavement. When the pavement shrinks, its elements stay in
 * _streetElements and are only hidden, so growing back reuses them. GetCatEntries returns only the
 * entries within the current length.
 */
using System.Collections.Generic;
using UnityEngine;

public class StreetConstructor : MonoBehaviour 
{
  [SerializeField] private StreetPavementGroup[] _streetPavementGroups;
  
  // Pavement
  [SerializeField] private Transform _pavementPartsHolder;
  [SerializeField] private GameObject _pavementEnd;
  [Header("Pavement")]
  [SerializeField] private float _pavementWidth = 1;
  [SerializeField] private SpriteRenderer _pavementStartRenderer;
  [SerializeField] private SpriteRenderer _pavementEndRenderer;
  
  // Cat Entries
  [Header("Cat entries")]
  [SerializeField] private Transform _catEntriesHolder;
  [SerializeField] private GameObject _catEntryPrefab;
  [SerializeField] private int _catEntryIndexFirst = 1;
  [SerializeField] private int _catEntryIndexInterval = 2;
  
  // Bird Points
  [Header("Bird Points")]
  [SerializeField] private Transform[] _initialBirdPoints;
  
  // Elements
  [Header("Elements")]
  [SerializeField] private Transform _elementsHolder;

  [SerializeField] private StreetElementRegular[] _elementsRegular;
  [SerializeField] private StreetElementRandom[] _elementsRandom;

  // Pavement parts that will be chosen randomly for each pavement added
  private SpriteRenderer[] _possiblePavementParts;

  // Number of pavement parts on the current street
  private int _pavementCount;
  /// <summary>
  /// Maps each pavement index to the elements spawned for it. Entries are never removed, only
  /// hidden.
  /// </summary>
  private readonly Dictionary<int, List<GameObject>> _streetElements = new();
  /// <summary>
  /// Maps each cat entry object to the pavement index it was spawned at.
  /// </summary>
  private readonly Dictionary<GameObject, int> _catEntries = new();

  public void Initialize()
  {
    _streetElements.Clear();
    _catEntries.Clear();
    
    _pavementCount = 0;

    for (int i = 0; i < _elementsRandom.Length; i++)
    {
      // Integer Random.Range excludes its maximum, hence the +1: a minimum of 2 and a maximum of 4
      // give a first position of 2, 3 or 4.
      _elementsRandom[i].NextPosition = Random.Range(_elementsRandom[i].MinFirstPosition, _elementsRandom[i].MaxFirstPosition+1);
    }

    foreach (StreetPavementGroup group in _streetPavementGroups)
    {
      // If several groups share the mission color, the last matching group wins.
      if (group.Color == MissionParameters.PavementColor)
      {
        _pavementStartRenderer.sprite = group.SpriteStart;
        _pavementEndRenderer.sprite = group.SpriteEnd;
        _possiblePavementParts = group._possibleParts;
      }
    }

    foreach (Transform point in _initialBirdPoints)
    {
      BirdsManager.AddBirdPoint(point);
    }
  }

  public void ConstructNeededPavement()
  {
    // The start and end pieces count as two. A width of 5.2 needs 6 pieces: with 1 part placed, 3
    // are current, so 3 more are added.
    int neededPavementCount = Mathf.CeilToInt(StreetManager.TotalBuildingWidth);
    int currentPavementCount = 2 + _pavementCount;

    if (neededPavementCount > currentPavementCount)
    {
      for (int i = 0; i < neededPavementCount - currentPavementCount; i++)
      {
        AddPavementPart();
      }
    }
    else if (neededPavementCount < currentPavementCount)
    {
      for (int i = 0; i < currentPavementCount - neededPavementCount; i++)
      {
        RemovePavementPart();
      }
    }
    
    // Runs even when the count did not change, so the shown elements match the current length.
    RefreshStreetElements();
  }
  
  private void AddPavementPart()
  {
    // Choose which part to instantiate
    SpriteRenderer prefab = _possiblePavementParts[Random.Range(0, _possiblePavementParts.Length)];
    
    SpriteRenderer spawned = Instantiate(prefab, _pavementPartsHolder);
    
    // Each new part takes the end piece's spot, and the end then moves down and left by the width
    // along x and width/√3 along y, a 30-degree slope.
    spawned.transform.position = _pavementEnd.transform.position;
    // The sorting order equals the part's index, so later parts draw above earlier ones.
    spawned.sortingOrder = _pavementCount;
    _pavementCount += 1;
    _pavementEnd.transform.position -= new Vector3(_pavementWidth, _pavementWidth / Mathf.Sqrt(3), 0);
    
    // The count was already incremented, so elements are keyed by the new count: the first part
    // gets index 1.
    AddStreetElements(spawned.transform.position);
  }

  private void RemovePavementPart()
  {
    if (_pavementCount > 0)
    {
      // The holder's children are expected to be the pavement parts in creation order. The index
      // comes from _pavementCount rather than childCount, so several removals in one frame still
      // pick different children although Destroy is deferred.
      Destroy(_pavementPartsHolder.GetChild(_pavementCount - 1).gameObject);
      _pavementCount -= 1;
      
      _pavementEnd.transform.position += new Vector3(_pavementWidth, _pavementWidth / Mathf.Sqrt(3), 0);
    }
  }

  private void AddStreetElements(Vector2 position)
  {
    // An index that was already populated keeps its earlier elements.
    if (_streetElements.ContainsKey(_pavementCount))
    {
      return;
    }
    
    _streetElements[_pavementCount] = new List<GameObject>();

    // Cat entries go on every interval-th index from the first, e.g. first 1 and interval 2 gives
    // 1, 3, 5; indices below the first get none.
    if (_pavementCount >= _catEntryIndexFirst && (_pavementCount - _catEntryIndexFirst) % _catEntryIndexInterval == 0)
    {
      GameObject spawnedCatEntry = Instantiate(_catEntryPrefab, _catEntriesHolder);
      spawnedCatEntry.transform.position = (Vector2) spawnedCatEntry.transform.position + position;

      _catEntries[spawnedCatEntry] = _pavementCount;
    }

    foreach (StreetElementRegular currentElement in _elementsRegular)
    {
      // Regular elements use the same first-plus-multiple rule as cat entries, with FirstPosition
      // and Frequency.
      if (_pavementCount >= currentElement.FirstPosition && (_pavementCount - currentElement.FirstPosition) % currentElement.Frequency == 0)
      {
        // Trees, decorations and electric poles spawn only in the variant the mission selects;
        // other elements pass all three checks.
        if (
            !currentElement.IsTree 
            || (currentElement.IsTree && (currentElement.TreeColor == MissionParameters.TreeColor))
           )
        {
          if (
              !currentElement.IsDecoration
              || (currentElement.IsDecoration && (currentElement.DecorationType == MissionParameters.DecorationType))
             )
          {
            if (
                !currentElement.IsElectricPole 
                || (currentElement.IsElectricPole && (currentElement.ElectricPoleType == MissionParameters.ElectricPoleType))
               )
            {
              GameObject prefab = currentElement.Prefabs[Random.Range(0, currentElement.Prefabs.Length)];
              GameObject spawned = Instantiate(prefab, _elementsHolder);
              spawned.transform.position = position;

              StreetElementSpritesOrderer spritesOrderer = spawned.GetComponent<StreetElementSpritesOrderer>();

              if (spritesOrderer != null)
              {
                // Sorting is fixed from the position just set, before the object is hidden.
                spritesOrderer.Initialize();
              }

              // Spawned hidden; RefreshStreetElements shows it.
              spawned.SetActive(false);

              _streetElements[_pavementCount].Add(spawned);
            }
          }
        }
      }
    }

    for (int i = 0; i < _elementsRandom.Length; i++)
    {
      StreetElementRandom currentElement = _elementsRandom[i];

      // A random element spawns once the count reaches its next position. The next position is
      // then pushed forward by MinFrequency to MaxFrequency, both inclusive.
      if(_pavementCount >= currentElement.NextPosition)
      {
        GameObject prefab = currentElement.Prefabs[Random.Range(0, currentElement.Prefabs.Length)];
        GameObject spawned = Instantiate(prefab, _elementsHolder);
      
        spawned.transform.position = position;

        StreetElementSpritesOrderer spritesOrderer = spawned.GetComponent<StreetElementSpritesOrderer>();

        if (spritesOrderer != null)
        {
          spritesOrderer.Initialize();
        }

        spawned.SetActive(false);
      
        _streetElements[_pavementCount].Add(spawned);

        _elementsRandom[i].NextPosition += Random.Range(currentElement.MinFrequency, currentElement.MaxFrequency+1);
      }
    }
  }

  public void RefreshStreetElements()
  {
    // Elements
    foreach(KeyValuePair<int, List<GameObject>> item in _streetElements)
    {
      foreach(GameObject go in item.Value)
      {
        // Indices above the current count are hidden. An element shown again after the pavement
        // regrows runs StreetElement's OnEnable again.
        if(item.Key > _pavementCount)
        {
          go.SetActive(false);
        }        
        else if (!go.activeSelf)
        {
          go.SetActive(true);
        }
      }
    }
  }

  public List<Transform> GetCatEntries()
  {
    List<Transform> newCatEntries = new();

    foreach (KeyValuePair<GameObject, int> catEntry in _catEntries)
    {
      // Entries on removed pavement stay in the dictionary but are left out. A new list is built
      // on each call.
      if (catEntry.Value <= _pavementCount)
      {
        newCatEntries.Add(catEntry.Key.transform);
      }
    }

    return newCatEntries;
  }
}
