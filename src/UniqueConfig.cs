/*
 * A selectable region-type control: Setup links it to its manager and registers its uniqueType
 * there with a count of 0, clicks are forwarded to the manager, and Select and Deselect toggle its
 * first child.
 */
using UnityEngine;

public class UniqueConfig : MonoBehaviour
{

    public UniqueConfigManager manager;
    public UniqueType uniqueType = UniqueType.None;

    public void Setup(UniqueConfigManager manager)
    {
        this.manager = manager;
        manager.dicUniqueCount.Add(uniqueType, 0);
    }

    void OnClick()
    {
        manager.OnSelectUnique(this);
    }

    public void Select()
    {
        transform.GetChild(0).gameObject.SetActive(true);
    }
    public void Deselect()
    {
        transform.GetChild(0).gameObject.SetActive(false);
    }
}
