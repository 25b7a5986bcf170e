/*
 * Copies the Toggle's isOn into the animator's Toggled bool each frame, whatever changed it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonToggle : MonoBehaviour
{
  [SerializeField] private Toggle _toggle;
  [SerializeField] private Animator _animator;

  private const string ANIMATOR_BOOL_TOGGLED = "Toggled";

  private void Update()
  {
    _animator.SetBool(ANIMATOR_BOOL_TOGGLED, _toggle.isOn);
  }
}
