/*
 * Rotates the attached Part in repeated steps while a rotate button is held. A press sets a signed
 * step angle and zeroes the timer. A release clears the step. Update applies the step through
 * RotateWithDoc every 0.1 seconds. Start hooks the right and left 15-degree buttons, and OnDestroy
 * unhooks them.
 */
using UnityEngine;

[RequireComponent(typeof(Part))]
public class UnitEditorUnitPartRotateCtrl : MonoBehaviour
{
	private int m_Rotate;
	private StdButton m_Button;
	private float m_Timer;

	void Awake ()
	{
	}

	void OnClickDown1 (GameObject go)
	{
		if (!m_Button.interactable) {
			UnitEditorUI.inst.ShowMsg ("CannotRotate", UnityEngine.Color.red);
			return;
		}
		// A button whose name contains "Right" gets the negative angle, and any other gets the
		// positive one.
		if (go.name.Contains ("Right")) {
			m_Rotate = -15;
		} else {
			m_Rotate = 15;
		}
		// Zeroing the timer makes the first step happen on the next unpaused frame rather than
		// after a delay.
		m_Timer = 0;
	}

	void OnClickUp1 (GameObject go)
	{
		m_Rotate = 0;
	}

	void OnClickDown2 (GameObject go)
	{
		if (!m_Button.interactable) {
			UnitEditorUI.inst.ShowMsg ("CannotRotate", UnityEngine.Color.red);
			return;
		}
		if (go.name.Contains ("Right")) {
			m_Rotate = -90;
		} else {
			m_Rotate = 90;
		}
		m_Timer = 0;
	}

	void OnClickUp2 (GameObject go)
	{
		m_Rotate = 0;
	}

	void Start ()
	{
		GameObject go = UnitEditorUI.inst.unitPartOperPlan.btnOperRotateR1.gameObject;
		EventTriggerListener.Get (go).onDown += OnClickDown1;
		EventTriggerListener.Get (go).onUp += OnClickUp1;
		go = UnitEditorUI.inst.unitPartOperPlan.btnOperRotateL1.gameObject;
		EventTriggerListener.Get (go).onDown += OnClickDown1;
		EventTriggerListener.Get (go).onUp += OnClickUp1;
		// Only the left button's StdButton is kept, and its interactable flag gates presses on
		// both buttons.
		m_Button = go.GetComponent<StdButton> ();
	}

	void OnDestroy ()
	{
		StdButton btn = UnitEditorUI.inst.unitPartOperPlan.btnOperRotateR1;
		// Unity's bool conversion is false for destroyed objects, so buttons already torn down are
		// skipped.
		if (btn) {
			EventTriggerListener.Get (btn.gameObject).onDown -= OnClickDown1;
			EventTriggerListener.Get (btn.gameObject).onUp -= OnClickUp1;
		}
		btn = UnitEditorUI.inst.unitPartOperPlan.btnOperRotateL1;
		if (btn) {
			EventTriggerListener.Get (btn.gameObject).onDown -= OnClickDown1;
			EventTriggerListener.Get (btn.gameObject).onUp -= OnClickUp1;
		}
		Destroy (GetComponent<EventTriggerListener> ());
	}

	void Update ()
	{
		// While paused the timer is frozen too, so no catch-up steps occur on resume.
		if (Common.pause) {
			return;
		}
		if (Mathf.Abs (m_Rotate) > 0) {
			m_Timer -= Time.deltaTime;
			// Holding for about 0.35 s gives steps near 0, 0.1, 0.2 and 0.3 s, so four 15-degree
			// turns (60 degrees), depending on frame timing.
			if (m_Timer <= 0) {
				m_Timer = 0.1f;
				GetComponent<Part>().RotateWithDoc (m_Rotate);
			}
		}
	}
}
