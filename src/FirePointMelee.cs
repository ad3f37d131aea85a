/*
 * When a fire-point effect prototype is assigned, Awake clones it as a child at this object's
 * origin, and PlayEffect later starts that clone's first animation.
 */
using UnityEngine;


public class FirePointMelee : MonoBehaviour {

    public GameObject effectFirePointProtoType;
    public GameObject effectOnTargetProtoType;

    GameObject m_effectFirePoint;

	private void Awake()
    {
        if (effectFirePointProtoType != null)
        {
            m_effectFirePoint = GameObject.Instantiate(effectFirePointProtoType);
            m_effectFirePoint.transform.SetParent(transform);
            m_effectFirePoint.transform.localPosition = new Vector3(0, 0, 0);
        }
    }

    /// <summary>
    /// Needs the clone from Awake and an AnimCtrl on it.
    /// </summary>
    private void PlayEffect()
    {
        m_effectFirePoint.GetComponent<AnimCtrl>().PlayAnim(0);
    }
}
