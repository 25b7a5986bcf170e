/*
 * Public DestroySelf removes the whole GameObject this component is on.
 */
using UnityEngine;

public class SelfDestroyer : MonoBehaviour
{
    public void DestroySelf()
    {
        Destroy(gameObject);
    }
}
