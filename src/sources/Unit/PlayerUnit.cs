using UnityEngine;

public class SkillOverload : Skill
{
    float decelerationFactor;

    PlayerUnit m_myUnit;

    float m_Duration;

    protected override void OnEndCast()
    {
    }

    protected override void OnStartCast()
    {
    }

    public bool IsCasting()
    {
        return GetSkillState() == SkillState.Casting;
    }

    protected override void OnInit(System.Xml.XmlElement skillNode, System.Xml.XmlElement skillBaseAttrNode, System.Xml.XmlElement skillLevelUpAddNode, System.Xml.XmlElement skillStarUpAddNode)
    {
    }
}

public class PlayerUnit : CustomUnit
{
    public const float FLUX_COOL_DURATION = 10.0f;
    public const float FLUX_START_COOL_TIME = 0.5f;


    protected float[] curFluxPersistences = new float[Unit.FLUX_PERSISTENCE_TYPE_COUNT];
    protected float curFluxCoolable;
    protected float curFluxPersistenceTotal;

    protected bool m_Cool;
    protected float m_CoolTimer;

    protected bool m_Overload;


    protected float m_ForceCoolTimeLeft;
    protected float m_ForceCoolRate;


    protected SkillOverload m_SkillOverload;
    protected float noDamagedTimer;
    protected int dodagCounter;

    public override bool IsOverload()
    {
        return m_Overload;
    }

    public override bool Fluxable()
    {
        return true;
    }

    public override void FluxAddCoolabe(float flux)
    {
        m_CoolTimer = 0;
        curFluxCoolable += flux;
    }

    public override void FluxSetPersistence(int fluxId, float flux)
    {
        float oldFlux = curFluxPersistences[fluxId];
        curFluxPersistenceTotal -= oldFlux;
        curFluxPersistenceTotal += flux;
        curFluxPersistences[fluxId] = flux;
    }

    public float curFlux
    {
        get
        {
            return curFluxPersistenceTotal + curFluxCoolable;
        }
    }

    public float curFluxLeft
    {
        get
        {
            return fluxCapacity - curFluxPersistenceTotal - curFluxCoolable;
        }
    }

    GameObject m_flyerNodeGO;

    public void Start()
    {
        m_flyerNodeGO = GameObject.Find("Flyers");
        noDamagedTimer = 0f;
        m_SkillOverload = (SkillOverload)SkillFactory.Create("Overload", 1, 0, this, null);   // its overload skill, which nothing made
        dodagCounter = 0;

        curFluxPersistences[Unit.FLUX_PERSISTENCE_TYPE_ENGINE] = 0;
    }

    void OnGUI()
    {
    }

    public override void Update()
    {
        base.Update();
        if (Common.pause) return;

        m_SkillOverload.OnUpdate();
        if (curFluxPersistenceTotal + curFluxCoolable > fluxCapacity)
        {
            m_Overload = true;
            curFluxCoolable = fluxCapacity - curFluxPersistenceTotal;
            m_CoolTimer = FLUX_START_COOL_TIME;
        }

        if (m_Overload && !m_SkillOverload.IsCasting())
        {
            m_SkillOverload.Cast();
        }

        m_CoolTimer += Time.deltaTime;
        if (m_CoolTimer > FLUX_START_COOL_TIME)
        {
            float currate = fluxCapacity / FLUX_COOL_DURATION;
            curFluxCoolable -= currate * Time.deltaTime;
            if (curFluxCoolable <= 0)
            {
                curFluxCoolable = 0;
                if (m_Overload)
                {
                    m_SkillOverload.Cancel();
                    m_Overload = false;
                }
            }
        }



        if (m_ForceCoolTimeLeft > 0)
        {
            m_ForceCoolTimeLeft -= Time.deltaTime;
            float currate = fluxCapacity / FLUX_COOL_DURATION * m_ForceCoolRate;
            curFluxCoolable -= currate * Time.deltaTime;
            if (curFluxCoolable <= 0)
            {
                curFluxCoolable = 0;
                if (m_Overload)
                {
                    m_SkillOverload.Cancel();
                    m_Overload = false;
                }
            }


            if (m_ForceCoolTimeLeft <= 0)
            {
                m_ForceCoolTimeLeft = 0;
            }
        }
    }

    public void ForceCooldown(float LastTime, float rate)
    {
        m_ForceCoolRate = rate;
        m_ForceCoolTimeLeft = LastTime;
    }
}
