/*
 * Spawns money and recycle effect prefabs under a canvas transform and places each one at the
 * given position.
 */
using UnityEngine;

/// <summary>
/// Spawn FX particles.
/// </summary>
public class FXManager : Singleton<FXManager>
{
    //Variables
    [Header("References")]
    [SerializeField]
    private Transform _canvasTransform;

    [Header("Prefabs")]
    [SerializeField]
    private GameObject _moneyFXPrefab;
    [SerializeField]
    private GameObject _recycleFXPrefab;

    //Methods
    public static void SpawnMoneyFX(Vector2 position)
    {
        // Position is set after parenting, on the world transform, so the parent's placement does
        // not offset it.
        GameObject fx = Instantiate(_instance._moneyFXPrefab, _instance._canvasTransform);
        fx.transform.position = position;
    }

    public static void SpawnRecycleFX(Vector2 position)
    {
        GameObject fx = Instantiate(_instance._recycleFXPrefab, _instance._canvasTransform);
        fx.transform.position = position;
    }
}
