/*
 * Animates one sprite each unpaused frame after a random start delay of up to 0.75 s. A timer runs
 * up to duration and back down to 0 repeatedly. The alpha modes scale the starting alpha by this
 * timer, while rotation and revolution turn at 360 / duration degrees per second. The revolution
 * types do nothing without revolutionOrign.
 */
using UnityEngine;

public class StarMotion : MonoBehaviour {
	public enum MotionType {
		Alpha = 0,
		AlphaHalf = 1,
		AlphaBreath = 2,
		Rotaton = 3,
		RotatonRev = 4,
		Revolution = 5,
		RevolutionRev = 6,
		None = 7,
	};

	public MotionType type = MotionType.None;

	public float duration = 10f;

	public float revolutionDuration = 100f;

	public Transform revolutionOrign;

	float m_Timer = 0f;
	float m_TimerDir;
	SpriteRenderer m_Renderer = null;
	float m_OldAlpha;
	float m_RotateSpeed;
	
	// 随机延时
	float delay;

	void Start () {
		m_Renderer = GetComponent<SpriteRenderer> ();
		
		m_Timer = 0f;
		m_TimerDir = 1f;

		m_OldAlpha = m_Renderer.color.a;
		
		// Computed once here, so a change to duration after Start alters alpha timing but not turn
		// speed.
		m_RotateSpeed = 360f / duration;

		delay = Random.Range (0f, 0.75f);
	}

	void Update () {

		if (Common.pause)
			return;

		delay -= Time.deltaTime;

		if (delay > 0f)
			return;

		delay = 0f;

		if (type == MotionType.Alpha) {
			m_Renderer.color = new Color(m_Renderer.color.r, m_Renderer.color.g, m_Renderer.color.b, m_OldAlpha * m_Timer / duration);
		}
		else if (type == MotionType.AlphaBreath) {
			// Alpha goes from a quarter of the starting alpha when the timer is 0 to that plus
			// 1.15 when the timer reaches duration.
			float v = -0.1f + m_Timer / duration * 1.25f;
			if (v < 0f)
				v = 0f;
			m_Renderer.color = new Color(m_Renderer.color.r, m_Renderer.color.g, m_Renderer.color.b, m_OldAlpha * 0.25f + v);
		}
		else if (type == MotionType.AlphaHalf) {
			m_Renderer.color = new Color(m_Renderer.color.r, m_Renderer.color.g, m_Renderer.color.b, m_OldAlpha * (0.5f + m_Timer / duration / 2));
		}
		else if (type == MotionType.Rotaton) {
			transform.Rotate(new Vector3(0f, 0f, m_RotateSpeed * Time.deltaTime));
		} else if (type == MotionType.RotatonRev) {
			transform.Rotate(new Vector3(0f, 0f, -m_RotateSpeed * Time.deltaTime));
		} else if (type == MotionType.Revolution && revolutionOrign) {
			transform.Rotate(new Vector3(0f, 0f, -m_RotateSpeed * Time.deltaTime));
			transform.RotateAround(revolutionOrign.position, new Vector3(0f, 0f, -1f), m_RotateSpeed * Time.deltaTime);
		} else if (type == MotionType.RevolutionRev && revolutionOrign) {
			transform.Rotate(new Vector3(0f, 0f, m_RotateSpeed * Time.deltaTime));
			transform.RotateAround(revolutionOrign.position, new Vector3(0f, 0f, -1f), -m_RotateSpeed * Time.deltaTime);
		}

		m_Timer += Time.deltaTime * m_TimerDir;

		// Direction flips once the timer overshoots either end, and the clamp then keeps it
		// between 0 and duration.
		if (m_Timer > duration || m_Timer < -0.001f) {
			m_TimerDir = -m_TimerDir;
		}

		m_Timer = Mathf.Clamp (m_Timer, 0f, duration);
	}
}
