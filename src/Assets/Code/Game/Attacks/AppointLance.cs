/*
 * Keeps a beam on one target unit and damages it at a fixed interval for a set time. Awake builds
 * a unit-height quad and a private material. Init sets the attacker, colours and hit effect, and
 * Attack starts a shot. Update runs two phases: a growth phase that fades the beam in and
 * stretches it to the hit point without damage, then a damage phase. The damage phase re-casts
 * each frame and calls AttackOn every info.dsc seconds until info.duration elapses. EndAttack
 * clears all state when the target is null, no longer found on the ray, has no hit points, or time
 * runs out.
 */
using UnityEngine;

public class AppointLance : MonoBehaviour
{
    [HideInInspector]
    public Unit target;
	public float width = 64;

    protected AttackInfo m_Info;
    protected Unit m_myUnit;
    protected bool m_AttackInStarting = false;
    protected float m_AttackTimer = 0;
    protected float m_GrowthTimer = 0;
    /// <summary>
    /// Growth is GROWTH_TIME of fade-in plus GROWTH_TIME_AFTER of hold, 0.5 s together, before
    /// damage starts.
    /// </summary>
    protected const float GROWTH_TIME = 0.25f;
    protected const float GROWTH_TIME_AFTER = 0.25f;

    protected Color[] m_Colors;
    protected Vector3[] m_Vertices;
    protected Vector2[] m_UV;
    protected int[] m_Triangles;
    /// <summary>
    /// Countdown to the next damage tick in _TakeAttack. Attack resets it to 0 so the first tick
    /// lands on the first damage frame.
    /// </summary>
    protected float _dscTimer;

    protected HitLanceEffect m_HitEffect = null;

    /// <summary>
    /// Also true during the growth phase, since Attack sets m_AttackTimer before growth starts.
    /// </summary>
    public bool inAttack { get { return m_AttackTimer > 0 && target != null; } }
    protected Color m_Color;
    protected Style m_Style;

    /// <summary>
    /// Shared ray buffer. RaycastNonAlloc writes at most 32 hits into it, so any hits beyond that
    /// are not seen.
    /// </summary>
    private RaycastHit2D[] __tempHits = new RaycastHit2D[32];

    protected Material material;

    public virtual void Init(Unit fromUnit, AttackInfo info)
    {
        m_myUnit = fromUnit;
        m_Info = info;
        // The hit effect is created once and reused by later Init calls.
        if (m_HitEffect == null)
        {
            m_HitEffect = EffectManager.CreateEffect<HitLanceEffect>("Hit", m_Info.hitEffect, Common.factions[m_myUnit.faction].mainColor, m_myUnit.style);
        }
        Color col = Common.factions[fromUnit.faction].mainColor;
        col.a = GetComponent<Renderer>().material.color.a;
        GetComponent<Renderer>().material = new Material(GetComponent<Renderer>().material);
        GetComponent<Renderer>().material.color = col;
        m_Color = Common.factions[m_myUnit.faction].mainColor;
        m_Style = m_myUnit.style;

        material.color = m_Color;
    }

    public virtual void Awake()
    {
        MeshFilter meshFilter = this.gameObject.GetComponent<MeshFilter>();
        MeshRenderer meshRenderer = this.gameObject.GetComponent<MeshRenderer>();
        Mesh mesh = GetComponent<MeshFilter>().mesh;

        int layers = 1;
        m_Triangles = new int[layers * 6];
        m_Vertices = new Vector3[layers * 4];
        m_Colors = new Color[layers * 4];
        m_UV = new Vector2[layers * 4];
        for (int i = 0; i < layers; i++)
        {
            m_UV[4 * i] = new Vector2(0, 0);
            m_UV[4 * i + 1] = new Vector2(1, 0);
            m_UV[4 * i + 2] = new Vector2(0, 1);
            m_UV[4 * i + 3] = new Vector2(1, 1);

            m_Colors[4 * i] = Color.white;
            m_Colors[4 * i + 1] = Color.white;
            m_Colors[4 * i + 2] = Color.white;
            m_Colors[4 * i + 3] = Color.white;
            
            // Height is 1 so that localScale.y equals the beam length: a target 300 away gives a
            // scale of (1, 300, 1). A width of 64 puts x at ±32.
            m_Vertices[0] = new Vector3(-width / 2, 0);
            m_Vertices[1] = new Vector3(width / 2, 0);
            m_Vertices[2] = new Vector3(-width / 2, 1);
            m_Vertices[3] = new Vector3(width / 2, 1);
        }

        for (int i = 0; i < layers; i++)
        {
            m_Triangles[6 * i] = i * 4;
            m_Triangles[6 * i + 1] = i * 4 + 3;
            m_Triangles[6 * i + 2] = i * 4 + 1;
            m_Triangles[6 * i + 3] = i * 4;
            m_Triangles[6 * i + 4] = i * 4 + 2;
            m_Triangles[6 * i + 5] = i * 4 + 3;
        }

        mesh.vertices = m_Vertices;
        mesh.triangles = m_Triangles;
        mesh.uv = m_UV;
        mesh.colors = m_Colors;
        meshRenderer.enabled = false;
        m_AttackTimer = 0;
        m_AttackInStarting = false;
        target = null;

        // A per-instance copy, so colour changes don't reach other objects that share the
        // material.
        material = new Material(GetComponent<MeshRenderer>().material);
        GetComponent<MeshRenderer>().material = material;
    }

    void OnEnable()
    {
        MeshRenderer meshRenderer = this.gameObject.GetComponent<MeshRenderer>();
        meshRenderer.enabled = false;
    }

    void OnDisable()
    {
        EndAttack();
    }

    public virtual void Update()
    {
        if (Common.pause) return;

        // A null target ends the shot. EndAttack runs only if a shot was still timed.
        if (target == null)
        {
            if (m_AttackTimer > 0)
            {
                EndAttack();
            }
            return;
        }

        if (m_AttackInStarting)
        {
            MeshRenderer meshRenderer = this.gameObject.GetComponent<MeshRenderer>();
            if (!meshRenderer.enabled)
            {
                meshRenderer.enabled = true;
            }

            TargetPick pick;
            if (_TakeAttackTest(out pick))
            {
                Vector3 dir = pick.point - transform.position;
                float distance = dir.magnitude;
                float lerp = Mathf.Lerp(0, distance, (GROWTH_TIME - m_GrowthTimer) / GROWTH_TIME);
                // Alpha ramps from 0 to 1 as m_GrowthTimer falls from GROWTH_TIME to 0. For
                // example, 0.1 s left gives (0.25 − 0.1) / 0.25 = 0.6.
                float a = Mathf.Lerp(0, 1f, (GROWTH_TIME - m_GrowthTimer) / GROWTH_TIME);
                transform.localScale = new Vector3(1, distance, 1);
                material.SetColor("_Color", new Color(1, 1, 1, a));

                // The hit effect starts only once the fade-in is complete and the growth timer is
                // no longer positive.
                if (m_HitEffect != null && m_GrowthTimer <= 0)
                {
                    m_HitEffect.GetComponent<HitLanceEffect>().StartEffect();
                    m_HitEffect.transform.position = pick.point + Vector3.forward * -1f;
                }
                m_GrowthTimer -= Time.deltaTime;
                // m_GrowthTimer keeps running below zero for the hold period. At −0.25 the damage
                // phase begins.
                if (m_GrowthTimer <= -GROWTH_TIME_AFTER)
                {
                    m_GrowthTimer = 0;
                    m_AttackInStarting = false;
                }
            }
            else
            {
                EndAttack();
            }
        }
        else
        {
            MeshRenderer meshRenderer = this.gameObject.GetComponent<MeshRenderer>();
            if (m_AttackTimer > 0)
            {
                TargetPick pick;
                if (_TakeAttack(out pick))
                {
                    if (m_HitEffect != null)
                    {
                        m_HitEffect.GetComponent<HitLanceEffect>().StartEffect();
                        m_HitEffect.transform.position = pick.point + Vector3.forward * -1f;
                    }
                    Vector3 dir = pick.point - transform.position;
                    float distance = dir.magnitude;
                    transform.localScale = new Vector3(1, distance, 1);
                }
                else
                {
                    EndAttack();
                }

                // m_AttackTimer counts down only in this phase, so a shot lasts about 0.5 s plus
                // info.duration.
                m_AttackTimer -= Time.deltaTime;
            }
            else
            {
                EndAttack();
            }
        }
    }

    public virtual void EndAttack()
    {
        MeshRenderer meshRenderer = this.gameObject.GetComponent<MeshRenderer>();
        m_AttackTimer = 0;
        m_AttackInStarting = false;
        meshRenderer.enabled = false;
        target = null;
        if (m_HitEffect) m_HitEffect.GetComponent<HitLanceEffect>().StopEffect();
    }
    
	public bool Attack(Unit t, AttackInfo info)
    {
        target = t;
        m_Info = info;
        m_GrowthTimer = GROWTH_TIME;
        m_AttackTimer = m_Info.duration;
        m_AttackInStarting = true;
        _dscTimer = 0;
        // Needs m_Info and target set first, since the cast reads attackDistance and
        // target.faction. A miss ends the shot at once.
        if(_PickAppointed().isNone())
        {
            EndAttack();
            return false;
        }
        if (m_HitEffect) m_HitEffect.GetComponent<HitLanceEffect>().StopEffect();

        return true;
    }

    private TargetPick _PickAppointed()
    {
        Vector3 dir = transform.up;
        // The mask uses the target's own faction, so the ray meets units and shields on the
        // target's side.
        int numberOfHits = Physics2D.RaycastNonAlloc(transform.position, dir, __tempHits, m_Info.attackDistance, LayerManager.GetLayer(target.faction).unitMask);
        TargetPick pick = TargetPick.none;
        for (int i = 0; i < numberOfHits; ++i)
        {
            // A working shield met before the target ends the scan and becomes the pick. If the
            // shield is not working, the same hit is still tested against the target.
            Shield shield = __tempHits[i].collider.GetComponent<Shield>();
            if (shield != null)
            {
                pick = TargetPick.From(ref __tempHits[i]);
                if (pick.shield.IsWork())
                {
                    break;
                }
            }
            // Pick is overwritten by the target test, so a non-matching hit leaves it as none. The
            // first hit that matches target ends the scan.
            pick = TargetPick.IsTarget(target, ref __tempHits[i]);
            if (pick)
            {
                break;
            }
        }

        return pick;
    }

    /// <summary>
    /// 不立刻 Take 攻击，但是要求重 pick 一遍（因为目标可能在向前飞）
    /// </summary>
    public bool _TakeAttackTest(out TargetPick pick)
    {
        Vector3 dir = transform.up;
        int numberOfHits = Physics2D.RaycastNonAlloc(transform.position, dir, __tempHits, m_Info.attackDistance, LayerManager.GetLayer(target.faction).unitMask);
        pick = TargetPick.none;
        for (int i = 0; i < numberOfHits; ++i)
        {
            // Here shields are recognised by the "Shield" tag, not by a Shield component as in
            // _PickAppointed.
            if (__tempHits[i].collider.tag == "Shield")
            {
                pick = TargetPick.From(ref __tempHits[i]);
                if (pick.shield.IsWork())
                {
                    break;
                }
            }
            pick = TargetPick.IsTarget(target, ref __tempHits[i]);
            if (pick)
            {
                break;
            }
        }
        if (pick)
        {
            pick.ToShield();
            // Returns false, dealing no damage, when the picked unit has no hit points left;
            // Update then ends the shot.
            if (pick.unit && pick.unit.curHp <= 0)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    public bool _TakeAttack(out TargetPick pick)
    {
        // Counts down every frame, even when nothing is hit.
        if (_dscTimer > 0)
        {
            _dscTimer -= Time.deltaTime;
        }
        Vector3 dir = transform.up;
        int numberOfHits = Physics2D.RaycastNonAlloc(transform.position, dir, __tempHits, m_Info.attackDistance, LayerManager.GetLayer(target.faction).unitMask);

        pick = TargetPick.none;
        for (int i = 0; i < numberOfHits; ++i)
        {
            if (__tempHits[i].collider.tag == "Shield")
            {
                pick = TargetPick.From(ref __tempHits[i]);
                if (pick.shield.IsWork())
                {
                    break;
                }
            }
            pick = TargetPick.IsTarget(target, ref __tempHits[i]);
            if (pick)
            {
                break;
            }
        }

        if (pick)
        {
            pick.ToShield();
            // With dsc 0.2, the first frame hits and sets the timer to 0.2, and at 60 frames per
            // second the next hit comes about 12 frames later. Adding rather than assigning keeps
            // the rate from drifting.
            if (_dscTimer <= 0)
            {
                m_Info.AttackOn(pick, dir, m_myUnit, "NONE", m_Color, m_Style);
                _dscTimer += m_Info.dsc;
            }
            if (pick.unit && pick.unit.curHp <= 0)
            {
                return false;
            }
            return true;
        }

        return false;
    }

    void OnDestroy()
    {
        if (m_HitEffect)
        {
            m_HitEffect.GetComponent<HitLanceEffect>().Free();
            m_HitEffect = null;
        }
    }
}
