/*
 * Fades the color of any Image, Text or SpriteRenderer on this object between two colors every
 * frame.
 */
using UnityEngine;

public class VSColorBreath : MonoBehaviour
{
	public float circle = 3f;

	public Color color1 = Color.white;

	public Color color2 = Color.white;

	private void Update()
	{
		// Uses unscaled time, so pausing does not stop it; with circle 3 the blend rises over 3
		// seconds and falls over 3.
		Color color = Color.Lerp(this.color1, this.color2, Mathf.PingPong(Time.unscaledTime, this.circle) / this.circle);
		if (base.GetComponent<UnityEngine.UI.Image>())
		{
			base.GetComponent<UnityEngine.UI.Image>().color = color;
		}
		if (base.GetComponent<UnityEngine.UI.Text>())
		{
			base.GetComponent<UnityEngine.UI.Text>().color = color;
		}
		if (base.GetComponent<SpriteRenderer>())
		{
			base.GetComponent<SpriteRenderer>().color = color;
		}
	}
}
