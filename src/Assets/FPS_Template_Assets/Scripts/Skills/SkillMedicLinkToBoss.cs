/*
 * Creates one heal link at init and, four times a second during battle, attaches it to the unit in
 * the public boss field whenever the link has no target. The per-second heal is base plus level
 * and star increments, truncated once. boss starts null, and OnUpdate leaves the link alone while
 * it stays null.
 */
using UnityEngine;
using System.Xml;

public class SkillMedicLinkToBoss : Skill
{
    public int hpRecoverPerSec;
    public float radius;
    public Unit boss;

    private float timer = 0f;
    private MedicLink2TexMS link;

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

        hpRecoverPerSec = (int)(VSUtils.ReadAttrFloat(skillBaseAttrNode, "hpRecoverPerSec", 0f)
            + VSUtils.ReadAttrFloat(skillLevelUpAddNode, "hpRecoverPerSec", 0f) * (level - 1)
            + VSUtils.ReadAttrFloat(skillStarUpAddNode, "hpRecoverPerSec", 0f) * star);

        radius = VSUtils.ReadAttrFloat(skillBaseAttrNode, "radius", 0f);


        Transform pointTrans = unit.transform.Find("MedicPoint");
        if (pointTrans == null)
        {
            pointTrans = unit.transform;
        }

        GameObject orgLinkObj = StyleDefine.GetProtoType(unit, "Flyer_MedicLink");
        // The link goes under the MedicPoint child, or the unit root if that child is missing,
        // offset -0.1 on local z.
        GameObject curLink = GameObject.Instantiate(orgLinkObj as GameObject);
        curLink.transform.parent = pointTrans;
        curLink.transform.localPosition = new Vector3(0.0f, 0.0f, -0.1f);
        curLink.GetComponent<MedicLink2TexMS>().Init(unit, hpRecoverPerSec, radius);

        link = curLink.GetComponent<MedicLink2TexMS>();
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
        // Relink checks run at most every 0.25 s.
        if (timer < 0.25f)
        {
            return;
        }
        timer = 0f;

        if (boss != null && !link.inLink)
        {
            link.Link(boss);
        }
    }
}
