/*
 * Slides the build panel horizontally with iTween. A value of 0 places it at its original anchored
 * x (shown), and 1 places it at an x equal to its own width (hidden). Start snaps it to hidden.
 */
using UnityEngine;

public class VSBattleBuildPanelResizer : MonoBehaviour
{
    float orign;
    float dst;
    float value;
    float duration = 0.15f;

	void Start () {
        orign = GetComponent<RectTransform>().anchoredPosition.x;
        dst = GetComponent<RectTransform>().sizeDelta.x;
        value = 1; //hide;
        GetComponent<RectTransform>().anchoredPosition = new Vector2(dst, GetComponent<RectTransform>().anchoredPosition.y);
	}
	
	void Update () {
        
	}

    public void Hide()
    {
        if (value > 0.999f) return;
        // Tween time is scaled by the distance left, so a reversal mid-slide keeps the same speed.
        // Example: Hide at value 0.4 takes 0.15 × 0.6 = 0.09 s.
        float time = duration * (1.0f - value);
        // Stops any running tween first so an opposite slide cannot fight it.
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash(
                 "from", value,
                 "to", 1f,
                 "time", time,
                 "onupdate", "_OnUpdate",
         "oncomplete", "_OnComplete"));
    }

    public void Show()
    {
        if (value < 0.001f) return;
        float time = duration * value;
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash(
                 "from", value,
                 "to", 0f,
                 "time", time,
                 "onupdate", "_OnUpdate",
         "oncomplete", "_OnComplete"));
    }
    
    void _OnUpdate(float v)
    {
        value = v;
        // Interpolates between the original x and the hidden x by the tweened value.
        float x = Mathf.Lerp(orign, dst, value);
        GetComponent<RectTransform>().anchoredPosition = new Vector2(x, GetComponent<RectTransform>().anchoredPosition.y);
    }

    void _OnComplete()
    {

    }
}
