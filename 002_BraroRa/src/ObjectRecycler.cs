/*
 * Keeps a pool of copies of one prefab under an optional parent. It hands a copy out by activating
 * it and takes it back by deactivating it. An object's activeSelf flag is the only record of
 * whether it is in use, so freeing an object never shrinks the list. When no inactive copy
 * remains, a request instantiates a new copy and the pool grows. Subscribers to
 * onObjectRecyclerChanged receive the free and total counts after objects are freed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

public class ObjectRecycler {
    public delegate void ObjectRecyclerChangedEventHandler(int available, int total);
    public event ObjectRecyclerChangedEventHandler onObjectRecyclerChanged;
    /// <summary>
    /// Holds every copy ever created, active or not. It stays null after the parameterless
    /// constructor until ObjectRecyclerThreading runs.
    /// </summary>
    private List<GameObject> listObject;
    private GameObject objectToRecycle;
    private Transform tParent;

    public ObjectRecycler()
    {

    }

    public ObjectRecycler(GameObject go, int totalObjectAtStart, Transform parent = null)
    {

        listObject = new List<GameObject>(totalObjectAtStart);
        listObject.Clear();
        objectToRecycle = go;
        tParent = parent;

        for (int i = 0; i < totalObjectAtStart; i++)
        {
            var newObject = GameObject.Instantiate(go);
            newObject.transform.parent = tParent;
            newObject.gameObject.SetActive(false);
            listObject.Add(newObject);
        }
    }

    public GameObject gameObject
    {
        get
        {
            return objectToRecycle;
        }
        set
        {}
    }
    /// <summary>
    /// Fills the pool the same way as the constructor, but one instance per frame, so a
    /// MonoBehaviour must run it as a coroutine. The list is replaced up front and grows across
    /// frames.
    /// </summary>
    public IEnumerator ObjectRecyclerThreading(GameObject go, int totalObjectAtStart, Transform parent = null)
    {
        listObject = new List<GameObject>(totalObjectAtStart);
        objectToRecycle = go;
        tParent = parent;

        for (int i = 0; i < totalObjectAtStart; i++)
        {
            var newObject = GameObject.Instantiate(go);
            newObject.transform.parent = tParent;
            newObject.gameObject.SetActive(false);
            listObject.Add(newObject);
            yield return null;
        }
    }

    void fireRecycledEvent()
    {
        if (onObjectRecyclerChanged != null)
        {
            var available = from item in listObject
                            where item.activeSelf == false
                            select item;

            // Reports the inactive count first, then the total; for example, 3 active out of 10
            // gives (7, 10).
            onObjectRecyclerChanged(available.Count(), listObject.Count);
        }
    }

    public GameObject nextFree
    {
        get
        {
            // FirstOrDefault yields null when every pooled object is active, which triggers the
            // growth below.
            GameObject freeObject = listObject.Where(item => !item.activeSelf).FirstOrDefault();

            if (freeObject == null)
            {
                freeObject = GameObject.Instantiate(objectToRecycle);
                freeObject.transform.parent = tParent;
                listObject.Add(freeObject);
            }

            // Activation is what marks the object as taken.
            freeObject.SetActive(true);
            return freeObject;
        }
    }

    public void AwakeNext()
    {
        GameObject freeObject = listObject.Where(item => !item.activeSelf).FirstOrDefault();

        if (freeObject == null)
        {
            freeObject = GameObject.Instantiate(objectToRecycle);
            freeObject.transform.parent = tParent;
            listObject.Add(freeObject);
        }

        freeObject.SetActive(true);
        return;
    }

    public void freeObject(GameObject objectToFree)
    {
        objectToFree.gameObject.SetActive(false);

        fireRecycledEvent();
    }

    public int GetAliveCount()
    {
        int iReturn = 0;
        for (int i = 0; i < listObject.Count; i++)
            if (listObject[i].activeSelf)
                iReturn++;

        return iReturn;
    }

    /// <summary>
    /// Returns the pool's own list, so any change the caller makes alters the pool.
    /// </summary>
    public List<GameObject> GetAllObject()
    {
        return listObject;
    }

    public void allFree()
    {
        for (int i = 0; i < listObject.Count; i++)
        {
            listObject[i].SetActive(false);
            fireRecycledEvent();
        }
    }

    public void allDeleteObject()
    {
        for (int i = 0; i < listObject.Count; i++)
        {
            GameObject.Destroy(listObject[i].gameObject);
            listObject[i] = null;
        }
        listObject.Clear();
                                  
        listObject.TrimExcess();
        objectToRecycle = null;
    }
}
