/*
 * Sets this Image to a category icon for the shown source and, on click, pops up a localized
 * explanation of that category. The source given to MC_Show is kept, so OnClick explains whatever
 * was shown last.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
[RequireComponent(typeof(Button))]
public class VSGenericInfo_TypeIcon : VSGenericInfo_Clickable
{
	private VSGenericSource _source;

	private void Awake()
	{
		// The Button is guaranteed by RequireComponent, so the listener can be wired once here.
		base.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClick));
	}

	public void MC_Show(VSGenericSource source)
	{
		this._source = source;
		if (source.type == GenericType.Unit)
		{
			Unit unit = source.unit;
			DefenceType defenceType = SimpleUnitDefine.GetDefenceType(SimpleUnitDefine.GetUnitDoc(unit.unitName));
			// Units pick their sprite by defence type name, so each DefenceType value needs a
			// matching sprite under GUI/TypeIcon.
			string text = "GUI/TypeIcon/" + source.unitTypeStr;
			base.GetComponent<Image>().sprite = Resources.Load<Sprite>(text);
			return;
		}
		if (source.type == GenericType.Turret)
		{
			string text2 = "GUI/TypeIcon/Turret";
			base.GetComponent<Image>().sprite = Resources.Load<Sprite>(text2);
			return;
		}
		if (source.type == GenericType.BaseSkill)
		{
			string text3 = "GUI/TypeIcon/Skill";
			base.GetComponent<Image>().sprite = Resources.Load<Sprite>(text3);
			return;
		}
		// Any type other than the four handled here leaves the previous sprite in place.
		if (source.type == GenericType.Base)
		{
			string text4 = "GUI/TypeIcon/Base";
			base.GetComponent<Image>().sprite = Resources.Load<Sprite>(text4);
		}
	}

	public void OnClick()
	{
		// Clicks on a Base source only play this sound, because no message branch handles Base.
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick, 1f);
		if (this._source.type == GenericType.Unit)
		{
			// The unit-type text is a format string keyed by defence type, filled with the global
			// anti-damage factor.
			AlralioPopupTextWindow.ShowMsg(AlralioLocalization.FormatUI<float>("UnitType_" + this._source.unitTypeStr, VSGobal.GetAntiDamageFactor()), base.transform.position);
			return;
		}
		if (this._source.type == GenericType.BaseSkill)
		{
			AlralioPopupTextWindow.ShowMsg(AlralioLocalization.GetUI("GenericType_BaseSkill"), base.transform.position);
			return;
		}
		if (this._source.type == GenericType.Turret)
		{
			AlralioPopupTextWindow.ShowMsg(AlralioLocalization.GetUI("GenericType_Turret"), base.transform.position);
		}
	}
}
