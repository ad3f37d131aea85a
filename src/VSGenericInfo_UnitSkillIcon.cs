/*
 * One clickable skill icon: Init loads its sprite and builds its info text once, and a click plays
 * a sound and shows that text in a fixed-width popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSGenericInfo_UnitSkillIcon : VSGenericInfo_Clickable
{
	public Image imageIcon;

	private string skillInfoStr;

	private void Awake()
	{
		// GetComponent<Button>() expects a Button on this same object.
		base.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClick));
	}

	public void Init(Unit unit, SkillInfo skillInfo)
	{
		string text = "GUI/SkillIcon/" + skillInfo.name;
		this.imageIcon.sprite = Resources.Load<Sprite>(text);
		// The text is built at Init time, so later changes to the unit are not shown until Init
		// runs again.
		this.skillInfoStr = SkillInfo.ToInfoText(unit, unit.GetComponent<Part>(), skillInfo.name, skillInfo.level, skillInfo.star);
	}

	public void OnClick()
	{
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick, 1f);
		AlralioPopupFixWidthWindow.ShowMsg(this.skillInfoStr, base.transform.position);
	}
}
