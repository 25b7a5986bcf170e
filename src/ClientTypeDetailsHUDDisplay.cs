/*
 * Builds one small display per existing client type when the mission has several client types, and
 * hides itself otherwise. Refresh then asks each display to update its count.
 */
using System.Collections.Generic;

using UnityEngine;

public class ClientTypeDetailsHUDDisplay : MonoBehaviour
{
  [SerializeField] private Transform _clientTypesHolder;
  [SerializeField] private ClientTypeInlineSmall _clientTypeDisplayPrefab;

  private readonly List<ClientTypeInlineSmall> _clientTypeDisplays = new();
  
  public void Initialize()
  {
    // In a single-type mission the list stays empty, so Refresh does nothing.
    _clientTypeDisplays.Clear();
    
    if (MissionParameters.IsMultipleClientTypes)
    {
      gameObject.SetActive(true);

      foreach (EClientType clientType in GameData.ExistingClientTypes)
      {
        ClientTypeInlineSmall newClientTypeDisplay = Instantiate(_clientTypeDisplayPrefab, _clientTypesHolder);
    
        newClientTypeDisplay.Initialize(GameData.GetClientTypeData(clientType));
    
        _clientTypeDisplays.Add(newClientTypeDisplay);
      }
    }
    else
    {
      gameObject.SetActive(false);
    }

   
  }
  
  /// <summary>
  /// Meant to follow Initialize. Each display reads its count from StreetManager itself.
  /// </summary>
  public void Refresh()
  {
    foreach (ClientTypeInlineSmall clientTypeDisplay in _clientTypeDisplays)
    {
      clientTypeDisplay.Refresh();
    }
  }
}
