/*
 * Moves the top edge of this RectTransform between 120 (collapsed) and 980 (expanded) by tweening
 * a 0–1 value with iTween. Switch, Min and Max start the tween from the current value, and isMax
 * records which end it is heading to. Each frame, Update collapses the menu when a touch begins
 * anywhere not over an object on layer 5, Unity's default UI layer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuResizer : MonoBehaviour
{
	float minY;
	float maxY;



	float value;
	bool isMax;

	float duration = 0.15f;

	void Start()
	{
		minY = 120;
		maxY = 980;

		this.value = 0;

		// Starts collapsed, which matches value 0 and isMax false.
		GetComponent<RectTransform>().offsetMax = new Vector2(GetComponent<RectTransform>().offsetMax.x, minY);
	}

	public void Switch()
	{
		if (isMax)
		{
			Min();
		}
		else
		{
			Max();
		}
	}

	public void Min()
	{
		if (this.value < 0.001f)
			return;

		if (!this.isMax)
			return;

		VSAudioPlayer.PlayOneShot(VSAudio.UIMenuSwitch);

		this.isMax = false;

		// Duration scales with the distance still to travel. At value 0.6 the close takes 0.15 ×
		// 0.6 = 0.09 s.
		float time = this.duration * (this.value);

		// Stopping first keeps an opening tween and a closing tween from both writing value at the
		// same time.
		iTween.Stop(this.gameObject);
		iTween.ValueTo(
			this.gameObject,
			iTween.Hash(
				"from", this.value,
				"to", 0f,
				"time", time,
				"ignoretimescale", true,
				"onupdate", "_OnUpdate",
				"oncomplete", "_OnComplete"
			)
		);
	}

	public void Max()
	{
		if (this.value > 0.999f)
			return;

		if (this.isMax)
			return;

		// isMax flips before the tween ends, so a second Max call while the menu is opening
		// returns early.
		this.isMax = true;

		float time = this.duration * (1 - this.value);

		VSAudioPlayer.PlayOneShot(VSAudio.UIMenuSwitch);

		iTween.Stop(this.gameObject);
		iTween.ValueTo(
			this.gameObject,
			iTween.Hash(
				"from", this.value,
				"to", 1f,
				"time", time,
				"ignoretimescale", true,
				"onupdate", "_OnUpdate",
				"oncomplete", "_OnComplete"
			)
		);
	}

	void _OnUpdate(float v)
	{
		this.value = v;

		// Maps the value onto the offset. At value 0.5 the top sits at 120 + 0.5 × 860 = 550.
		float maxY = Mathf.Lerp(this.minY, this.maxY, this.value);

		GetComponent<RectTransform>().offsetMax = new Vector2(GetComponent<RectTransform>().offsetMax.x, maxY);
	}

	void _OnComplete()
	{

	}

	// 判断是否点击到 UI
	bool _IsPointerPressed()
	{
		Vector2 pointerPos = new Vector2();
		bool isTouched = false;

		// 触屏
		if (Input.touches.Length > 0)
		{
			for (int i = 0; i < Input.touches.Length; i++)
			{
				if (Input.GetTouch(i).phase == TouchPhase.Began)
				{
					pointerPos = Input.GetTouch(i).position;
					isTouched = true;
					break;
				}
			}
		}



		if (!isTouched)
			return false;



		// 构建点击数据
		var pointerData = new PointerEventData(EventSystem.current);
		pointerData.position = pointerPos;


		// 点击位置的 UI 元素
		var hits = new System.Collections.Generic.List<RaycastResult>();
		EventSystem.current.RaycastAll(pointerData, hits);


		// 判断是否点击到 UI
		foreach (var hit in hits)
		{
			if (hit.gameObject.layer == 5)
			{
				return false;
			}
		}


		// 没有
		return true;
	}

	void Update()
	{
		if (_IsPointerPressed())
			this.Min();
	}
}
