/*
 * Manages the UniqueConfig children of this object: which one is selected and how many times each
 * UniqueType has been counted. ResetData shows the first size children and runs their Setup with
 * this manager. The count methods raise or lower a type's entry in dicUniqueCount within fixed
 * bounds and report whether anything changed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UniqueConfigManager : MonoBehaviour {

    #region POPSICLE VARIABLE
    public UniqueConfig currentUnique;
    /// <summary>
    /// Only types already present as keys can be counted; the add and remove methods never create
    /// an entry.
    /// </summary>
    public Dictionary<UniqueType, int> dicUniqueCount = new Dictionary<UniqueType, int>();


    #endregion

    #region POPSICLE FUNCTION

    public void Init()
    {
        foreach (Transform tf in transform)
        {
            var unique = tf.GetComponent<UniqueConfig>();
            unique.Setup(this);
        }
    }

    public void ResetData(int size)
    {
        dicUniqueCount.Clear();
        // Example: size 4 with six children activates and sets up children 0 to 3 and deactivates
        // 4 and 5.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (i < size)
            {
                if (!transform.GetChild(i).gameObject.activeSelf)
                {
                    transform.GetChild(i).gameObject.SetActive(true);
                }
                var unique = transform.GetChild(i).GetComponent<UniqueConfig>();
                unique.Setup(this);
            }
            else
                transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public bool AddCountCurrentUnique()
    {
        if (currentUnique != null)
        {
            int count = 0;
            if (dicUniqueCount.TryGetValue(currentUnique.uniqueType, out count))
            {
                // The upper bound is the number of entries in the dictionary, so with six types a
                // count can reach 6 but not 7.
                if (count < dicUniqueCount.Count)
                {
                    dicUniqueCount[currentUnique.uniqueType] = count + 1;
                    return true;
                }
            }
        }
        return false;
    }

    public bool AddCountUnique(UniqueType uniqueType)
    {
        int count = 0;
        if (dicUniqueCount.TryGetValue(uniqueType, out count))
        {
            if (count < dicUniqueCount.Count)
            {
                dicUniqueCount[uniqueType] = count + 1;
                return true;
            }
        }
        return false;
    }

    public bool RemoveCountCurrentUnique()
    {
        if (currentUnique != null)
        {
            int count = 0;
            if (dicUniqueCount.TryGetValue(currentUnique.uniqueType, out count))
            {
                // Counts never drop below zero; at zero the call returns false and changes
                // nothing.
                if (count > 0)
                {
                    dicUniqueCount[currentUnique.uniqueType] = count - 1;
                    return true;
                }
            }
        }
        return false;
    }

    public bool RemoveCountUnique(UniqueType uniqueType)
    {
        int count = 0;
        if (dicUniqueCount.TryGetValue(uniqueType, out count))
        {
            if (count > 0)
            {
                dicUniqueCount[uniqueType] = count - 1;
                return true;
            }
        }
        return false;
    }

    public void OnSelectUnique(UniqueConfig uniqueConfig)
    {
        // Unity's object test treats a destroyed config like null. With nothing selected the new
        // config is selected, another choice swaps the selection, and choosing the selected one
        // again deselects it and leaves none.
        if (!currentUnique)
        {
            currentUnique = uniqueConfig;
        }
        else if (currentUnique != uniqueConfig)
        {
            currentUnique.Deselect();
            currentUnique = uniqueConfig;
        }
        else
        {
            currentUnique.Deselect();
            currentUnique = null;
        }
        if (currentUnique != null)
        {
            currentUnique.Select();
        }
    }

    public bool isUnique
    {
        get
        {
            if (currentUnique != null)
                return true;
            return false;
        }
    }
    #endregion
}
