/*
 * Spawns count heal links at init under the unit's MedicPoint child, or under the unit itself.
 * During battle it reassigns those links four times a second to friendly units in the same
 * channel. Links that are not busy healing go first to the nearest wounded allies in range. Any
 * link still without a target then attaches to full-health allies, highest y first. Each link
 * receives the per-second heal and radius when it is initialised.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class SkillMedicLink : Skill
{
    public int hpRecoverPerSec;
    public float radius;
    public int count;

    /// <summary>
    /// Accumulates frame time; reassignment runs only once this reaches 0.25 s, and then it resets.
    /// </summary>
    private float timer = 0f;
    private List<MedicLink2TexMS> links = new List<MedicLink2TexMS>();

    protected override void OnEndCast()
    {
    }

    protected override void OnStartCast()
    {
    }

    protected override void OnInit(XmlElement skillNode, XmlElement skillBaseAttrNode,
        XmlElement skillLevelUpAddNode, XmlElement skillStarUpAddNode)
    {
        mode = SkillMode.TriggerCast;

        // The three parts are summed as floats and truncated once: base 10, level-up 2.5 at level
        // 3, and star 1 at star 2 give 10 + 5 + 2 = 17.
        hpRecoverPerSec = (int)(VSUtils.ReadAttrFloat(skillBaseAttrNode, "hpRecoverPerSec", 0f)
            + VSUtils.ReadAttrFloat(skillLevelUpAddNode, "hpRecoverPerSec", 0f) * (level - 1)
            + VSUtils.ReadAttrFloat(skillStarUpAddNode, "hpRecoverPerSec", 0f) * star);

        radius = VSUtils.ReadAttrFloat(skillBaseAttrNode, "radius", 0f);

        count = VSUtils.ReadAttrInt(skillBaseAttrNode, "count", 0);

        // The callback scales from the value captured here, so each call adds the same increment.
        if (unit.playerId == 0)
        {
            float baseValue = hpRecoverPerSec;
            VSWorldData.driver.CallUnitSkillDriver(unit.unitName, name,
                delegate (float value)
                {
                    hpRecoverPerSec += (int)(baseValue * value / 100f);
                });
        }


        Transform pointTrans = unit.transform.Find("MedicPoint");
        if (pointTrans == null)
        {
            pointTrans = unit.transform;
        }

        // One prototype is cloned count times, and each clone is offset -0.1 on local z under the
        // anchor.
        GameObject orgLinkObj = StyleDefine.GetProtoType(unit, "Flyer_MedicLink");
        for (int i = 0; i < count; i++)
        {
            GameObject curLink = GameObject.Instantiate(orgLinkObj as GameObject);
            curLink.transform.parent = pointTrans;
            curLink.transform.localPosition = new Vector3(0.0f, 0.0f, -0.1f);
            links.Add(curLink.GetComponent<MedicLink2TexMS>());
            curLink.GetComponent<MedicLink2TexMS>().Init(unit, hpRecoverPerSec, radius);
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        VSUnitAI ai = unit.GetComponent<VSUnitAI>();
        if (ai == null)
        {
            return;
        }

        if (!Common.isInBattle ||
            VS2BattleMain.instance == null)
        {
            return;
        }

        timer += Time.deltaTime;
        if (timer < 0.25f)
        {
            return;
        }
        timer = 0f;

        AlralioLinkedList<VSUnitAI> frTroops = VS2BattleMain.instance.chlUnits[ai.player][ai.channel];

        // Links with inMedic set are busy and keep their target in this pass.
        int availableCount = count;
        foreach(var link in links)
        {
            if (link.inMedic)
            {
                availableCount--;
            }
        }

        if (availableCount > 0)
        {
            __tempNeedMedic.Clear();
            __tempCanLink.Clear();

            foreach (VSUnitAI u in frTroops)
            {
                if (u == null || u.unit.isFree)
                {
                    continue;
                }

                if (Mathf.Abs(u.unit.position.y) > 2000f)
                {
                    continue;
                }

                if (u.unit != unit && u.unit != null)
                {
                    Vector2 offset = u.unit.position - unit.position;
                    float dist = offset.sqrMagnitude;

                    // 0.81 is 0.9 squared, so candidates must lie within 90% of the radius,
                    // compared on squared distances. They must also not already carry a MedicLink
                    // buff.
                    if (dist < radius * radius * 0.81f)
                    {
                        if (u.unit.buffList.Get("MedicLink") == null)
                        {
                            if (u.unit.curHp < u.unit.hp)
                            {
                                __tempNeedMedic.Add(new UnitAndDis(u.unit, dist));
                            }
                            else
                            {
                                __tempCanLink.Add(new UnitAndDis(u.unit, dist));
                            }
                        }
                    }
                }
            }

            // Wounded candidates are sorted nearest first and handed out one per free link; a free
            // link that is still linked is ended before relinking.
            if (__tempNeedMedic.Count > 0)
            {
                __tempNeedMedic.Sort(
                    delegate (UnitAndDis x, UnitAndDis y)
                    {
                        return x.dis > y.dis ? 1 : -1;
                    });

                foreach (var link in links)
                {
                    if (!link.inMedic)
                    {
                        if (link.inLink)
                        {
                            link.EndLink();
                        }
                        link.Link(__tempNeedMedic[0].unit);
                        __tempNeedMedic.RemoveAt(0);

                        availableCount--;

                        if (availableCount == 0 || __tempNeedMedic.Count == 0)
                        {
                            break;
                        }
                    }
                }
            }

            // A second count finds links with no target at all, and only those take full-health
            // candidates.
            int availableCount2 = count;
            foreach (MedicLink2TexMS link in links)
            {
                if (link.inLink)
                {
                    availableCount2--;
                }
            }
            if (availableCount2 > 0 && __tempCanLink.Count > 0)
            {
                __tempCanLink.Sort(
                    delegate (UnitAndDis x, UnitAndDis y)
                    {
                        // Sorts by descending y: y values 3, 8, 5 become 8, 5, 3.
                        return x.unit.position.y < y.unit.position.y ? 1 : -1;
                    });

                foreach (MedicLink2TexMS link in links)
                {
                    if (!link.inLink)
                    {
                        link.Link(__tempCanLink[0].unit);
                        __tempCanLink.RemoveAt(0);

                        availableCount--;

                        if (availableCount == 0 || __tempCanLink.Count == 0)
                        {
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pairs a candidate with its squared distance from the caster so candidates can be sorted.
    /// </summary>
    struct UnitAndDis
    {
        public Unit unit;
        public float dis;

        public UnitAndDis(Unit u, float d)
        {
            unit = u;
            dis = d;
        }
    }

    private List<UnitAndDis> __tempNeedMedic = new List<UnitAndDis>();
    private List<UnitAndDis> __tempCanLink = new List<UnitAndDis>();
}
