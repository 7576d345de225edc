/*
 * Pre-creates inactive copies of each prefab and recycles them, matching objects to prefabs by
 * name. Awake sets the static instance and fills one list per prefab index. GetObjectForType hands
 * out the most recently pooled copy, or a new one, and PoolObject hides and reparents returned
 * objects.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive copies of each prefab under this object and hands them out by the prefab's name.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    public static ObjectPool instance;

    public GameObject[] objectPrefabs;
    public int[] amountToBuffer;
    public int defaultBufferAmount = 3;

    private List<GameObject>[] _pooledObjects;

    void Awake()
    {
        instance = this;
        _pooledObjects = new List<GameObject>[objectPrefabs.Length];

        for (int i = 0; i < objectPrefabs.Length; i++)
        {
            _pooledObjects[i] = new List<GameObject>();
            // amountToBuffer lines up with objectPrefabs by index. With five prefabs and three
            // amounts, the last two prefabs get defaultBufferAmount each.
            int amount = i < amountToBuffer.Length ? amountToBuffer[i] : defaultBufferAmount;

            for (int n = 0; n < amount; n++)
            {
                PoolObject(NewCopy(i));
            }
        }
    }

    public GameObject GetObjectForType(string objectType, bool onlyPooled)
    {
        for (int i = 0; i < objectPrefabs.Length; i++)
        {
            if (objectPrefabs[i].name != objectType)
            {
                continue;
            }

            List<GameObject> pooled = _pooledObjects[i];

            if (pooled.Count > 0)
            {
                // Taking from the end keeps removal cheap. The object is unparented and activated
                // before it is returned.
                GameObject obj = pooled[pooled.Count - 1];
                pooled.RemoveAt(pooled.Count - 1);
                obj.transform.parent = null;
                obj.SetActive(true);
                return obj;
            }

            // When the list is empty, onlyPooled gives null, otherwise a fresh copy that is not in
            // the pool. An unknown name falls through to null below.
            return onlyPooled ? null : NewCopy(i);
        }

        return null;
    }

    public void PoolObject(GameObject obj)
    {
        for (int i = 0; i < objectPrefabs.Length; i++)
        {
            // An object whose name matches no prefab is left untouched, still active and where it
            // was.
            if (objectPrefabs[i].name == obj.name)
            {
                obj.SetActive(false);
                obj.transform.parent = transform;
                _pooledObjects[i].Add(obj);
                return;
            }
        }
    }

    private GameObject NewCopy(int index)
    {
        GameObject obj = Instantiate(objectPrefabs[index]);
        // Instantiate adds "(Clone)" to the name. Resetting the name keeps the name matching in
        // PoolObject working.
        obj.name = objectPrefabs[index].name;
        return obj;
    }
}
