/*
 * Marks a firing position with its mode, firing order and effect behaviour.
 */
using UnityEngine;

public class FirePoint :MonoBehaviour {
    public FirePointMode mode;
    public int fireOrder;
    public FirePointEffectType effectType = FirePointEffectType.PlayOnceOnFire;

    public FirePoint()
    {
    }
}
