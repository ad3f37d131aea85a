/*
 * Turns the selected part in fixed steps for as long as a rotate button is held. Start hooks
 * RotateRight and RotateLeft to OnClickDown1 and OnClickUp1, which set m_Rotate to -15 or 15.
 * Update then passes that step to Part.RotateWithDoc every 0.1 seconds until release sets it back
 * to 0. OnDestroy unhooks those buttons as well as the RotateLeft2 and RotateRight2 handlers.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(Part))]
public class LabPartRotateUICtrl : MonoBehaviour {

	private int m_Rotate;
	private StdButton m_Button;
	private float m_Timer;



	// Use this for initialization
	void Awake()
	{



	}

	void OnClickDown(GameObject go)
	{
		if(LabMain.instance.partSelected!=this.gameObject){
			return;
		}

		if (go.name == "PartRotateRight")
		{
			m_Rotate = -1;
		}
		else
		{
			m_Rotate = 1;
		}
	}

	void OnClickUp(GameObject go)
	{
		if(LabMain.instance.partSelected!=this.gameObject){
			return;
		}

		m_Rotate = 0;
	}

	void OnClickDown1(GameObject go)
	{
		if(LabMain.instance.partSelected!=this.gameObject){
			return;
		}

		// The RotateLeft button stored in Start gates both directions; when it is not interactable
		// a CannotRotate message is shown and nothing rotates.
		if (!m_Button.interactable)
		{
			LabMain.instance.ShowMsg("CannotRotate", 1.0f, 0.0f, 0.0f);
			return;
		}
		if (go.name.Contains("Right"))
		{
			m_Rotate = -15;
		}
		else
		{
			m_Rotate = 15;
		}
		// Zeroing the timer makes Update apply the first step on the next frame instead of after a
		// 0.1 second wait.
		m_Timer = 0.0f;
	}
	
	/// <summary>
	/// Release skips the selection check, so letting go always ends a hold.
	/// </summary>
	void OnClickUp1(GameObject go)
	{
		m_Rotate = 0;
	}
	
	void OnClickDown2(GameObject go)
	{
		if(LabMain.instance.partSelected!=this.gameObject){
			return;
		}

		if (!m_Button.interactable)
		{
			LabMain.instance.ShowMsg("CannotRotate", 1.0f, 0.0f, 0.0f);
			return;
		}
		if (go.name.Contains("Right"))
		{
			m_Rotate = -90;
		}
		else
		{
			m_Rotate = 90;
		}
		m_Timer = 0.0f;
	}
	
	void OnClickUp2(GameObject go)
	{
		m_Rotate = 0;
	}
	
	// Use this for initialization
	void Start () {
		GameObject go = GameObject.Find("RotateRight");
		EventTriggerListener.Get(go).onDown += OnClickDown1;
		EventTriggerListener.Get(go).onUp += OnClickUp1;
		
		go = GameObject.Find("RotateLeft");
		EventTriggerListener.Get(go).onDown += OnClickDown1;
		EventTriggerListener.Get(go).onUp += OnClickUp1;
		
		m_Button = go.GetComponent<StdButton>();		
	}
	
	void OnDestroy()
	{
		GameObject go = GameObject.Find("RotateRight");
		if (go)
		{
			EventTriggerListener.Get(go).onDown -= OnClickDown1;
			EventTriggerListener.Get(go).onUp -= OnClickUp1;
		}
		go = GameObject.Find("RotateLeft");
		if (go)
		{
			EventTriggerListener.Get(go).onDown -= OnClickDown1;
			EventTriggerListener.Get(go).onUp -= OnClickUp1;
		}
		
		go = GameObject.Find("RotateLeft2");
		if (go)
		{
			EventTriggerListener.Get(go).onDown -= OnClickDown2;
			EventTriggerListener.Get(go).onUp -= OnClickUp2;
		}
		
		go = GameObject.Find("RotateRight2");
		if (go)
		{
			EventTriggerListener.Get(go).onDown -= OnClickDown2;
			EventTriggerListener.Get(go).onUp -= OnClickUp2;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if (Common.pause)
		{
			return;
		}
		if (Mathf.Abs(m_Rotate) > 0)
		{
			m_Timer -= Time.deltaTime;
			// Example: holding for about 0.35 seconds with m_Rotate at -15 applies steps near 0,
			// 0.1, 0.2 and 0.3 seconds, four calls of -15 in all.
			if (m_Timer <= 0.0f)
			{
				m_Timer = 0.1f;
				this.GetComponent<Part>().RotateWithDoc(m_Rotate);
			}
		}
		
	}
}
