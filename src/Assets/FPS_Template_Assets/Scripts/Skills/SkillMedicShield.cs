/*
 * Trigger-cast skill that, on each cast, plays a MedicShield effect at the caster and restores
 * shield points to same-faction units within radius on the x-y plane. The caster itself is not
 * excluded. Only shields with a positive maximum and missing points gain anything; the gain is
 * capped at the maximum, the shield is renewed, and the amount actually added is shown as popup
 * text. recover grows with level and star and, for player 0, through a driver callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class SkillMedicShield : Skill
{
    public float recover;
    public float radius;

    protected override void OnEndCast()
    {
    }

    protected override void OnStartCast()
    {
        LinkedList<Unit> units = UnitManager.GetUnits(unit.faction);

        EffectManager.CreateEffect("MedicShield", string.Empty, Color.white,
            unit.style, unit.GetTransform().position, null);

        foreach (Unit u in units)
        {
            if (u == null)
            {
                continue;
            }

            Vector3 offsetV3 = unit.GetTransform().position - u.GetTransform().position;
            offsetV3.z = 0f;

            if (u.shield != null && u.shield.hp > 0 && u.shield.curHp < u.shield.hp 
                && offsetV3.sqrMagnitude < radius * radius)
            {
                // value tracks the real gain: a shield at 90/100 with recover 25 goes to 115, is
                // clamped to 100, and value becomes 15.
                int value = (int)recover;
                u.shield.curHp += value;
                u.shield.Renew();
                if (u.shield.curHp > u.shield.hp)
                {
                    value -= (u.shield.curHp - u.shield.hp);
                    u.shield.curHp = u.shield.hp;
                }

                // No popup is drawn when value is 0, for example when recover below 1 truncates to
                // 0.
                if (value > 0)
                {
                    BattleTextPopManager.DrawAddShield(value, u.faction,
                        u.transform.position + new Vector3(0f, u.boundRadius, 0f));
                }
            }
        }
    }

    protected override void OnInit(XmlElement skillNode, XmlElement skillBaseAttrNode,
        XmlElement skillLevelUpAddNode, XmlElement skillStarUpAddNode)
    {
        mode = SkillMode.TriggerCast;

        recover = VSUtils.ReadAttrFloat(skillBaseAttrNode, "recover", 0f);
        recover += VSUtils.ReadAttrFloat(skillLevelUpAddNode, "recover", 0f) * (level - 1);
        recover += VSUtils.ReadAttrFloat(skillStarUpAddNode, "recover", 0f) * star;

        radius = VSUtils.ReadAttrFloat(skillBaseAttrNode, "radius", 0f);
        // Callback increments are truncated to int, although recover is a float.
        if (unit.playerId == 0)
        {
            float baseValue = recover;
            VSWorldData.driver.CallUnitSkillDriver(unit.unitName, name,
                delegate (float value)
                {
                    recover += (int)(baseValue * value / 100f);
                });
        }
    }
}
