/*
 * Shows a unit's defence-type icon: Show loads GUI/TypeIcon/ plus the type and remembers the type.
 * A click pops up the localized UnitType_ text, filled with the anti-damage factor.
 */
using UnityEngine;
using UnityEngine.UI;



	[RequireComponent(typeof(Image))]
	[RequireComponent(typeof(Button))]
	public class VSUnitTypeIcon : MonoBehaviour {

		private string type;

		private void Awake() {
			GetComponent<Button>().onClick.AddListener(OnClick);
		}

		public void Show(Unit unit) {
			type = SimpleUnitDefine.GetDefenceType(SimpleUnitDefine.GetUnitDoc(unit.unitName)).ToString();
			var path = "GUI/TypeIcon/"+type;
			GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
		}

		public void OnClick() {
			AlralioPopupTextWindow.ShowMsg(AlralioLocalization.FormatUI("UnitType_"+type,VSGobal.GetAntiDamageFactor()),transform.position);
			
		}
	}
