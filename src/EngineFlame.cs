/*
 * When a flame prototype is assigned, Awake clones it as a child sitting at this object's origin.
 */
using UnityEngine;

public class EngineFlame : MonoBehaviour {
    public GameObject flameProtoType = null;
    
    private void Awake()
    {
        if (flameProtoType != null)
        {
            GameObject flame = GameObject.Instantiate(flameProtoType);
            flame.transform.SetParent(transform);
            flame.transform.localPosition = Vector3.zero;
        }
    }
}
