/*
 * Lets the player drag a lab part onto a free slot of the robot and plug it in on release, or
 * glide it back to the bench. OnMouseDown stores the grab offset. OnMouseDrag snaps the part onto
 * the nearest reachable slot when the unit has power left for it, and otherwise lets it follow the
 * cursor. OnMouseUp then acts on the choice the last drag left in m_Pend and m_Slot. Assembled
 * parts ignore dragging and release.
 */
using UnityEngine;


[RequireComponent(typeof(Part))]
public class LabPartPlugUICtrl : MonoBehaviour
{
    bool m_Pend = false;
    Vector3 m_PlugOffSet;
    Vector3 m_MouseOffset;
    GameObject m_Slot;

    Part m_MyPart;
    Transform m_MyPartPlugT;

    bool m_ReturnToBench = false;
    Vector3 m_BenchPos;

    public LabPartPlugUICtrl()
    {

    }

    void Awake()
    {
        m_MyPart = GetComponent<Part>();
        m_MyPartPlugT = transform;
    }

    void Start()
    {
        m_PlugOffSet = transform.position - m_MyPartPlugT.position;
    }

    void Update()
    {
        if (m_ReturnToBench == true)
        {
            Vector3 d = m_BenchPos - transform.position;
            float step = 500 * Time.deltaTime;
            // Snaps to the bench once it is within two steps; at 60 fps a step is about 8.3 units,
            // so the part snaps inside roughly 16.7 units instead of overshooting.
            if (d.sqrMagnitude < step * step * 4)
            {
                m_ReturnToBench = false;
                transform.position = m_BenchPos;
            }
            else
            {
                d.Normalize();
                transform.position = transform.position + step * d;
            }
        }
    }

    void OnMouseDown()
    {
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePos.z = 0;
        // Stored so the part keeps its grab point under the cursor instead of jumping to it.
        m_MouseOffset = transform.position - mousePos;
    }

    void OnMouseUp()
    {
        //can't edit assembled part
        if (m_MyPart.isAssembled == true)
        {
            return;
        }

        if (m_Pend)
        {
            m_MyPart.PlugIn(m_Slot);
            m_Pend = false;
            LabMain.instance.DoAfterPlugin();
        }
        else
        {
            m_ReturnToBench = true;
            GameObject bench = GameObject.Find("PartBench");
            // The bench's transform position is read as a screen point and turned into a world
            // point, with z flattened to 0 for the return path.
            m_BenchPos = Camera.main.ScreenToWorldPoint(bench.transform.position);
            m_BenchPos.z = 0;
        }
    }

    void OnMouseDrag()
    {
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        Vector3 myPos = mousePos + m_MouseOffset;
        Vector3 myPlugPos = myPos + m_PlugOffSet;

        myPos.z = myPlugPos.z = 0;

        if (!m_MyPart.isAssembled)
        {
            if (LabMain.instance.unit.leftPower >= m_MyPart.powerCost)
            {
                GameObject s = pickSlot(myPlugPos, LabMain.instance.myRobot);
                if (s)
                {
                    // Snapped parts keep their current z; free following uses a z of -1.
                    Vector3 offset = s.transform.position + m_PlugOffSet;
                    offset.z = transform.position.z;
                    transform.position = offset;
                    m_Pend = true;
                    m_Slot = s;
                }
                else
                {
                    Vector3 dstPos = myPos;
                    dstPos.z = -1;
                    transform.position = dstPos;
                    m_Pend = false;
                    m_Slot = null;
                }
            }
            else
            {
                Vector3 dstPos = myPos;
                dstPos.z = -1;
                transform.position = dstPos;
                m_Pend = false;
                m_Slot = null;
            }
        }
    }

    /// <summary>
    /// Depth-first search of the parent's whole hierarchy for an empty slot whose x/y lies within
    /// squared distance 8 (about 2.83 units) of pos. Among matches the one with the smallest z
    /// wins. picked carries the best match so far into each recursive call, so a subtree returns
    /// either that match or one with a smaller z.
    /// </summary>
    GameObject pickSlot(Vector3 pos, GameObject parent, GameObject picked = null)
    {
        for (int i = 0; i < parent.transform.childCount; ++i)
        {
            GameObject go = parent.transform.GetChild(i).gameObject;
            if (go.tag.Equals("Slot"))
            {
                Slot slot = go.GetComponent<Slot>();
                if (slot.partPlugin == null)
                {
                    float dx = go.transform.position.x - pos.x;
                    float dx2 = dx * dx;
                    float dy = go.transform.position.y - pos.y;
                    float dy2 = dy * dy;
                    if (dx2 + dy2 < 8)
                    {
                        if (picked == null)
                        {
                            picked = go;
                        }else
                        {
                            if(picked.transform.position.z > go.transform.position.z)
                            {
                                picked = go;
                            }
                        }
                    }
                }

            }
            GameObject realPicked = pickSlot(pos, go, picked);
            if( realPicked)
            {
                picked = realPicked;
            }

        }

        return picked;
    }
}
