/*
 * Binds one toggle to a service. When GameData lacks the service, the toggle is locked both by
 * interactability and by the animator's Locked bool. Turning it on tells the window to switch to
 * that service.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServiceToggle : MonoBehaviour
{
    #region Fields

    [SerializeField] private EServiceName _service = default;
    [SerializeField] private Toggle _toggle = null;
    [SerializeField] private ServiceManagementWindow _window = null;

    [SerializeField] private Animator _animator = null;

    #endregion
    #region Properties

    public EServiceName Service => _service;

    #endregion
    #region Methods

    private const string ANIMATOR_BOOL_LOCKED = "Locked";

    public void RefreshInteractable()
    {
        _toggle.interactable = GameData.HasService(_service);
        _animator.SetBool(ANIMATOR_BOOL_LOCKED, !GameData.HasService(_service));
    }
    public void SetToggleOnWithoutNotify(bool status)
    {
        _toggle.SetIsOnWithoutNotify(status);
    }

    #endregion
    #region Listeners

    public void OnToggleClicked(bool status)
    {
        // A call with false, made when the toggle switches off, is ignored, so only the newly
        // selected toggle changes the window.
        if (status)
        {
            _window.ChangeService(_service);
        }
    }

    #endregion
}
