/*
 * Trigger-cast skill that, while ready, asks the unit's VSUnitAI for an enemy base within fire
 * distance, then for an enemy turret if there is none, and casts on the unit found. Each cast
 * fires one bullet of the configured flyer type from every direct child whose name starts with
 * SkillPoint, along that child's up vector, sharing one attackInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class SkillSapper : Skill
{
    private VSUnitAI ai;
    private AttackInfo attackInfo = new AttackInfo();
    private string flyerTypeName = "Missile";
    private List<Transform> firePoints = new List<Transform>();

    public override void OnUpdate()
    {
        // The AI is fetched again while it is null, so a VSUnitAI that appears later is picked up.
        if (ai == null)
        {
            ai = unit.GetComponent<VSUnitAI>();
        }

        if (ai != null && GetSkillState() == SkillState.Ready)
        {
            Unit u = ai.IsEnemyBaseInRange(attackInfo.fireDistance);
            // targetLocked is rewritten on every ready frame, so it ends up null when neither a
            // base nor a turret is in range.
            attackInfo.targetLocked = u;
            if (u != null)
            {
                Cast();
            }
            else
            {
                if (null != (attackInfo.targetLocked = ai.IsEnemyTurretInRange(attackInfo.fireDistance)))
                {
                    Cast();
                }
            }
        }

        base.OnUpdate();
    }

    protected override void OnEndCast()
    {
    }

    protected override void OnStartCast()
    {
        for (int i = 0; i < firePoints.Count; i++)
        {
            FlyerManager.CreateBullet(flyerTypeName, firePoints[i].up, firePoints[i].position, unit, attackInfo);
        }
    }

    protected override void OnInit(XmlElement skillNode, XmlElement skillBaseAttrNode, 
        XmlElement skillLevelUpAddNode, XmlElement skillStarUpAddNode)
    {
        mode = SkillMode.TriggerCast;

        int star = part.star;
        attackInfo.LoadFromNode(skillBaseAttrNode, skillLevelUpAddNode, skillStarUpAddNode, DamageType.Normal, part.level, star);
        flyerTypeName = VSUtils.ReadAttrStr(skillBaseAttrNode, "bullet", flyerTypeName);

        // Only direct children are scanned; with no SkillPoint children a cast creates no bullets.
        for (int i = 0; i < unit.transform.childCount; i++)
        {
            if (unit.transform.GetChild(i).name.StartsWith("SkillPoint"))
            {
                firePoints.Add(unit.transform.GetChild(i));
            }
        }

        ai = unit.GetComponent<VSUnitAI>();
    }

    /// <summary>
    /// Refreshes the cached AI when the skill is reinitialised.
    /// </summary>
    protected override void OnReinit()
    {
        ai = unit.GetComponent<VSUnitAI>();
    }
}
