/*
 * Loads three effect prefabs from Resources once, in Awake, and CreateEffect spawns copies of them
 * at the origin by effect type.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectManager : SingletonMono<EffectManager>
{
    Dictionary<EffectType, GameObject> dicEffect = new Dictionary<EffectType, GameObject>();

    void Awake()
    {
        LoadEffect();
    }

    public void LoadEffect()
    {
        dicEffect.Add(EffectType.DragFail, Resources.Load("Prefabs/Effect/EffectDragFail", typeof(GameObject)) as GameObject);
        dicEffect.Add(EffectType.CompleteFood, Resources.Load("Prefabs/Effect/CompleteFood2", typeof(GameObject)) as GameObject);
        dicEffect.Add(EffectType.StarEffect, Resources.Load("Prefabs/Effect/StarEffect", typeof(GameObject)) as GameObject);
    }

    public GameObject CreateEffect(EffectType type)
    {
        // Throws KeyNotFoundException for any effect type not added in LoadEffect.
        return Instantiate(dicEffect[type], Vector3.zero, Quaternion.identity);
    }
}
