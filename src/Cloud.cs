/*
 * Drifts a cloud up and to the right along (sqrt(3), 1) at the speed passed to Initialize, and
 * destroys it once x reaches 20.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    private float _speed;

    public void Initialize(float speed)
    {
        _speed = speed;
    }

    private void Update()
    {
        transform.position += Time.deltaTime * _speed * new Vector3(Mathf.Sqrt(3), 1, 0);

        if (transform.position.x >= 20)
            Destroy(gameObject);
    }
}
