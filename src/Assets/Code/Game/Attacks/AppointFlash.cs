/*
 * Draws a lightning quad from this object toward one chosen unit and deals a single hit to it.
 * Awake builds a one-quad mesh and a private material. Attack picks t through
 * PickAppointed_IgnoreShield along the up direction, sizes the quad to reach it, shows it and
 * starts _TakeAttack, which applies the damage after TAKE_ATTACK_DELAY. Update then cycles
 * textures over effectDuration and re-picks the target each frame to stretch the quad. It hides
 * the renderer when the target is gone or the timer runs out.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 点名闪电 - 随时间发生作用
/// </summary>
public class AppointFlash : MonoBehaviour
{
    public float width;
    public Texture[] textures;
    public float effectDuration;

    public string hitEffectType = string.Empty;
    /// <summary>
    /// 攻击生效的延迟。
    /// </summary>
    private const float TAKE_ATTACK_DELAY = 0.05f;
    /// <summary>
    /// Positive while the bolt is showing. Attack sets it to effectDuration and Update counts it
    /// down.
    /// </summary>
    private float m_AttackTimer = 0;

    /// <summary>
    /// 数据信息
    /// </summary>
    private Vector3[] m_Vertices = null;
    private Material m_Mat;

    /// <summary>
    /// 攻击目标
    /// </summary>
    private Unit m_Target;
    private AttackInfo m_Info;

    /// <summary>
    /// 自身颜色。
    /// </summary>
    protected Color m_Color;
    protected Style m_Style;

    void Awake()
    {
        MeshFilter meshFilter = this.gameObject.GetComponent<MeshFilter>();
        MeshRenderer meshRenderer = this.gameObject.GetComponent<MeshRenderer>();
        //加载材质球
        m_Mat = new Material(GetComponent<MeshRenderer>().material);
        Mesh mesh = GetComponent<MeshFilter>().mesh;

        int[] triangles = new int[1 * 6];
        m_Vertices = new Vector3[1 * 4];

        Vector2[] uv = new Vector2[1 * 4];
        for (int i = 0; i < 1; i++)
        {

            uv[4 * i] = new Vector2(0, 0);
            uv[4 * i + 1] = new Vector2(1, 0);
            uv[4 * i + 2] = new Vector2(0, 1);
            uv[4 * i + 3] = new Vector2(1, 1);
        }

        for (int i = 0; i < 1; i++)
        {
            // Two triangles, (0,3,1) and (0,2,3), cover the quad whose corners run bottom-left,
            // bottom-right, top-left, top-right.
            triangles[6 * i] = i * 4;
            triangles[6 * i + 1] = i * 4 + 3;
            triangles[6 * i + 2] = i * 4 + 1;
            triangles[6 * i + 3] = i * 4;
            triangles[6 * i + 4] = i * 4 + 2;
            triangles[6 * i + 5] = i * 4 + 3;
        }

        // Vertices are all zero until Attack gives them a length, so the quad starts empty.
        mesh.vertices = m_Vertices;
        mesh.triangles = triangles;
        mesh.uv = uv;
        meshRenderer.enabled = false;
        meshRenderer.material = m_Mat;

        mesh.RecalculateBounds();
    }

    void OnEnable()
    {
        MeshRenderer meshRenderer = this.gameObject.GetComponent<MeshRenderer>();
        meshRenderer.enabled = false;
    }

    void OnDisable()
    {
        MeshRenderer meshRenderer = this.gameObject.GetComponent<MeshRenderer>();
        meshRenderer.enabled = false;
    }

    void Update()
    {
        if (Common.pause) return;

        // Without textures the bolt is never drawn, since the else branch keeps the renderer off.
        if (m_AttackTimer > 0 && textures.Length > 0)
        {
            if (m_Target == null)
            {
                m_AttackTimer = 0;
                MeshRenderer meshRenderer = this.gameObject.GetComponent<MeshRenderer>();
                meshRenderer.enabled = false;

                return;
            }
            // For example, with effectDuration 0.5, 5 textures and a timer of 0.25: 0.5 − 0.01 =
            // 0.49, Lerp gives 2.45, so texture 2 is used.
            int index = Mathf.FloorToInt(Mathf.Lerp(0, textures.Length, (effectDuration - m_AttackTimer) / effectDuration - 0.01f));
            m_Mat.mainTexture = textures[index];

            Vector3 vec = transform.up;
            TargetPick pick = TargetPick.PickAppointed_IgnoreShield(m_Target, transform.position, vec, m_Info.attackDistance);
            if (pick)
            {
                Vector3 dir = pick.point - transform.position;
                // The 1.1 factor overshoots the hit point by a tenth, so a hit 200 away gives a
                // quad 220 long along local y.
                float distance = dir.magnitude * 1.1f;
                m_Vertices[0] = new Vector3(-width / 2, 0);
                m_Vertices[1] = new Vector3(width / 2, 0);
                m_Vertices[2] = new Vector3(-width / 2, distance);
                m_Vertices[3] = new Vector3(width / 2, distance);

                this.gameObject.GetComponent<MeshFilter>().mesh.vertices = m_Vertices;
            }

            m_AttackTimer -= Time.deltaTime;
            if (m_AttackTimer <= 0)
            {
                m_AttackTimer = 0;
                MeshRenderer meshRenderer = this.gameObject.GetComponent<MeshRenderer>();
                meshRenderer.enabled = false;
            }
        }
        else
        {
            MeshRenderer meshRenderer = this.gameObject.GetComponent<MeshRenderer>();
            meshRenderer.enabled = false;
        }
    }

    /// <summary>
    /// 闪电攻击
    /// </summary>
    /// <param name="t">目标</param>
    public bool Attack(Unit fromUnit, Unit t, AttackInfo info)
    {
        Vector3 vec = VSUtils.Up(transform);
        float distance = info.attackDistance;
        m_Color = Common.factions[fromUnit.faction].mainColor;
        m_Style = fromUnit.style;

        TargetPick pick = TargetPick.PickAppointed_IgnoreShield(t, transform.position, vec, distance);

        if (pick)
        {
            // A target already at zero hit points is refused, and Attack returns false without
            // showing anything.
            if (pick.unit && pick.unit.curHp <= 0)
            {
                return false;
            }

            m_Target = t;
            m_AttackTimer = effectDuration;

            MeshRenderer meshRenderer = this.gameObject.GetComponent<MeshRenderer>();
            meshRenderer.enabled = true;
            m_Info = info;

            Vector3 dir = pick.point - transform.position;
            float dist = dir.magnitude * 1.1f;
            m_Vertices[0] = new Vector3(-width / 2, 0);
            m_Vertices[1] = new Vector3(width / 2, 0);
            m_Vertices[2] = new Vector3(-width / 2, dist);
            m_Vertices[3] = new Vector3(width / 2, dist);

            this.gameObject.GetComponent<MeshFilter>().mesh.vertices = m_Vertices;
            m_Mat.mainTexture = textures[0];

            // Damage is dealt once per Attack, through this coroutine. Update only redraws.
            StartCoroutine(_TakeAttack(fromUnit, info, pick, vec));

            return true;
        }
        return false;
    }

    IEnumerator _TakeAttack(Unit fromUnit, AttackInfo info, TargetPick pick, Vector3 v)
    {
        yield return new WaitForSeconds(TAKE_ATTACK_DELAY);
        // Uses the pick and direction captured when Attack ran, not the point Update re-picks.
        info.AttackOn(pick, v, fromUnit, hitEffectType, m_Color, m_Style);
    }
}
