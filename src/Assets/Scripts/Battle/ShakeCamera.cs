/*
 * Shakes the tk2d camera around a rest position captured from this object's transform in Awake.
 */
using UnityEngine;

public class ShakeCamera : MonoBehaviour
{
	float m_ShakerTimer;
	float m_ShakerDuration;
	Vector2 m_ShakerFactor;
	int m_ShakerTime;

	Vector3 m_Position;

	void Awake ()
	{
		m_Position = transform.position;
	}

	public void Shake (int shakeCount = 5, float shakeDis = 15f)
	{
		// Each offset component falls between 0 and shakeDis. With the defaults, the shake lasts
		// 0.05 * 5.5 = 0.275 seconds.
		m_ShakerFactor = (new Vector2 (0.5f, 0.5f) + Random.insideUnitCircle * 0.5f) * shakeDis;
		m_ShakerDuration = 0.05f;
		m_ShakerTimer = m_ShakerDuration * (shakeCount + 0.5f);
	}

	void Update ()
	{
		if (m_ShakerTimer > 0f) {
			// PingPong swings t across the duration, sweeping the offset from -factor to +factor
			// and back.
			float t = Mathf.PingPong (m_ShakerTimer, m_ShakerDuration);
			Vector2 pos = Vector2.Lerp (-m_ShakerFactor, m_ShakerFactor, t / m_ShakerDuration);
			tk2dCamera.Instance.transform.position = m_Position + (Vector3)pos;
			m_ShakerTimer -= Time.deltaTime;
		} else {
			tk2dCamera.Instance.transform.position = m_Position;
		}
	}

}
