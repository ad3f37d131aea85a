/*
 * Spins the object at 180 degrees per second about Z, and its first child at 45.
 */
using UnityEngine;

class VS2SkillCastIndicator : MonoBehaviour
{
    float t1, t2;
    public void Update()
    {
        t1 += Time.deltaTime * 180f;
        t2 += Time.deltaTime * 45f;
        transform.eulerAngles = new Vector3(0, 0, t1);
        transform.GetChild(0).eulerAngles = new Vector3(0, 0, t2);

    }
}
