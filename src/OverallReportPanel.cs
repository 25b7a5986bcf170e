/*
 * Groups the objectives, main info and activities sections of the overall report. Initialize
 * builds the objective rows and must come before Refresh, which updates all three sections.
 */
using UnityEngine;

public class OverallReportPanel : MonoBehaviour
{
    [SerializeField] private ObjectivesPanel _objectivesPanel;
    [SerializeField] private MainInfoReport _mainInfoReport;
    [SerializeField] private ActivitiesReport _activitiesReport;

    public void Initialize()
    {
        _objectivesPanel.Initialize();
    }

    public void Refresh()
    {
        _mainInfoReport.Refresh();
        _objectivesPanel.Refresh();
        _activitiesReport.Refresh();
    }
}
