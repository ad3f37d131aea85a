/*
 * Places a hidden click ring at a point, scaled to a radius, then on Show reveals it, plays its
 * animation, spins it and fades it in.
 */
using UnityEngine;

public class VSMissionClickEffect : MonoBehaviour
{
	private tk2dSprite sprite;

	public VSMissionClickEffect Init(float r, UnityEngine.Vector3 p)
	{
		p.z = 5f;
		base.transform.localPosition = p;
		// Scale is r over 256, so r 128 gives 0.5.
		base.transform.localScale = new UnityEngine.Vector3(r / 256f, r / 256f, 1f);
		base.GetComponent<UnityEngine.Renderer>().enabled = false;
		this.sprite = base.GetComponent<tk2dSprite>();
		return this;
	}

	public void Show()
	{
		base.GetComponent<UnityEngine.Renderer>().enabled = true;
		base.GetComponent<tk2dSpriteAnimator>().Play();
		float num = 0.5f;
		this.sprite.color = new Color(1f, 1f, 1f, num);
		// Spins 540 degrees, one and a half turns, over 2 seconds.
		iTween.RotateAdd(base.gameObject, iTween.Hash(new object[]
		{
			"z",
			540,
			"time",
			2f,
			"delay",
			0,
			"space",
			Space.Self,
			"easetype",
			iTween.EaseType.linear
		}));
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
		{
			"from",
			num,
			"to",
			1,
			"onupdate",
			"_OnUpdate",
			"time",
			1f
		}));
	}

	/// <summary>
	/// ValueTo calls this each tick with alpha climbing from 0.5 to 1 over one second.
	/// </summary>
	private void _OnUpdate(float v)
	{
		this.sprite.color = new Color(1f, 1f, 1f, v);
	}
}
