/*
 * A spinning debris piece that flies from a unit in a random direction, slows down and explodes.
 * Init picks speed, deceleration, spin, range and lifetime; visual-only pieces get smaller values
 * and no physics body, while damaging ones gain a Rigidbody2D and carry an attack value. Update
 * moves the piece on each unpaused frame. Once distance, time or speed runs out or a collision has
 * flagged it, Update spawns an "Explode" effect and destroys it. CheckDodagSucc reports one dodge
 * when the piece is about to leave a circle.
 */
using UnityEngine;

public class Fragment : MonoBehaviour, IDodagable
{
    /// <summary>
    /// Change per second in m_Info.speed; it is negative in both Init branches, so the piece only
    /// slows down.
    /// </summary>
    private float m_Acc;
    private float m_LeftDistance;
    private float m_LeftTime;
    private Vector3 m_Direction;
    /// <summary>
    /// Set by a collision so that Update ends the piece.
    /// </summary>
    private bool m_DestroySelf;

    /// <summary>
    /// Makes the dodge report fire at most once.
    /// </summary>
    private bool m_Dodaged;

    private AttackInfo m_Info;
    private bool m_ShowOnly;
    private Unit m_myUnit;

    public void Init(Unit u, bool showOnly, int attack)
    {
        m_myUnit = u;
        m_Info = new AttackInfo();
        m_ShowOnly = showOnly;
        if (showOnly)
        {
            m_Info.speed = Random.Range(50.0f, 100.0f);
            m_Acc = Random.Range(-10.0f, -15.0f);

            // Integer angle from 0 to 359 degrees.
            int seed = (int)Random.Range(0, 360);
             m_Direction = VSUtils.AngleToDir(seed);

            m_Info.rotateSpeed = Random.Range(0, 360);

            m_LeftDistance = Random.Range(30.0f, 60.0f);
            m_LeftTime = Random.Range(0.2f, 0.4f);
        }
        else
        {
            m_Info.speed = Random.Range(50,200);
            m_Acc = Random.Range(-20, -50);

            int seed = (int)Random.Range(0, 360);
            m_Direction = VSUtils.AngleToDir(seed);

            m_Info.rotateSpeed = Random.Range(45, 360);

            m_LeftDistance = Random.Range(100.0f, 400.0f);

            m_LeftTime = Random.Range(1.0f, 2.5f);
            m_Info.attack = attack;
            // Only damaging pieces get a body. With gravity and drag zeroed, physics neither pulls
            // nor slows it, and Update moves the transform directly.
            var rgb2d = gameObject.AddComponent<Rigidbody2D>();
            rgb2d.mass = 0.0f;
            rgb2d.gravityScale = 0.0f;
            rgb2d.angularDrag = 0.0f;
            rgb2d.drag = 0.0f;
        }

        // The burn visual is attached as a child at local z -1.
        GameObject go = StyleDefine.Instantiate(u, "Burn_Fragment");
        go.transform.SetParent(transform);
        go.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);

    }

    void Update()
    {
        if (Common.pause)
        {
            return;
        }
        //加速
        float speed = Time.deltaTime * m_Info.speed;
        // speed here is this frame's distance; it is used both for the move and to shrink
        // m_LeftDistance.
        transform.position += m_Direction * speed;
        m_Info.speed += m_Acc * UnityEngine.Time.deltaTime;
        //旋转
        transform.Rotate(new Vector3(0, 0, UnityEngine.Time.deltaTime * m_Info.rotateSpeed));

        //缩短距离
        m_LeftDistance -= speed;
        m_LeftTime -= UnityEngine.Time.deltaTime;
        // Example: a damaging piece at speed 50 with m_Acc -20 falls to the floor of 10 after 2 s,
        // having covered 60 units, unless its 1 to 2.5 s lifetime ends first.
        if (m_LeftDistance < 0.0f || m_DestroySelf || m_LeftTime < 0.0f || m_Info.speed < 10)
        {
            EffectManager.CreateEffect("Explode", "Fragment", Color.white, m_myUnit.style, this.transform.position, null);
            Destroy(gameObject);
        }
    }

    public virtual void OnCollisionEnter2D(Collision2D coll)
    {
        if (m_DestroySelf)
        {
            return;
        }

        // Visual-only pieces pass through collisions unchanged.
        if (m_ShowOnly)
        {
            return;
        }

        // Destroy takes effect at the end of the frame, so the flag set next still blocks repeat
        // collision handling in the meantime.
        Destroy(gameObject);

        m_DestroySelf = true;
    }

    public DodagResult CheckDodagSucc(Vector3 center, float r)
    {
        if (m_Dodaged)
        {
            return DodagResult.Already;
        }

        //计算点A(自己)到点center的距离是否小于r
        float r2 = r * r;
        // Squared lengths avoid a square root. Example: with r 50, a piece 40 from center whose up
        // vector points outward gives a point 70 away, so it counts as leaving the circle. The
        // test uses transform.up, not the flight direction.
        Vector3 disAC = transform.position - center;
        //计算前法线30后的坐标
        Vector3 futureAnchor = disAC + (transform.up * 30);
        //如果A在圆内，并且AF还在圆外，则说明自己没有穿透圆，可以进入处理阶段
        if (disAC.sqrMagnitude < r2 && futureAnchor.sqrMagnitude > r2) //使得粒子在移动量大时不会失效
        {
            m_Dodaged = true;

            var textDraw = GetComponent<TextDraw>();
            if (textDraw == null)
            {
                textDraw = gameObject.AddComponent<TextDraw>();
            }

            textDraw.Show("dodage", 0.8f, transform.position, 0, 1, 0);

            return DodagResult.Succ;
        }

        // Returned while the piece is outside the circle or still well inside it.
        return DodagResult.NoResultNow;
    }

}
