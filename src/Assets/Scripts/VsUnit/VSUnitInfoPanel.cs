/*
 * Fills a unit detail view each time VSFleetUIEvent.onUnitChange broadcasts a unit name. Init
 * stores the two unit lists and subscribes to the event. OnUnitChange looks up the name in
 * unitList2 before unitList, writes the localized name, level, build-point pips and star sprites,
 * and then hands the same Unit to the character, skill, type and description widgets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using System.Xml;
using UnityEngine.EventSystems;


public class VSUnitInfoPanel : MonoBehaviour {
	public Sprite spriteStarOn;
	public Sprite spriteStarOff;

	public Text textName;
	public Text textLevel;
	public VSGenericInfo_CharInfoPanel panelCharInfo;
	public VSGenericInfo_UnitSkillPanel panelUnitSkill;
	public VSUnitTypeIcon iconUnitType;
	public VSUnitDescIcon iconUnitDesc;

	public Image[] imagePoints = new Image[3];
	public Image[] imageStars = new Image[5];

	private List<Unit> unitList = new List<Unit>();
	private List<Unit> unitList2 = new List<Unit>();

	public void Init(List<Unit> unitList, List<Unit> unitList2) {
		VSFleetUIEvent.onUnitChange += OnUnitChange;

		this.unitList = unitList;
		this.unitList2 = unitList2;
	}

	public void OnUnitChange(string name) {
		Unit unit = null;
		unit = unitList2.Find((u)=>u.unitName==name);
		if(unit==null){
			unit = unitList.Find((u)=>u.unitName==name);
		}

		if(unit==null){
			return;
		}
		
		var part = unit.GetComponent<Part>();
		var append = AlralioLocalization.GetEmptyIfNull(2,"UnitAgent",unit.unitName);
		// When an agent name exists, it goes on the first line and the core unit name goes below
		// it at size 32.
		if(append == string.Empty)
		{
			textName.text = "<color=#00FFFFFF>" +  AlralioLocalization.GetCore("Unit", unit.unitName) +"</color>";
		}else{
			textName.text = "<color=#00FFFFFF>"+append+"</Color>\n<size=32>" +  AlralioLocalization.GetCore("Unit", unit.unitName) +"</size>";
		}

		textLevel.text = "Lv."+part.level.ToString();

		XmlDocument doc = SimpleUnitDefine.GetUnitDoc(unit.unitName);
		XmlElement xmlInfo = (XmlElement)doc.SelectSingleNode("/SimpleUnit/Info");

		int buildPoint = VSUnitConfigDefine.Get(unit.unitName).buildPoint;
		// Both loops share i. With buildPoint 2, pips 0 and 1 are enabled and the second loop
		// disables pip 2, so buildPoint must stay between 0 and 3.
		int i=0;
		for(; i<buildPoint; ++i) {
			imagePoints[i].enabled = true;
		}
		for(; i<3; ++i) {
			imagePoints[i].enabled = false;
		}

		// With part.star 3, stars 0 to 2 get the on sprite and stars 3 and 4 get the off sprite,
		// so the star count must stay between 0 and 5.
		for(i=0; i<part.star; ++i){
			imageStars[i].sprite = spriteStarOn;
		}
		for(; i<5; ++i){
			imageStars[i].sprite = spriteStarOff;
		}

		panelCharInfo.Show(unit);
		panelUnitSkill.Show(unit);
		
		iconUnitType.Show(unit);
		iconUnitDesc.Show(unit);

		panelCharInfo.gameObject.SetActive(true);
	}
}
