/*
 * Lets the player drag the part held on the lab bench onto a free slot of the robot, and snaps it
 * in place while the pointer is near a slot that accepts it. SetPart or resetPartPos parks the
 * part at the bench. OnPointerDown records the grab offset. OnDrag moves the part and keeps any
 * pending slot in m_Pend and m_Slot. OnPointerUp then either plugs the part into that slot or
 * starts the glide back to the bench, which Update carries out.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class LabPartBenchCtrl : MonoBehaviour , IPointerDownHandler,IPointerUpHandler ,IDragHandler
{
	private bool m_Pend;
	private Vector3 m_PlugOffSet;
	/// <summary>
	/// Part position minus pointer world position at press time, so dragging keeps the grab point
	/// under the cursor instead of jumping the part's origin to it.
	/// </summary>
	private Vector3 m_MouseOffset;
	private GameObject m_Slot;
	private Part m_MyPart;

	private bool m_ReturnToBench;
	private Vector3 m_BenchPos;
	/// <summary>
	/// This control's transform position is read as a screen point and converted to world space,
	/// and z -1 sets the part in front of the z 0 plane used while dragging; passing null only
	/// clears the held part.
	/// </summary>
	public void SetPart(Part part)
	{
		if(part != null)
		{
            Vector3 pos = Camera.main.ScreenToWorldPoint(transform.position);
            pos.z = -1;
            part.transform.position =pos;

            m_MyPart = part;
			m_PlugOffSet = Vector3.zero;

		}else
		{
			m_MyPart = null;
		}
	}

	public void resetPartPos()
	{
		if(m_MyPart != null&&(!m_MyPart.isAssembledOnUnit))
		{
			Vector3 pos = Camera.main.ScreenToWorldPoint(transform.position);
			pos.z = -1;
			m_MyPart.transform.position = pos;
			
			m_PlugOffSet = Vector3.zero;
		}
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_MyPart!=null)
		{
			//返回零件
			if (m_ReturnToBench)
			{
				// Each frame the part moves 500 * deltaTime world units along the unit direction
				// from this control toward m_BenchPos; once the test below passes, the part snaps
				// exactly to m_BenchPos and the return stops.
				Vector3 direction = m_BenchPos - this.transform.position;
				direction = direction.normalized;

				float dist = 500.0f * Time.deltaTime;
				if (direction.sqrMagnitude < 4.0f * dist * dist)
				{
					m_ReturnToBench = false;
					m_MyPart.transform.position = m_BenchPos;
				}
				else
				{
					direction = direction.normalized;
					m_MyPart.transform.position = m_MyPart.transform.position + dist * direction;
				}

			}
		}
		

	}

	/// <summary>
	/// An assembled part is ignored. When the unit has enough spare power, the part snaps to a
	/// nearby usable slot or follows the cursor. Without enough power it only follows the cursor
	/// and never snaps.
	/// </summary>
	public void OnDrag(PointerEventData data)
	{ 
		if(m_MyPart==null){
			return;
		}
		Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		Vector3 pos = mousePos + m_MouseOffset;
		Vector3 plugOffSet = pos + m_PlugOffSet;
		pos.z =plugOffSet. z = 0;
		//未装上时拖拽
		if (!m_MyPart.isAssembled)
		{
			//检查是否有剩余电力
			if (LabMain.instance.unit.leftPower >= m_MyPart.powerCost)
			{
				GameObject slot = pickSlot(plugOffSet, LabMain.instance.myRobot);
				if (slot)
				{
					Vector3 slotOffset = slot.transform.position + m_PlugOffSet;
					slotOffset.z = m_MyPart.transform.position.z;
					m_MyPart.transform.position = slotOffset;

					m_Pend = true;
					m_Slot = slot;

					// Armor and extension parts get a side-specific preview for the chosen slot,
					// and the no-slot branch resets rotation and scale to defaults.
					if (m_MyPart.partType == PartType.Armor)
					{
						m_MyPart.ArmorOnSideForLabShow(slot.GetComponent<Slot>());
					}

					if (m_MyPart.partType == PartType.Extend)
					{
						m_MyPart.ExtendOnSideForLabShow(slot.GetComponent<Slot>());
					}
				}
				else
				{
					//重置零件角度和大小
					m_MyPart.transform.eulerAngles = new Vector3(0, 0, 0);
					m_MyPart.transform.localScale = Vector3.one;

					Vector3 noSlotPos = pos;
					noSlotPos.z = -1;
					m_MyPart.transform.position = noSlotPos;

					m_Pend = false;
					m_Slot = null;
				}
			}
			else
			{
				Vector3 posCopy = pos;
				posCopy.z = -1;
				m_MyPart.transform.position = posCopy;
				m_Pend = false;
				m_Slot = null;
			}
		}
	}

	public void OnPointerUp(PointerEventData data)
	{
		if (m_MyPart == null)
		{
			return;
		}
		if (m_MyPart.isAssembled)
		{
			//已装上的部件不可卸下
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
			//返回零件
			m_ReturnToBench = true;
			// The bench is looked up by name on each drop, and its position, read as a screen
			// point, becomes Update's world target at z 0.
			GameObject bench = GameObject.Find("PartBench");
			m_BenchPos = Camera.main.ScreenToWorldPoint(bench.transform.position);
			m_BenchPos.z = 0;

		}


	}
	
	public void OnPointerDown(PointerEventData data)
	{ 
		if(m_MyPart==null){
			return;
		}
		Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		mousePos.z = 0;
		m_MouseOffset = m_MyPart.transform.position - mousePos;

	}

	/// <summary>
	/// Depth-first search of every descendant of parent for an empty Slot-tagged object that
	/// accepts m_MyPart and lies within squared distance 8 of pos in x and y; among matches the
	/// smallest z wins, and picked carries the best so far through the recursion. Example: pos
	/// (0,0) accepts a slot at (1,2) since 1+4=5, but not one at (2,2) since 8 is not below 8.
	/// </summary>
	GameObject pickSlot(Vector3 pos, GameObject parent, GameObject picked = null)
	{
		for (int i = 0; i < parent.transform.childCount; i++)
		{
			GameObject child = parent.transform.GetChild(i).gameObject;
			if (child.tag.Equals("Slot"))
			{
				Slot slot = child.GetComponent<Slot>();
				if (slot.partPlugin == null && slot.PluginTest(m_MyPart))
				{
					float dx = child.transform.position.x - pos.x;
					float dx2 = dx * dx;
					float dy = child.transform.position.y - pos.y;
					float dy2 = dy * dy;
					if (dx2 + dy2 < 8.0f)
					{
						if (picked == null)
						{
							picked = child;
						}
						else
						{
							if (picked.transform.position.z > child.transform.position.z)
							{
								picked = child;
							}
						}
					}
				}
			}
			GameObject tmp = pickSlot(pos, child, picked);
			if (tmp)
			{
				picked = tmp;
			}
		}
		return picked;
	}


}
