/*
 * Pools GameObjects by prefab name. GetObject reactivates the first inactive instance in that
 * name's list; otherwise, while canGrow is set, it instantiates a new one and records it. Clear
 * destroys every pooled instance and empties all lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolManager : MonoBehaviour
{
    private Dictionary<string, List<GameObject>> objects = new Dictionary<string, List<GameObject>>();
    public bool canGrow = true;

    private void Start()
    {
    }

    public void Clear()
    {
        foreach(string prefabName in objects.Keys)
        {
            foreach(GameObject obj in objects[prefabName])
            {
                Destroy(obj);
            }
        }

        objects.Clear();
    }

    /// <summary>
    /// An object becomes free for reuse only when the caller deactivates it. Prefabs that share a
    /// name share one list.
    /// </summary>
    public GameObject GetObject(GameObject prefab)
    {
        // prefab.name is read before the null check below, so a null prefab throws here rather than
        // returning null.
        if(objects.ContainsKey(prefab.name))
        {
            List<GameObject> objList = objects[prefab.name];

            if(objList != null)
            {
                for (int i = 0; i < objList.Count; i++)
                {
                    // Destroyed entries read as null and are skipped, but they stay in the list.
                    if (objList[i] != null && objList[i].activeInHierarchy == false)
                    {
                        objList[i].SetActive(true);
                        return objList[i];
                    }
                }
            }
          
        }
        else
        {
            objects[prefab.name] = new List<GameObject>();
        }

        if (canGrow && prefab != null)
        {
            GameObject obj = Instantiate(prefab);
            if (objects[prefab.name] == null)
            {
                objects[prefab.name] = new List<GameObject>();
            }

            objects[prefab.name].Add(obj);
            return obj;
        }
        // When canGrow is false and no inactive instance exists, callers get null.
        return null;
    }
}
