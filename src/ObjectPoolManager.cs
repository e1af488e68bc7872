using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools scene objects per prefab, keyed by the prefab's name, so two prefabs sharing a name share
/// one list.
/// </summary>
public class ObjectPoolManager : MonoBehaviour
{
    private Dictionary<string, List<GameObject>> objects = new Dictionary<string, List<GameObject>>();
    public bool canGrow = true;

    private void Start()
    {
    }

    public void Clear()
    {
        foreach(string type in objects.Keys)
        {
            foreach(GameObject obj in objects[type])
            {
                Destroy(obj);
            }
        }

        objects.Clear();
    }

    public GameObject GetObject(GameObject type)
    {
        // type.name is read before the null check below, so a null prefab throws here rather than
        // returning null.
        if(objects.ContainsKey(type.name))
        {
            List<GameObject> objList = objects[type.name];

            if(objList != null)
            {
                for (int i = 0; i < objList.Count; i++)
                {
                    // An inactive object counts as free; entries destroyed elsewhere show as null
                    // and are skipped, not removed.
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
            objects[type.name] = new List<GameObject>();
        }

        // Reached when no inactive object was found; with canGrow false the caller gets null.
        if (canGrow && type != null)
        {
            GameObject obj = Instantiate(type);
            if (objects[type.name] == null)
            {
                objects[type.name] = new List<GameObject>();
            }

            objects[type.name].Add(obj);
            return obj;
        }
        return null;
    }
}
