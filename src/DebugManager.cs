using UnityEngine;

/// <summary>
/// Inject specific keyboard inputs that only works in debug mode.
/// </summary>
public class DebugManager : MonoBehaviour {
    /// <summary>
    /// Empty in this build; no debug keys are handled.
    /// </summary>
    void Update() {
    }
}
