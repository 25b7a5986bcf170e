/*
 * Confirms or cancels the demolition of one building and shows its recycling gains. Both paths
 * clear the stored building and end the management of it.
 */
using UnityEngine;
using TMPro;

public class DemolitionWindow : MonoBehaviour
{
  [SerializeField] private TMP_Text _earningsText;

  private Building _building;
  
  public void Initialize(Building building)
  {
    _building = building;
    _earningsText.text = LocalizationManager.GetLocalizedSmartString("MONEY_AMOUNT", "Number", building.Data.RecyclingGains.ToString());
  }

  public void OnConfirmDemolition()
  {
    StreetManager.DestroyBuilding(_building);
    _building = null;
    ManagementManager.StopManagingBuilding();
  }
  
  public void OnCancelDemolition()
  {
    _building = null;
    ManagementManager.StopManagingBuilding();
  }
}
