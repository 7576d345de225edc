/*
 * Each time the object is enabled, it waits delayTime seconds, then returns the object to
 * ObjectPool if isPooling is set, or destroys it otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyPickup : MonoBehaviour
{
    public bool isPooling = false;
    public float delayTime = 1.5f;

    void OnEnable()
    {
        StartCoroutine(DestroyPickupDelay());
    }

    private IEnumerator DestroyPickupDelay()
    {
        yield return new WaitForSeconds(delayTime);
        if (isPooling)
        {
            ObjectPool.instance.PoolObject(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
