/*
 * Drives a pooled ion projectile that flies toward a point, becomes a stationary pulsing field,
 * and then bursts. Init must run before Update and resets every timer, so one object can be reused
 * through FlyerManager. Update moves m_Timer through two phases: flight, which ends on arrival
 * after at least one second, and a 3.15 second hold for which the timer restarts at zero. Every
 * dsc seconds in either phase, _TakeAttack damages opposing shields and units inside the current
 * radius r and gives them the owner's AttackDown buff. The hold ends with a larger AOE and the
 * object going back to the pool.
 */
using UnityEngine;

/*************
 * 离子炸弹Ion
 */
public class IonBullet : MonoBehaviour, IBullet
{
    public UnityEngine.Sprite[] flyAnimSprites;
    public float flyAnimDuration = 0.0f;
    protected AttackInfo m_Info;
    /// <summary>
    /// Info for the final burst. It is built in Init before any ramp-up, so its attack is twice the
    /// base attack, not twice the ramped value.
    /// </summary>
    protected AttackInfo m_AOEInfo = new AttackInfo();
    protected Vector3 m_Direction;

    protected float m_Angle;

    private Vector3 m_DestPos;
    /// <summary>
    /// False while flying and true during the hold. m_Timer restarts at zero when this flips, so
    /// every timing threshold in Update is relative to the current phase.
    /// </summary>
    private bool m_Arrive = false;
    private float m_Timer = 0.0f;

    private Anim m_Anim = new Anim();
    protected int curFaction = -1;

    protected int m_Faction;
    protected bool m_DestroySelf = false;
    protected float m_DestroyTimer = 0f;
    protected Unit m_myUnit;

    protected Color m_Color;
    protected Style m_Style;

    private float m_AttackCDTimer = 0.0f;
    protected bool m_Dodaged = false;
    public string aoeName = "AOE";
    public bool useTeamColor = true;
    private Color orignColor;
    /// <summary>
    /// Colour, style and faction are captured only on the first Init and are kept for every later
    /// reuse of this pooled object.
    /// </summary>
    private bool firstInit = false;

    private AttackUtils.AttackRangeFilter m_Filter = new AttackUtils.AttackRangeFilter();

    private SpriteRenderer sprite;

    /// <summary>
    /// Fraction of aoeRadius used for the launch scale. The flight grow-in starts from it, and it
    /// also sets the 20% depth of the alpha flicker.
    /// </summary>
    private const float startRadiusScale = 0.2f;

    /// <summary>
    /// Fixed hit buffer: CircleCastNonAlloc stores at most 96 results per tick and drops the rest.
    /// </summary>
    private RaycastHit2D[] _hits = new RaycastHit2D[96];

    /// <summary>
    /// Attack value taken at Init. The hold-phase ramp recomputes m_Info.attack from it each frame
    /// instead of compounding.
    /// </summary>
    int baseAttack;
    private SkillAttackDown skillAttackDown;
    /// <summary>
    /// Caches the renderer and its prefab alpha, which every later alpha change scales against. The
    /// flip-book animation is set up only when a duration is given.
    /// </summary>
    public virtual void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();
        orignColor = sprite.color;
        if (flyAnimDuration > 0)
        {
            m_Anim.Init(flyAnimSprites, flyAnimDuration, TransparentRamp.None);
        }
    }
    public virtual void Init(Vector3 p, Vector3 dir, Unit fromUnit, AttackInfo info)
    {
        m_Direction = dir; m_Direction.z = 0;
        m_Angle = VSUtils.DirToAngle(m_Direction);
        m_myUnit = fromUnit;
        transform.position = p;
        transform.up = dir;
        // Both infos are copies, so the ramp-up in Update and the burst changes never alter the
        // caller's AttackInfo.
        m_Info = info.Copy();
        m_AOEInfo = m_Info.Copy();
        baseAttack = m_Info.attack;
        m_AOEInfo.aoeEffect = aoeName;
        // The burst gets 1.5 times the field's radius and twice its base attack. For example,
        // radius 4 and attack 10 give a burst of radius 6 and attack 20.
        m_AOEInfo.aoeRadius = m_AOEInfo.aoeRadius * 1.5f;
        m_AOEInfo.attack *= 2;
        if (flyAnimDuration > 0)
        {
            m_Anim.Play(0, false, 0.0f);
        }
        // The owner's AttackDown skill is the buff template that _TakeAttack adds to each target
        // it damages.
        skillAttackDown = (SkillAttackDown)fromUnit.skillList.Get("AttackDown");

        if (info.targetLocked)
        {
            m_DestPos = info.targetLocked.position;
        }
        else
        {
            // Without a locked target, the destination is attackDistance along dir, jittered by
            // ±5%. A distance of 100 lands between 95 and 105 units away.
            m_DestPos = p + (m_Info.attackDistance * Random.Range(0.95f, 1.05f)) * dir;
        }
        m_DestroySelf = false;
        // Matches the start of the half-second grow-in in Update, so the size does not jump on the
        // first frame.
        transform.localScale = new Vector3(startRadiusScale* info.aoeRadius, startRadiusScale* info.aoeRadius, 1);
        // The first damage tick comes one dsc interval after launch.
        m_AttackCDTimer = m_Info.dsc;
        m_Timer = 0;
        m_Arrive = false;
        VSAudioPlayer.Play(VSAudio.FireIon, 1);
        if (!firstInit)
        {
            firstInit = true;
            EffectManager.CreateChildrenEffect(transform, m_myUnit);
            m_Color = Common.factions[fromUnit.faction].mainColor;
            m_Style = fromUnit.style;
            m_Faction = fromUnit.faction;
            if(useTeamColor)
                sprite.color = VSUtils.Alpha(Common.factions[fromUnit.faction].mainColor, orignColor.a);
        }
    }

    protected virtual void _SelfDestory()
    {
        FlyerManager.Free(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        if (Common.pause)
            return;
        // Set once the burst is spawned, so a freed object does nothing until the next Init clears
        // it.
        if (m_DestroySelf)
            return;
        m_Anim.OnUpdate(sprite);

        m_Timer += Time.deltaTime;
        // The attack ramps in half-second steps over the last 1.15 seconds of the hold. t =
        // ceil((m_Timer-2)/0.5) is 1, 2 or 3, so a base of 10 becomes 15, 20, then 25.
        if (m_Arrive && m_Timer < 2f+1.15f && m_Timer >2)
        {
            int t = Mathf.CeilToInt((m_Timer - 2) / 0.5f);
            m_Info.attack = Mathf.CeilToInt(baseAttack * (1 + t * 0.5f));
        }

        // r is both the visual scale and the hit radius passed to _TakeAttack.
        float r = 0;
        if (m_Arrive)
        {
            if (m_Timer < 2f+1.15f)
            {
                if (m_Timer > 2)
                {
                    // In the final 1.15 seconds the field shrinks linearly from full radius to
                    // half, with a fast 0.2 second pulse up to 7.5% larger.
                    float k = (m_Timer - 2) / (2 + 1.15f- 2);
                    r = m_Info.aoeRadius * Mathf.Lerp(1, 0.5f, k);
                    float k2 = (Mathf.PingPong(m_Timer - 0.5f, 0.1f) / 0.1f);
                    float v = r * (1 + k2 *0.075f);
                    transform.localScale = new Vector3(v, v, 1);
                }
                else
                {
                    r = m_Info.aoeRadius;
                    // PingPong over 0.25 swings k 0→1→0 every half second, so the size breathes
                    // between 100% and 95% of the radius.
                    float k = (Mathf.PingPong(m_Timer - 0.5f, 0.25f) / 0.25f);
                    float v = r * (1 - (k * 0.05f));
                    transform.localScale = new Vector3(v, v, 1);
                }
            }
        }
        else
        {
            if (m_Timer < 0.5f)
            {
                // Grow-in: the scale goes from 0.2×aoeRadius to the full radius over the first
                // half second of flight.
                float k = m_Timer / 0.5f;
                r = m_Info.aoeRadius * Mathf.Lerp(startRadiusScale, 1, k);
                transform.localScale = new Vector3(r, r, 1);
            }
            else
            {
                r = m_Info.aoeRadius;
                float k = (Mathf.PingPong(m_Timer - 0.5f, 0.25f) / 0.25f);
                float v = r * (1 - (k * 0.05f));
                transform.localScale = new Vector3(v, v, 1);
            }
        }

        if (m_Arrive)
        {
            if (m_Timer < 2f+1.15f)
            {
                if (m_Timer > 2)
                {
                    float k = (m_Timer - 2) / (2+1.15f-2);
                    // Fades from the prefab alpha to fully opaque as the field collapses toward
                    // the burst.
                    float af = Mathf.Lerp(orignColor.a, 1, k);
                    sprite.color = VSUtils.Alpha(sprite.color, af);
                }
                else
                {
                    // k cycles 0→1→0 every 2 seconds, so alpha flickers between 80% and 100% of
                    // the prefab alpha.
                    float k = (Mathf.PingPong(m_Timer - 0.5f, 1));
                    float af =(1 - startRadiusScale * k) * orignColor.a;
                    sprite.color = VSUtils.Alpha(sprite.color, af);
                }
            }
        }
        else
        {
            if (m_Timer < 0.5f)
            {
                float k = m_Timer / 0.5f;
                float af = Mathf.Lerp(0.5f, 1, k) * orignColor.a;
                sprite.color = VSUtils.Alpha(sprite.color, af);
            }
            else
            {
                float k = (Mathf.PingPong(m_Timer - 0.5f, 1));
                float af = (1 - startRadiusScale * k) * orignColor.a;
                sprite.color = VSUtils.Alpha(sprite.color, af);
            }
        }
        if(!m_Arrive)
        {
			Vector3 nd = m_DestPos - transform.position;
			nd.z = 0;
			// Arrival counts once the destination is behind the flight direction (dot ≤ 0) or
			// closer than one tenth of a second of travel, that is, a distance below speed×0.1.
			if( Vector3.Dot(nd, m_Direction) <= 0 ||
			   (transform.position - m_DestPos).sqrMagnitude < m_Info.speed * m_Info.speed * 0.1f * 0.1f )
			{
                // The switch waits for at least one second of flight. Before that, a projectile
                // near its destination stays parked and neither moves nor holds.
                if(m_Timer > 1)
                {
                    //黑洞开始
                    m_Arrive = true;
                    m_Timer = 0;
                }
			}
			else
			{
                // Steers toward the fixed m_DestPos captured in Init, turning by at most
                // rotateSpeed.
                VSUtils.RotateToDir(nd, ref m_Angle, m_Info.rotateSpeed);
                m_Direction = VSUtils.AngleToDir(m_Angle);
                m_Direction.z = 0;
                float f = Time.deltaTime * m_Info.speed;
                transform.position = transform.position + m_Direction * f;
            }
        }

        if (m_Arrive)
        {
            if (m_Timer < 2f+1.15f)
            {
                // Spin speed ramps from 0 to 90 degrees per second across the hold. In flight it
                // spins at 180 degrees per second the other way.
                float con = m_Timer / (2f + 1.15f);
                float k = Mathf.Lerp(0f, 90f, con);
                transform.Rotate(new Vector3(0f, 0f, k * Time.deltaTime));
            }
        }
        else
        {
            float k = -(180);
            transform.Rotate(new Vector3(0f, 0f, k * Time.deltaTime));
        }

        // The hold is over: the burst is spawned here and the object goes back to the pool, with
        // no damage tick on this frame.
        if (m_Arrive && m_Timer> (2 + 1.15f))
        {
            m_DestroySelf = true;
            FlyerManager.CreateAOE(aoeName, transform.position, m_AOEInfo, null, m_Style, m_Faction);
            FlyerManager.Free(gameObject);
            return;
        }
        // Adding dsc back keeps the leftover time, so ticks stay on a fixed cadence despite uneven
        // frame times.
        m_AttackCDTimer -= Time.deltaTime;
        if(m_AttackCDTimer < 0)
        {
            m_AttackCDTimer += m_Info.dsc;
            _TakeAttack(transform.position, r);
        }
    }

    /// <summary>
    /// Damages opposing targets overlapped by a circle of radius r at p. The filter is cleared per
    /// call, so each target is hit at most once per tick. Shields are handled first, units under
    /// another shield are skipped, and AttackDown is added only when the target has no buff of that
    /// name.
    /// </summary>
    private void _TakeAttack(Vector3 p,float r)
    {
        m_Filter.Clear();
        int hit = Physics2D.CircleCastNonAlloc(p, r, Vector2.zero, _hits, float.PositiveInfinity, LayerManager.GetLayer(m_Faction).oppUnitMask);
        TargetPick tp = TargetPick.none;
        //先爆shield
        for (int i = 0; i < hit; i++)
        {
            tp = TargetPick.From(ref _hits[i]);
            tp.ToShield();
            if (tp.shield != null)
            {
                if (m_Filter.Test(ref tp))
                {
                    m_Info.AttackOn(tp, Vector3.zero, m_myUnit, "NONE", m_Color, m_Style);
                    var tu = tp.GetOwnUnit();
                    if (tu.buffList.Get(skillAttackDown.name) == null)
                    {
                        Buff.CreateAndAdd(tu, skillAttackDown);
                    }
                }
            }
        }

        for (int i = 0; i < hit; i++)
        {
            tp = TargetPick.From(ref _hits[i]);
            tp.ToShield();
            if (tp.shield != null)
                continue;
            if (tp)
            {
                Unit t = tp.GetOwnUnit();
                if (t.IsProjectByOtherShield())
                    continue;
                if (m_Filter.Test(ref tp))
                {
                    m_Info.AttackOn(tp, Vector3.zero, m_myUnit, "NONE", m_Color, m_Style);
                    if (t.buffList.Get(skillAttackDown.name) == null)
                    {
                        Buff.CreateAndAdd(t, skillAttackDown);
                    }
                }

            }
        }

    }


}
