/*
 * Stores the attack data a unit's AOE needs and spawns the AOE on request. Init reads the
 * AttackInfo from XML using the Part's level and star, and copies faction and style from the Unit.
 * StartAOE passes these to FlyerManager.CreateAOE under aoeName.
 */
using UnityEngine;
using System.Xml;

/// <summary>
/// AOE 不能单独挂在单位上，要持有持有它的必要背景数据。
/// </summary>
public class AOEHolder : MonoBehaviour
{
    protected Style m_Style;
    protected int m_Faction;

    private AttackInfo m_Info = new AttackInfo();
    public AttackInfo attackInfo { get { return m_Info; } }

    public string aoeName="AOE_Demolition";

    public void Init(XmlElement baseNode, XmlElement levelUpAddNode, XmlElement starUpAddNode, DamageType damageType = DamageType.Normal)
    {
        Part part = GetComponent<Part>();
        m_Info.LoadFromNode(baseNode, levelUpAddNode, starUpAddNode, damageType, part.level, part.star);
        m_Faction = GetComponent<Unit>().faction;

        m_Style = GetComponent<Unit>().style;
    }

    public void StartAOE()
    {
        FlyerManager.CreateAOE(aoeName, this.transform.position, m_Info, GetComponent<Unit>(), m_Style, m_Faction);
    }

    public void OnDestroy()
    {
    }
}
