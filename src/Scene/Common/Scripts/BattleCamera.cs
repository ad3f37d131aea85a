/*
 * Keeps the camera on the player, clamped inside a square world border, and adds a short shake on
 * request. Each frame the position is rebuilt before the shake offset is added, from the player
 * or, once the player unit is gone, from the last stored position. Because of this, shake offsets
 * never accumulate.
 */
using UnityEngine;

public class BattleCamera : MonoBehaviour {
    float m_ShakerDuration;
    float m_ShakerTimer;
    Vector3 m_ShakerFactor;
    int m_ShakerTime;

    Vector3 m_Position = new Vector3();


    public BattleCamera()
    {
    }

    public void Shake(float d)
    {
        // A shake is four half-swings of 0.05 s each toward a random offset of up to 25 units,
        // with the sign flipping on the parity of m_ShakerTime.
        m_ShakerFactor = Random.insideUnitCircle * 25;
        m_ShakerDuration = 0.05f;
        m_ShakerTime = 4;
        m_ShakerTimer = 0;
    }

    // Update is called once per frame
    void Update () {
        

        float cameraHalfHeightOfWorld = Camera.main.orthographicSize;
        float cameraHalfWidthOfWorld = ((float)Screen.width) / Screen.height * cameraHalfHeightOfWorld;

        //set camera position
        if ( (Unit)(BattleMain.instance.playerUnit) )
        {
            var cameraPos = transform.position;
            var playerPos = BattleMain.instance.playerUnit.transform.position;

            float borderSize = 4000.0f;
            // Clamps so the view edge stays inside ±4000; with a size of 540 on a 1920x1080
            // screen, the half width is 960 and x stays within ±3040.
            cameraPos.x = Mathf.Clamp(playerPos.x, -borderSize + cameraHalfWidthOfWorld, borderSize - cameraHalfWidthOfWorld);
            cameraPos.y = Mathf.Clamp(playerPos.y, -borderSize + cameraHalfHeightOfWorld, borderSize - cameraHalfHeightOfWorld);
            transform.position = cameraPos;

            m_Position = cameraPos;
        }
        else
        {
            transform.position = m_Position;
        }

        //shake
        if ( m_ShakerTime > 0)
        {
            m_ShakerTimer += Time.deltaTime;
            Vector3 sh = Vector3.Lerp(Vector3.zero, ((m_ShakerTime % 2 == 0) ? 1 : -1) * m_ShakerFactor, m_ShakerTimer / m_ShakerDuration);
            transform.position += sh;
            if (m_ShakerTimer > m_ShakerDuration)
            {
                m_ShakerTimer = 0;
                m_ShakerTime--;
            }
        }
    }
}
