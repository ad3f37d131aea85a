/*
 * Shows, in the attached Text, a localized label followed by the cast type of a base skill; for
 * any other source type the text is blanked. The cast type is read from the first XML element that
 * SkillDefine.GetSkillInfo hands back.
 */
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class VSGenericInfo_SkillCastDescText : MonoBehaviour
{
	private Text textName;

	private void Awake()
	{
		this.textName = base.GetComponent<Text>();
	}

	public void MC_Show(VSGenericSource source)
	{
		if (source.type != GenericType.BaseSkill)
		{
			this.textName.text = string.Empty;
			return;
		}
		string empty = string.Empty;
		XmlElement xmlElement = null;
		XmlElement xmlElement2 = null;
		XmlElement xmlElement3 = null;
		XmlElement xmlElement4 = null;
		SkillDefine.GetSkillInfo(source.skillName, out xmlElement, out xmlElement2, out xmlElement3, out xmlElement4, out empty);
		// If the castType attribute is absent, Click is shown, so every base skill displays some
		// cast type.
		BaseSkill.CastType castType = VSUtils.ReadAttrEnum<BaseSkill.CastType>(xmlElement, "castType", BaseSkill.CastType.Click);
		this.textName.text = AlralioLocalization.GetUI("SkillCastType") + ": " + AlralioLocalization.GetCore("SkillCastType", castType.ToString());
	}
}
