/*
 * Boss skill that fires repeated volleys of bullets from the unit's child transforms whose names
 * start with "Strafe", starting one second after init or reuse in battle. Each volley fans
 * attackCount shots across a 90-degree arc and a 160-unit sideways line at each fire point, spread
 * over duration seconds. The sweep direction alternates between volleys and between neighbouring
 * fire points.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class SkillBossStrafe : Skill
{
    public float hpRecoverPercent;
    public float radius;

    private int attackCount = 0;
    private int circleCount = 0;
    private float m_FireCooldown = 0f;
    private AttackInfo attackInfo = new AttackInfo();
    private string flyerTypeName = "Missile";
    private int channel = -1;
    private int playerId = -1;
    private int dir = 1;
    private List<Transform> firePoints = new List<Transform>();

    private float _findCDTimer = 0f;
    private Unit m_Dest1;
    private Unit m_Dest2;

    private bool startFire = false;

    public override void OnUpdate()
    {
        if (startFire)
        {
            m_FireCooldown -= Time.deltaTime;
            if (m_FireCooldown <= 0f)
            {
                _FireImp();
                // Adding rather than resetting keeps the volley period at duration even when a
                // frame overshoots zero.
                m_FireCooldown += duration;
            }
        }

        _findCDTimer -= Time.deltaTime;
        base.OnUpdate();
    }

    private void _FireImp()
    {
        for (int i = 0; i < firePoints.Count; i++)
        {
            // With count 5, dA is 22.5, so j 0..4 gives -45, -22.5, 0, 22.5, 45 degrees around the
            // point's up direction; Max keeps a count of 1 from dividing by zero.
            float dA = 90f / Mathf.Max(attackCount - 1, 1);
            float startAngle = VSUtils.DirToAngle(firePoints[i].up);
            for (int shot = 0; shot < attackCount; shot++)
            {
                int j = shot;
                if (dir < 0)
                {
                    // Reversing j on backward volleys, and again on odd fire points, makes
                    // neighbouring points sweep opposite ways.
                    j = attackCount - j - 1;
                }
                if (i % 2 == 1)
                {
                    j = attackCount - j - 1;
                }
                float curAngle = startAngle - 45f + dA * j;

                // Shot k waits duration/(count-1)*k, so a volley's last shot leaves just as the
                // next volley is due.
                VS2BattleMain.instance.StartCoroutine(_FireOne(duration / Mathf.Max(attackCount - 1, 1) * shot, firePoints[i], j, VSUtils.AngleToDir(curAngle)));
            }
        }

        dir = -dir;
    }

    private IEnumerator _FireOne(float time, Transform t, int idx, Vector3 dir)
    {
        yield return new WaitForSeconds(time);

        // The unit or fire point may be destroyed during the wait, and the shot is then dropped.
        if (unit != null && t != null)
        {
            float dD = 160f / Mathf.Max(attackCount - 1, 1);
            // The offset along t.right runs from +80 at idx 0 to -80 at the last idx; with count
            // 5, dD is 40, giving 80, 40, 0, -40, -80.
            Vector3 startPosition = t.position + t.right * (80f - idx * dD);

            FlyerManager.CreateBullet(flyerTypeName, dir, startPosition, unit, attackInfo);
        }
    }

    protected override void OnEndCast()
    {
    }

    protected override void OnStartCast()
    {
    }

    private IEnumerator _StartCastSkill(float time)
    {
        yield return new WaitForSeconds(time);
        startFire = true;
    }

    protected override void OnInit(XmlElement skillNode, XmlElement skillBaseAttrNode,
        XmlElement skillLevelUpAddNode, XmlElement skillStarUpAddNode)
    {
        mode = SkillMode.TriggerCast;
        startFire = false;

        if (Common.isInBattle)
        {
            VS2BattleMain.instance.StartCoroutine(_StartCastSkill(1f));
        }

        int star = part.star;
        attackInfo.LoadFromNode(skillBaseAttrNode, skillLevelUpAddNode, skillStarUpAddNode, DamageType.Normal, part.level, star);
        flyerTypeName = VSUtils.ReadAttrStr(skillBaseAttrNode, "bullet", flyerTypeName);

        // Base count 3 with a star bonus of 1 at star 2 gives 5 shots.
        attackCount = VSUtils.ReadAttrInt(skillBaseAttrNode, "count", 0) + VSUtils.ReadAttrInt(skillStarUpAddNode, "count", 0) * star;
        // Only direct children are searched.
        for (int i = 0; i < unit.transform.childCount; i++)
        {
            if (unit.transform.GetChild(i).name.StartsWith("Strafe"))
            {
                firePoints.Add(unit.transform.GetChild(i));
            }
        }

        playerId = unit.playerId;
        channel = -1;
        if (unit.GetComponent<VSUnitAI>())
        {
            channel = unit.GetComponent<VSUnitAI>().channel;
        }

    }

    protected override void OnReinit()
    {
        //在重用时，unit发生了改变，变回来
        playerId = unit.playerId;
        channel = -1;
        if (unit.GetComponent<VSUnitAI>())
        {
            channel = unit.GetComponent<VSUnitAI>().channel;
        }
        // Firing stays off until the delayed coroutine turns it on again.
        startFire = false;
        if (Common.isInBattle)
        {
            VS2BattleMain.instance.StartCoroutine(_StartCastSkill(1f));
        }
    }
}
