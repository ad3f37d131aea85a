/*
 * Spawns an asteroid at a random point on a circle around the player and flies it in a straight
 * line toward where the player was at spawn time. It destroys itself after a fixed travel
 * distance.
 */
using UnityEngine;

public class Asteroid : MonoBehaviour {

    public GameObject playerUnit;
    public bool tracing = false;

    public float baseSpeed = 400.0f;
    public float m_LeftDis;
    public float m_Speed;
    public Vector3 m_Dir;

    void Start()
    {
        playerUnit = GameObject.Find("PlayerUnit");
        float outerR = Common.GetOuterSizeOfScreen();
        float angle = Random.value * Mathf.PI * 2;
        float x = Mathf.Cos(angle) * outerR;
        float y = Mathf.Sin(angle) * outerR;
        // Speed varies by up to 10 percent either way, so a baseSpeed of 400 gives 360 to 440.
        m_Speed = (1 + (Random.value * 0.2f - 0.1f)) * baseSpeed;
        m_Dir = new Vector3(-x, -y, 0);
        m_Dir.Normalize();
        transform.position = new Vector3(playerUnit.transform.position.x + x, playerUnit.transform.position.y + y, 0);
        // Travel budget that Update counts down; at 400 per second it lasts 12.5 seconds.
        m_LeftDis = 5000;
    }

    void Update()
    {
        transform.position += m_Speed * m_Dir * Time.deltaTime;
        m_LeftDis -= m_Speed * Time.deltaTime;
        if( m_LeftDis < 0)
        {
            Destroy(gameObject);
        }
    }

    void FixedUpdate()
    {
    }

}
