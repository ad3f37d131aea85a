/*
 * Slides a panel up from below its anchor and back down by tweening a 0–1 value. Start places the
 * bottom offset at −height−1, out of view, and the shown bottom offset is 8. The top is always
 * kept at bottom + height − 8. Show tweens to 1, either at once or after a delay through _Show.
 * Hide tweens to 0 and returns how long that takes.
 */
using UnityEngine;

public class PanelMover : MonoBehaviour
{
	float orignMinY;
	float dstMinY;
	float height;



	float value;
	float duration = 0.15f;

	void Start()
	{
		this.orignMinY = GetComponent<RectTransform>().offsetMin.y;


		this.height = GetComponent<RectTransform>().rect.height;

		// Example with a height of 200: hidden, the bottom is at −201 and the top at −9; shown,
		// the bottom is at 8 and the top at 200.
		this.orignMinY = -this.height - 1;
		this.dstMinY = 8;

		GetComponent<RectTransform>().offsetMax = new Vector2(GetComponent<RectTransform>().offsetMax.x, this.orignMinY + this.height - 8);
		GetComponent<RectTransform>().offsetMin = new Vector2(GetComponent<RectTransform>().offsetMin.x, this.orignMinY);

		this.value = 0;
	}

	// 动画
	void _OnUpdate(float v)
	{
		this.value = v;

		float minY = Mathf.Lerp(this.orignMinY, this.dstMinY, this.value);

		GetComponent<RectTransform>().offsetMin = new Vector2(GetComponent<RectTransform>().offsetMin.x, minY);
		GetComponent<RectTransform>().offsetMax = new Vector2(GetComponent<RectTransform>().offsetMax.x, minY + this.height - 8);
	}

	public void Show(float delay = 0)
	{
		if (this.value > 0.999f)
			return;

		if (delay > 0) {
			// The delayed path goes through _Show, which repeats the tween without the "already
			// shown" check.
			Invoke("_Show", delay);
			return;
		}

		// Time is proportional to the remaining distance, so a half-shown panel finishes in 0.075
		// s.
		float time = this.duration * (1 - this.value);

		iTween.Stop(this.gameObject);
		iTween.ValueTo(
			this.gameObject,
			iTween.Hash(
				"from", this.value,
				"to", 1f,
				"time", time,
				"onupdate", "_OnUpdate"
			)
		);
	}

	public void _Show()
	{
		float time = this.duration * (1 - this.value);

		iTween.Stop(this.gameObject);
		iTween.ValueTo(
			this.gameObject,
			iTween.Hash(
				"from", this.value,
				"to", 1f,
				"time", time,
				"onupdate", "_OnUpdate"
			)
		);
	}

	public float Hide()
	{
		if (this.value < 0.001f)
			return 0;

		float time = this.duration * (this.value);

		iTween.Stop(this.gameObject);
		iTween.ValueTo(
			this.gameObject,
			iTween.Hash(
				"from", this.value,
				"to", 0f,
				"time", time,
				"onupdate", "_OnUpdate"
			)
		);

		// Callers can wait this long for the panel to finish leaving. The value is 0 when the
		// panel is already hidden.
		return time;
	}
}
