/*
 * Runs a flamethrower attached to a unit. Init records the owner's faction, colour and style, and
 * Attack starts the particles and a duration timer. After a 0.05 second growth delay, Update calls
 * _TakeAttack each frame. The attack ends when the duration runs out, when no opposing target lies
 * in the flame's arc, or when the object is disabled. ChangeFlame and ReChangeFlame switch the
 * particles between a wide, dense, red flame and a narrower, sparser one.
 */
using UnityEngine;

public class RangeFlamer : MonoBehaviour {

    private AttackInfo m_Info;

    private Unit m_Unit;

    private bool m_AttackInStarting = false;

    /// <summary>
    /// Remaining attack time. Zero or less means idle, which both IsAttacking and Update rely on.
    /// </summary>
    private float m_AttackTimer = 0;

    public ParticleSystem m_PS;

    private float m_GrowthTimer;
    private const float GROWTH_TIME = 0.05f;

    protected Color m_Color;
    protected Style m_Style;
    protected int m_Faction;

    private float _dscTimer;
    private float _detectTimer;

    void Awake()
    {
        // Requires a child named FlamePS that holds the ParticleSystem.
        m_PS = this.transform.Find("FlamePS").GetComponent<ParticleSystem>();
        m_AttackTimer = 0;
        m_AttackInStarting = false;
        _dscTimer = 0;
    }

    public void Init(Unit unit)
    {
        m_Unit = unit;
        m_Color = Common.factions[m_Unit.faction].mainColor;
        m_Style = m_Unit.style;
        m_Faction = m_Unit.faction;
    }
    private void OnEnable()
    {
        m_AttackTimer = 0;
    }
    private void OnDisable()
    {
        EndAttack();
    }
    private AttackUtils.AttackRangeFilter m_Filter = new AttackUtils.AttackRangeFilter();
    private RaycastHit2D[] _hits = new RaycastHit2D[96];
    /// <summary>
    /// Per-hit flags parallel to _hits, refilled on each probe.
    /// </summary>
    private bool[] _inArc = new bool[96];
    void Update()
    {
        if (Common.pause)
            return;
        if (m_AttackTimer <= 0)
        {
            return;
        }
        if (m_AttackInStarting)
        {
            m_GrowthTimer -= Time.deltaTime;
            if (m_GrowthTimer <= 0)
            {
                m_GrowthTimer = 0;
                m_AttackInStarting = false;
            }
        }
        else
        {
            // The duration only counts down on frames where targets remain in the arc. An empty
            // arc ends the attack at once.
            if (m_AttackTimer > 0 && 
                _TakeAttack())
            {
                m_AttackTimer -= Time.deltaTime;
                if (m_AttackTimer <= 0)
                {
                    EndAttack();
                }
            }
            else
            {
                EndAttack();
            }
        }

    }

    public void EndAttack()
    {
        m_AttackTimer = 0;
        m_AttackInStarting = false;
        // Stops only when still playing or paused, so a second call from OnDisable after Update
        // already ended the attack changes nothing.
        if(!m_PS.isStopped)
            m_PS.Stop();
    }

    public bool IsAttacking()
    {
        return m_AttackTimer > 0;
    }

    public void Attack(AttackInfo info)
    {
        m_Info = info;
        m_GrowthTimer = GROWTH_TIME;
        m_AttackTimer = m_Info.duration;
        m_AttackInStarting = true;
        m_PS.Play();
        _dscTimer = 0;
        _detectTimer = 0;
    }



	private bool _TakeAttack()
	{
        // Probes run every 0.1 seconds. Between probes it reports success so the attack keeps
        // going.
        _detectTimer -= Time.deltaTime;
        _dscTimer -= Time.deltaTime;
        if (_detectTimer>0)
            return true;
        _detectTimer += 0.1f;

        Vector3 dir = transform.up;
        m_Filter.Clear();
        bool hitAny = false;
        int hit = Physics2D.CircleCastNonAlloc(transform.position, m_Info.attackDistance, Vector2.zero, _hits, float.PositiveInfinity,
                                                                LayerManager.GetLayer(m_Faction).oppUnitMask);
        for (int i = 0; i < hit; i++)
        {
            Vector3 dir_ = VSUtils.V2toV3(_hits[i].point) - transform.position;
            // Uses the contact point, not the unit's centre. Vector3.Angle is 0–180, so an arc of
            // 90 accepts points within 45 degrees of transform.up.
            _inArc[i] = Mathf.Abs(Vector3.Angle(dir, dir_)) < m_Info.attackArc / 2.0f;
        }

        TargetPick tp = TargetPick.none;
        //先爆shield
        for (int i = 0; i < hit; i++)
        {
            if (!_inArc[i])
                continue;
            hitAny = true;
            tp = TargetPick.From(ref _hits[i]);
            tp.ToShield();
            if (tp.shield != null)
            {
                if (m_Filter.Test(ref tp))
                {
                    m_Info.AttackOn(tp, Vector3.zero, m_Unit, "NONE", m_Color, m_Style);
                }
            }
        }
        if (!hitAny)
        {
            return false;
        }
        // Units are hit at most once per dsc. _dscTimer starts at 0, so the first probe after
        // Attack damages them immediately, and adding dsc back keeps the cadence.
        if(_dscTimer > 0)
        {
            return true;
        }
        _dscTimer += m_Info.dsc;
        for (int i = 0; i < hit; i++)
        {
            if (!_inArc[i])
                continue;
            tp = TargetPick.From(ref _hits[i]);
            tp.ToShield();
            if (tp.shield != null)
                continue;
            if (tp)
            {
                Unit t = tp.GetOwnUnit();
                // Units covered by another shield are skipped.
                if (t.IsProjectByOtherShield())
                    continue;
                if (m_Filter.Test(ref tp))
                {
                    m_Info.AttackOn(tp, Vector3.zero, m_Unit, "NONE", m_Color, m_Style);
                }
            }
        }
        return true;
	}

    public void ChangeFlame()
    {
        ParticleSystem.ColorBySpeedModule _Color = m_PS.colorBySpeed;
        ParticleSystem.ShapeModule _Shape = m_PS.shape;
        ParticleSystem.EmissionModule _Emission = m_PS.emission;
        _Emission.enabled = true;
        // Wide mode: 1000 particles per second over a 120 degree arc, tinted red by speed, with
        // the emitter turned to 33 degrees in world space.
        _Emission.rateOverTime = 1000;
        _Shape.enabled = true;
        _Shape.arc = 120f;
        _Color.enabled = true;
        _Color.color = Color.red;
        m_PS.transform.rotation =Quaternion.Euler(0,0,33);
    }
    public void ReChangeFlame()
    {
        ParticleSystem.ColorBySpeedModule _Color = m_PS.colorBySpeed;
        ParticleSystem.ShapeModule _Shape = m_PS.shape;
        ParticleSystem.EmissionModule _Emission = m_PS.emission;
        // Narrow mode: a 60 degree arc at 300 particles per second, speed tinting off, and the
        // emitter at 60 degrees.
        _Shape.arc = 60f;
        _Emission.rateOverTime = 300;
        _Color.enabled = false;
        m_PS.transform.rotation = Quaternion.Euler(0, 0, 60);
    }
}
