/*
 * Keeps the main camera on the player unit each frame, clamped so the view stays inside the
 * 8000-unit battle zone. If the unit is gone, it holds the last position. Shake adds a brief
 * back-and-forth offset on top.
 */
using UnityEngine;

public class SectorCamera : MonoBehaviour
{
	public GameObject m_PlayerUnit;
	float m_ShakerTimer;
	float m_ShakerDuration;
	Vector3 m_ShakerFactor;
	int m_ShakerTime;
	public void Init(Unit pUnit)
	{
		m_PlayerUnit = pUnit.gameObject;
	}
	public void Shake(float d)
	{
		// A random offset up to 25 units is applied as four swings of 0.05 s each, with
		// alternating sign.
		m_ShakerFactor = Random.insideUnitCircle * 25f;
		m_ShakerDuration = 0.05f;
		m_ShakerTime = 4;
		m_ShakerTimer = 0f;
	}
	Vector3 m_Position;
	void Update()
	{
		float height = Camera.main.orthographicSize;
		float width = (float)Screen.width / (float)Screen.height *  height;
		if(m_PlayerUnit)
		{
			Vector3 pos = new Vector3(m_PlayerUnit.transform.position.x, m_PlayerUnit.transform.position.y, -10);
			Vector3 playerPos = m_PlayerUnit.transform.position;
			float battleSize = 8000f;
			// Example: at size 800 on a 16:9 screen the half-width is about 1422, so x stays
			// within about 1422..6578.
			pos.x = Mathf.Clamp(playerPos.x, width, battleSize - width);
			pos.y = Mathf.Clamp(playerPos.y, height, battleSize - height);

			// Camera Position
			Camera.main.transform.position = pos;
			m_Position = pos;
		}
		else
		{
			Camera.main.transform.position = m_Position;
		}

		// Shaker
		if(m_ShakerTime > 0)
		{
			m_ShakerTimer += Time.deltaTime;
			// Each swing lerps from zero to ±factor, with the sign set by whether the remaining
			// count is even. The base position is reset every frame, so offsets do not accumulate.
			Vector3 d = Vector3.Lerp(Vector3.zero, m_ShakerFactor * (m_ShakerTime%2 == 0 ? 1f : -1f), m_ShakerTimer / m_ShakerDuration);
			Camera.main.transform.position += d;
			if(m_ShakerTimer > m_ShakerDuration)
			{
				m_ShakerTimer = 0;
				m_ShakerTime--;
			}
		}
	}

}
