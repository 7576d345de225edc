/*
 * Spins the object every frame at speed degrees per second, about its local forward axis, or about
 * local up when isLightning is set.
 */
using UnityEngine;

public class RotateCoin : MonoBehaviour
{
    public float speed = 150f;

    public bool isLightning = false;

    void Update()
    {
        if (!isLightning)
            transform.Rotate(Vector3.forward * Time.deltaTime * speed);
        else
            transform.Rotate(Vector3.up * Time.deltaTime * speed);
    }
}
