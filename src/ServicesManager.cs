/*
 * Tracks which services are active in a static dictionary keyed by service name. Initialize sets
 * each service listed in MissionParameters to inactive, LoadSave then overwrites entries from the
 * mission save, and PrepareSaveData writes every key back out. A service with no entry reads as
 * inactive.
 */
using System.Collections.Generic;

public class ServicesManager : Singleton<ServicesManager>
{
    private static readonly Dictionary<EServiceName, bool> _isServiceActive = new Dictionary<EServiceName, bool>();

    public static void Initialize()
    {
        // Clearing first drops entries from an earlier mission, since the dictionary is static.
        _isServiceActive.Clear();

        foreach (ServiceData serviceData in MissionParameters.ServicesData)
        {
            _isServiceActive[serviceData.Name] = false;
        }
    }

    #region Global    
    public static void LoadSave()
    {
        ServicesManagerSaveData servicesManagerSaveData = SaveManager.MissionSaveData.ServicesManagerSaveData;

        // Saved statuses are merged into the defaults. A saved service that is not in the current
        // list is added as a new key.
        if (servicesManagerSaveData.ServicesStatus != null)
        {
            foreach (ServiceStatusSaveData s in servicesManagerSaveData.ServicesStatus)
            {
                _isServiceActive[s.Service] = s.Status;
            }
        }
    }

    public static ServicesManagerSaveData PrepareSaveData()
    {
        ServicesManagerSaveData servicesManagerSaveData = new ServicesManagerSaveData
        {
            ServicesStatus = new List<ServiceStatusSaveData>()
        };

        foreach (EServiceName s in _isServiceActive.Keys)
        {
            ServiceStatusSaveData serviceStatusSaveData = new ServiceStatusSaveData
            {
                Service = s,
                Status = _isServiceActive[s]
            };

            servicesManagerSaveData.ServicesStatus.Add(serviceStatusSaveData);
        }

        return servicesManagerSaveData;
    }
    #endregion
    

    #region Internal
    public static void SetServiceStatus(EServiceName service, bool status)
    {
        // Adds the key if it is missing, so any service name can be set even before Initialize.
        _isServiceActive[service] = status;
    }
    #endregion


    #region Utilities

    public static bool IsServiceActive(EServiceName service)
    {
        return _isServiceActive.ContainsKey(service) && _isServiceActive[service];
    }
    #endregion
}
