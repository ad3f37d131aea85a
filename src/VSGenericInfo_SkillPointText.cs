/*
 * Shows the skill-point number of a base skill in this Text and a localized caption in the Text of
 * the first child; for any other source type both are blanked.
 */
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class VSGenericInfo_SkillPointText : MonoBehaviour
{
	private Text textValue;

	private Text textName;

	private void Awake()
	{
		this.textValue = base.GetComponent<Text>();
		// Expects the caption Text on child 0; a missing child or component fails here in Awake.
		this.textName = base.transform.GetChild(0).GetComponent<Text>();
	}

	public void MC_Show(VSGenericSource source)
	{
		if (source.type != GenericType.BaseSkill)
		{
			this.textName.text = string.Empty;
			this.textValue.text = string.Empty;
			return;
		}
		string text = string.Empty;
		XmlElement xmlElement = null;
		XmlElement xmlElement2 = null;
		XmlElement xmlElement3 = null;
		XmlElement xmlElement4 = null;
		SkillDefine.GetSkillInfo(source.skillName, out xmlElement, out xmlElement2, out xmlElement3, out xmlElement4, out text);
		// The point value comes from the second XML element returned, and defaults to 0 when the
		// attribute is absent.
		int num = VSUtils.ReadAttrInt(xmlElement2, "skillPoint", 0);
		this.textValue.text = num.ToString();
		this.textName.text = AlralioLocalization.GetUI("SkillPointCast");
	}
}
