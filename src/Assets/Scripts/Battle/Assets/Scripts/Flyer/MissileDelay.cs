/*
 * Holds back AOEMissile's behaviour for 1.5 seconds after each Init: during that time the missile
 * only moves straight along m_Direction, and AOEMissile.Update runs only afterwards. The child
 * LightEffect starts in the faction's main colour and switches once to its focus colour on the
 * first frame of normal flight.
 */
using UnityEngine;

public class MissileDelay : AOEMissile
{
    private float delay = 1.5f;
    private float delayTimer = 1.5f;
    private bool changeColor;
    private LightEffect effect;
    private Color lightColor;

    public override void Awake()
    {
        base.Awake();
    }
    public override void Init(Vector3 p, Vector3 dir, Unit fromUnit, AttackInfo info)
    {
        delayTimer = delay;
        base.Init(p, dir, fromUnit, info);
        changeColor = false;
        lightColor = Common.factions[m_myUnit.faction].focusColor;
        effect = GetComponentInChildren<LightEffect>();
        if (effect != null)
        {
            effect.OnEffectStart(Common.factions[m_myUnit.faction].mainColor);
        }
    }

    // Update is called once per frame
    void Update()
    {
        delayTimer -= Time.deltaTime;
        if (delayTimer < 0)
        {
            delayTimer = 0;
            base.Update();
            if (!changeColor)
            {
                changeColor = true;

                effect = GetComponentInChildren<LightEffect>();
                if (effect != null)
                {
                    effect.OnEffectStart(lightColor);
                }
            }
        }
        else
        {
            // Straight run at 250 units per second. The distance is taken off m_LeftDistance, so
            // the missile's range still counts it.
            float g = Time.deltaTime * 250;
            transform.position = transform.position + m_Direction * g;

            m_LeftDistance -= g;
        }
    }
    

    void OnCollisionEnter2D(Collision2D coll)
    {
        base.OnCollisionEnter2D(coll);
    }
}
