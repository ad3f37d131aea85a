/*
 * Shows the edited unit's stats in a panel that slides between a collapsed and an expanded height
 * when pressed. Every frame it recolors the power usage bar. ShowInfo is called by the editor
 * after a load or a change to refresh the stat texts. The slide uses iTween to drive a 0..1 value,
 * which _OnUpdate maps onto the panel's bottom offset.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UnitEditorUnitInfoShow : MonoBehaviour, IPointerDownHandler
{
	/// <summary>
	/// Bottom offsets for the collapsed state (-70) and the expanded state (the offset from the
	/// layout).
	/// </summary>
	private float minY;
	private float maxY;
	private float value;
	/// <summary>
	/// Tracks which state the next press toggles from, independently of the animation's progress.
	/// </summary>
	private bool min = true;
	private float duration = 0.15f;
	public Text powerUse;
	public Image powerUseBar;
	public Image powerUseIcon;
	public Text hp;
	public Text defence;
	public Text flux;
	public Text moveSpeed;
	public Text shellHp;

	void Start ()
	{
		minY = -70;
		maxY = GetComponent<RectTransform>().offsetMin.y;
		GetComponent<RectTransform>().offsetMin = new Vector2(GetComponent<RectTransform>().offsetMin.x, minY);
		value = 0f;
		min = true;
	}

	void Update()
	{
		Color c;
		var me = UnitEditorMain.inst.myUnit;
		float r = (float)me.curPowerUsed / me.powerSupply;

		// A usage ratio above 0.8 shows red, above 0.6 shows yellow, and anything else shows
		// green. For example, 45/50 = 0.9 is red, and 35/50 = 0.7 is yellow.
		if(r > 0.8f) {
			c = UnityEngine.Color.red;
		} else if(r > 0.6) {
			c = UnityEngine.Color.yellow;
		} else {
			c = UnityEngine.Color.green;
		}

		powerUse.text = me.curPowerUsed.ToString() + "/" + me.powerSupply.ToString();
		powerUse.color = c;
		powerUseBar.fillAmount = r;
		powerUseBar.color = c;
		powerUseIcon.color = c;
	}

	void _OnUpdate(float v)
	{
		value = v;
		float y = Mathf.Lerp(minY, maxY, value);
		GetComponent<RectTransform>().offsetMin = new Vector2(GetComponent<RectTransform>().offsetMin.x, y);
	}

	public void Max()
	{
		if(value > 0.999f) {
			return;
		}
		// The duration scales with the remaining distance, so the speed stays constant. At a value
		// of 0.4, expanding takes 0.09 s.
		float d = duration * (1f - value);
		// The running tween is stopped first so that an expand and a collapse never fight over the
		// offset.
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", value,
			"to", 1f,
			"time", d,
			"onupdate", "_OnUpdate"));
	}

	public void Min()
	{
		if(value < 0.001f) {
			return;
		}
		// A value of 0.4 collapses in 0.15 × 0.4 = 0.06 s.
		float d = duration * value;
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", value,
			"to", 0f,
			"time", d,
			"onupdate", "_OnUpdate"));
	}

	public void OnPointerDown(PointerEventData data)
	{
		if(min) {
			Max();
		} else {
			Min();
		}
		min = !min;
	}

	public void ShowInfo(Unit myUnit)
	{
		hp.text = myUnit.gainInfo.ToHpText();
		flux.text = myUnit.gainInfo.ToFluxCapacityText();
		defence.text = myUnit.gainInfo.ToDefenceText();
		moveSpeed.text = myUnit.engine.ToMoveSpeedText();
		if(myUnit.shield != null) {
			shellHp.text = myUnit.shield.ToHpText();
		} else {
			shellHp.text = Lang.Get("Part", "ShieldNo");
		}
	}
}
