/*
 * Fills one stat row (HP, move speed, shield, attack or fire distance) for a unit, chosen by the
 * GameObject's own name. The row writes the value text, sizes a bar, and can size a second "basic"
 * bar from a comparison unit. It also builds a tooltip string that a pointer press shows in a
 * popup text window. Rows whose stat does not apply deactivate themselves. A name that matches no
 * case leaves the row enabled, with its previous text and tooltip.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VSGenericInfo_CharInfoItem : VSGenericInfo_Clickable, IPointerDownHandler {
	Text textValue;
	GameObject icon;
	RectTransform barBasic;
	RectTransform bar;
	string info = string.Empty;

	public float barLength = 200f;

	void Awake() {
		// Value and Icon children must exist. Bar and BarBasic are optional and stay null when
		// absent, so every bar update is guarded.
		textValue = transform.Find("Value").GetComponent<Text>();
		icon = transform.Find("Icon").gameObject;

		bar = null;
		Transform tBar =  transform.Find("Bar");
		if (tBar)
			bar = tBar.GetComponent<RectTransform>();

		barBasic = null;
		Transform tBasic =  transform.Find("BarBasic");
		if (tBasic)
			barBasic = tBasic.GetComponent<RectTransform>();
	}

	public void Enable() {
		gameObject.SetActive(true);
	}

	public void Disable() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Maps a value to a bar width: minLength is the fraction of barLength always shown, and the
	/// rest scales with value/max, capped at 1. With value 2500, max 5000, minLength 0.1 and
	/// barLength 200: 0.5 * 0.9 * 200 + 20 = 110. A value at or above max gives 200.
	/// </summary>
	float _CalcLength(float value, float max, float minLength = 0f) {
		return Mathf.Min(1f, (value / max)) * (1f - minLength) * barLength + minLength * barLength;
	}

	public void Show(Unit unit, bool isHighHp = false, Unit unitBasic = null) {
		Enable();

		Weapon weapon = unit.GetComponent<Weapon>();

		// Switches on the GameObject name, so renaming a row child in the scene changes which stat
		// it shows.
		switch (name) {
		case "HP":
			float hp = unit.hp;
			textValue.text = ((int)hp).ToString();
			info = unit.gainInfo.ToHpText() + "\n";
			info += unit.gainInfo.ToDefenceText();

			if (bar)
				bar.sizeDelta = new Vector2(_CalcLength(hp, isHighHp ? 9000 : 5000, 0.1f), bar.sizeDelta.y);

			if ((bool)unitBasic && barBasic) {
				float hpBasic = unitBasic.hp;
				barBasic.sizeDelta = new Vector2(_CalcLength(hpBasic, isHighHp ? 9000 : 5000, 0.1f), barBasic.sizeDelta.y);
			}
			break;
		case "MoveSpeed":
			// A move speed of 1 or less counts as immobile, and the row is hidden.
			if (unit.engine.moveSpeed <= 1f)
				Disable();
			else {
				float moveSpeed = unit.engine.moveSpeed;
				textValue.text = unit.engine.moveSpeed.ToString();
				info = unit.engine.ToMoveSpeedText();

				if (bar) 
					bar.sizeDelta = new Vector2(_CalcLength(moveSpeed, 400.0f, 0f), bar.sizeDelta.y);

				if ((bool)unitBasic && barBasic) {
					float moveSpeedBasic = unitBasic.engine.moveSpeed;
					barBasic.sizeDelta = new Vector2(_CalcLength(moveSpeedBasic, 400.0f, 0f), barBasic.sizeDelta.y);
				}
			}
			break;
		case "ShieldHP":
			// Hidden when there is no shield, the shield has zero hp, or the unit's name contains
			// "Turret".
			if (unit.shield == null || unit.shield.hp == 0 || unit.name.Contains("Turret"))
				Disable();
			else {
				float shieldHp = unit.shield.hp;
				textValue.text = ((int)shieldHp).ToString();
				info = unit.shield.ToHpText();

				if (bar)
					bar.sizeDelta = new Vector2(_CalcLength(shieldHp, 4000, 0.1f), bar.sizeDelta.y);

				if ((bool)unitBasic && barBasic) {
					float hpBasic = unitBasic.shield.hp;
					barBasic.sizeDelta = new Vector2(_CalcLength(hpBasic, 4000, 0.1f), barBasic.sizeDelta.y);
				}
			}
			break;
		case "Attack":
			// A missing Weapon or zero attack hides the row. IonBullet weapons and DPC attacks
			// both show floor(attack / dsc); for example, attack 300 with dsc 0.5 shows 600.
			if (weapon == null || weapon.attackInfo.attack == 0)
				Disable();
			else if (weapon.bulletType == "IonBullet") {
				float dps = Mathf.Floor(weapon.attackInfo.attack / weapon.attackInfo.dsc);
				textValue.text = ((int)dps).ToString();
				info = weapon.attackInfo.ToAttackDPCText() + "\n";
				info += weapon.attackInfo.ToAttackText() + "\n";
				info += weapon.attackInfo.ToFireRateText() + "\n";
				info += weapon.attackInfo.ToCritProbText();
				if (weapon.attackInfo.defencePenetration > 0f) {
					info += ("\n" + weapon.attackInfo.ToDefencePenetrationText());
				}

				if (bar)
					bar.sizeDelta = new Vector2(_CalcLength(dps, 2000, 0.1f), bar.sizeDelta.y);

				if ((bool)unitBasic && barBasic) {
					Weapon weaponBasic = unitBasic.GetComponent<Weapon>();
					float dpsBasic = Mathf.Floor(weaponBasic.attackInfo.attack / weaponBasic.attackInfo.dsc);
					barBasic.sizeDelta = new Vector2(_CalcLength(dpsBasic, 2000, 0.1f), barBasic.sizeDelta.y);
				}
			}
			else if (weapon.attackInfo.attackType == AttackType.DPC) {
				float dps = Mathf.Floor(weapon.attackInfo.attack / weapon.attackInfo.dsc);
				textValue.text = ((int)dps).ToString();
				info = weapon.attackInfo.ToAttackDPCText() + "\n";
				info += weapon.attackInfo.ToCoolRateText() + "\n";
				info += weapon.attackInfo.ToCritProbText();
				if (weapon.attackInfo.defencePenetration > 0f) {
					info += ("\n" + weapon.attackInfo.ToDefencePenetrationText());
				}

				if (bar)
					bar.sizeDelta = new Vector2(_CalcLength(dps, 2000, 0.1f), bar.sizeDelta.y);

				if ((bool)unitBasic && barBasic) {
					Weapon weaponBasic = unitBasic.GetComponent<Weapon>();
					float dpsBasic = Mathf.Floor(weaponBasic.attackInfo.attack / weaponBasic.attackInfo.dsc);
					barBasic.sizeDelta = new Vector2(_CalcLength(dpsBasic, 2000, 0.1f), barBasic.sizeDelta.y);
				}
			}
			else if (weapon.attackInfo.attackType == AttackType.DPS) {
				// DPS counts every fire point. For example, attack 50, fireRate 2 and 3 fire
				// points give 300. The fire-point line is added to the tooltip only when there is
				// more than one.
				int firePointCount = weapon.GetFirePointCount();

				float dps = Mathf.Floor(weapon.attackInfo.attack * weapon.attackInfo.fireRate * firePointCount);
				textValue.text = ((int)dps).ToString();
				info = AlralioLocalization.GetCore("Attribute", "DPS") + "\n";
				info += dps.ToString() + "\n";
				info += weapon.attackInfo.ToAttackText() + "\n";
				info += weapon.attackInfo.ToFireRateText() + "\n";
				if (firePointCount > 1) {
					info += (AlralioLocalization.GetCore("Attribute", "FirePointCount") + "\n");
					info += (firePointCount.ToString() + "\n");
				}
				info += weapon.attackInfo.ToCritProbText();
				if (weapon.attackInfo.defencePenetration > 0f) {
					info += ("\n" + weapon.attackInfo.ToDefencePenetrationText());
				}

				if (bar)
					bar.sizeDelta = new Vector2(_CalcLength(dps, 2000, 0.1f), bar.sizeDelta.y);

				if ((bool)unitBasic && barBasic) {
					Weapon weaponBasic = unitBasic.GetComponent<Weapon>();
					// The comparison bar multiplies by firePointCount taken from the displayed
					// unit's weapon.
					float dpsBasic = Mathf.Floor(weaponBasic.attackInfo.attack * weaponBasic.attackInfo.fireRate * firePointCount);
					barBasic.sizeDelta = new Vector2(_CalcLength(dpsBasic, 2000, 0.1f), barBasic.sizeDelta.y);
				}
			}
			break;
		case "FireDistance":
			if (weapon == null || weapon.attackInfo.attack == 0)
				Disable();
			else {
				textValue.text = weapon.attackInfo.fireDistance.ToString("f0");
				info = weapon.attackInfo.ToFireDistanceText();

				if (bar)
					bar.sizeDelta = new Vector2(_CalcLength(weapon.attackInfo.fireDistance, 1200f, 0f), bar.sizeDelta.y);

				if ((bool)unitBasic && barBasic) {
					Weapon weaponBasic = unitBasic.GetComponent<Weapon>();
					barBasic.sizeDelta = new Vector2(_CalcLength(weaponBasic.attackInfo.fireDistance, 1200f, 0f), barBasic.sizeDelta.y);
				}
			}
			break;
		}
	}

	/// <summary>
	/// Plays the click sound and shows the tooltip built by the last Show at the press position.
	/// </summary>
	public void OnPointerDown(PointerEventData data) {
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);

		RectTransform rectTransform = GetComponent<RectTransform>();
		AlralioPopupTextWindow.ShowMsg(info, data.position);
	}
}
