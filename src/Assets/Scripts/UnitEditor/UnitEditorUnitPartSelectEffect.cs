/*
 * Highlights a selected part by pulsing its sprite color, and restores the original color when the
 * component is destroyed. The color travels to the target tint over 0.5 s and back again.
 */
using UnityEngine;

[RequireComponent(typeof(Part))]
public class UnitEditorUnitPartSelectEffect : MonoBehaviour
{
	private Color oldColor;
	private Color dstColor;

	void Start ()
	{
		oldColor = GetComponent<tk2dSprite>().color;
		dstColor = new Color(1f - oldColor.a, 1f, 1f - oldColor.b, oldColor.a);
	}

	void OnDestroy()
	{
		GetComponent<tk2dSprite>().color = oldColor;
	}

	void Update ()
	{
		if (Common.pause) {
			return;
		}
		float t = 0.5f;
		// PingPong over 0.5 gives r from 0 to 0.5, and dividing by t turns that into a 0..1 lerp
		// factor.
		float r = Mathf.PingPong(Time.time, t);
		GetComponent<tk2dSprite>().color = Color.Lerp(oldColor, dstColor, r / t);
	}
}
