/*
 * Animates a beam attached to its parent. Init places it at the parent's origin with no rotation
 * and records team and info. From Start it stretches its y scale by m_GrowthScale per second until
 * it passes m_EndlessLen, then holds. End must come after Start has run; it slides the beam
 * forward while shrinking it, and destroys the object once the scale drops below 1. Each frame it
 * box-casts its collider against the team's opposing units.
 */
using UnityEngine;

public class Laser : MonoBehaviour {
    protected AttackInfo m_Info;
    private LaserState m_State;
    private float m_GrowthSpeed;
    private enum LaserState
    {
        Start,
        End,
        Normal
    }
    private int m_Team;
    private float m_EndlessLen = 1000f;
    private float m_GrowthScale = 100f;
    public float GetSpeed()
    {
        return 99999;
    }
    public void Init(Vector3 p, Vector3 dir, float firstDeltaTime, int team, GameObject fromGO, AttackInfo info)
    {
        transform.localEulerAngles = new Vector3(0, 0, 0);
        transform.localPosition = new Vector3(0, 0, 0);
        m_Team = team;
        m_Info = info; 
    }
    public void End() {
        m_State = LaserState.End;
    }
	// Use this for initialization
	void Start () {
        m_State = LaserState.Start;
        m_GrowthSpeed = this.GetComponent<SpriteRenderer>().sprite.rect.height * m_GrowthScale;
    }
	
	// Update is called once per frame
	void Update () {
        if(m_State == LaserState.Start)
        {
            transform.localScale = new Vector3(1, transform.localScale.y + m_GrowthScale*Time.deltaTime, 1);
            // At 100 per second, a y scale of 1 passes 1000 after about 10 seconds.
            if(transform.localScale.y > m_EndlessLen)
            {
                m_State = LaserState.Normal;
            }
        }
        else if (m_State == LaserState.End)
        {
            // Each second it moves by the sprite's pixel height times the growth rate while the
            // scale shrinks.
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + m_GrowthSpeed * Time.deltaTime,
                                                    transform.localPosition.z); 
            transform.localScale = new Vector3(1, transform.localScale.y - m_GrowthScale * Time.deltaTime, 1);
            if (transform.localScale.y < 1)
            {
                Destroy(gameObject);
            }
        }
        BoxCollider2D box = GetComponent<BoxCollider2D>();
        Vector3 offset = transform.TransformVector(new Vector3(box.offset.x, box.offset.y,0));
        Vector3 center = transform.position + offset;
        Vector2 boxCenter = new Vector2(center.x, center.y);
        // BoxCollider2D size is in local units, so its height is multiplied by the stretched y
        // scale. The offset goes through TransformVector so that it follows scale and rotation.
        Vector2 boxSize = new Vector2(box.size.x, box.size.y * transform.localScale.y);
        RaycastHit2D[] hit = Physics2D.BoxCastAll(boxCenter, boxSize, transform.eulerAngles.z, new Vector2(0f, 0f),
                                                            float.PositiveInfinity, LayerManager.GetLayer(m_Team).oppUnitMask);
        foreach(var t in hit)
        {
            
        }
    }
}
