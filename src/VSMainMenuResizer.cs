/*
 * Animates a panel's width between 525 and 700 by moving its left edge while the right edge stays
 * put, and turns an indicator from 0 to 180 degrees in step. Switch toggles between the two ends.
 * Min and Max start an iTween value tween from the current value, and _OnUpdate applies each
 * tweened value.
 */
using UnityEngine;

using UnityEngine.UI;
using Pathfinding;

using UnityEngine.SceneManagement;

using DG.Tweening;

public class VSMainMenuResizer : MonoBehaviour
{
	public Image indicator;
	float minX;
	float maxX;
	float value;
	bool isMax;
	float duration = 0.15f;
	void Start ()
	{
		minX = 525f;
		maxX = 700f;
		value = 0f;
		// Starts collapsed: the left offset is placed minX to the left of the right offset.
		GetComponent<RectTransform>().offsetMin = new Vector2(GetComponent<RectTransform>().offsetMax.x - minX, GetComponent<RectTransform>().offsetMin.y);
		
	}
	
	public void Switch()
	{
		VSAudioPlayer.PlayOneShot(VSAudio.UIMenuSwitch);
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
		if (value < 0.001f)
		{
			return;
		}
		if (!isMax)
		{
			return;
		}

		isMax = false;
		// The duration scales with the distance left to travel, so reversing halfway takes 0.075 s
		// instead of 0.15 s; Stop cancels any running tween before the new one starts.
		float d = duration * value;
			
		
		
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash("from", value, "to", 0f, "time", d, "ignoretimescale", true, "onupdate", "_OnUpdate", "oncomplete", "_OnComplete"));

	}

	public void Max()
	{
		if (value > 0.999f)
		{
			return;
		}
		
		if (isMax)
		{
			return;
		}

		isMax = true;
		float d = duration * (1-value);
		
		
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash("from", value, "to", 1f, "time", d, "ignoretimescale", true, "onupdate", "_OnUpdate", "oncomplete", "_OnComplete"));
		
	}
	


	void _OnUpdate(float v)
	{
		value = v;
		// For example, value 0.5 gives a width of 612.5 and an indicator rotation of 90 degrees.
		float x = Mathf.Lerp(minX, maxX, value);
		GetComponent<RectTransform>().offsetMin = new Vector2(GetComponent<RectTransform>().offsetMax.x - x, GetComponent<RectTransform>().offsetMin.y);
		float r = Mathf.Lerp(0f, 180f, value);
		indicator.transform.eulerAngles = new Vector3(0f, 0f, r);
	}
	
	void _OnComplete()
	{

	}
}
