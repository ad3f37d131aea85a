/*
 * Fades a glow sprite in or out over a unit while dimming or restoring the unit's tint, using
 * DOTween virtual floats. GlowStart raises the glow alpha from 0 to 0.4 and hides children whose
 * names start with "Light" when done. It also darkens the unit from 1 to 0.3, starting after half
 * the duration. GlowEnd runs the reverse and then deactivates the glow object, and Glow drives the
 * alpha through the glowShow curve.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 单位亮起来和消失的效果。
/// </summary>
public class UnitGlow : MonoBehaviour
{
    public tk2dSprite spriteUnit;
    public SpriteRenderer spriteGlow;

	public AnimationCurve glowShow;

    void Awake()
    {
        // Starts invisible so the glow appears only through these tweens.
        spriteGlow.color = VSUtils.Alpha(spriteGlow.color, 0);
    }

    public void GlowStart(float startDuration)
    {
        spriteGlow.gameObject.SetActive(true);
        DOVirtual.Float(0, 0.4f, startDuration, t =>
        {
            spriteGlow.color = VSUtils.Alpha(spriteGlow.color, t);
        }).OnComplete(() =>
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).name.StartsWith("Light"))
                {
                    transform.GetChild(i).gameObject.SetActive(false);   
                }
            }
        });

        DOVirtual.Float(1, 0.3f, startDuration, t =>
        {
            spriteUnit.color = new Color(t, t, t, 1);
        }).SetDelay(startDuration * 0.5f);

    }

    public void GlowEnd(float endDuration)
    {
        DOVirtual.Float(0.4f, 0, endDuration, t =>
        {
            spriteGlow.color = VSUtils.Alpha(spriteGlow.color, t);
        }).OnComplete(() =>
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).name.StartsWith("Light"))
                {
                    transform.GetChild(i).gameObject.SetActive(true);
                }
            }
            spriteGlow.gameObject.SetActive(false);
        });

        DOVirtual.Float(0.3f, 1, endDuration, t =>
        {
            spriteUnit.color = new Color(t, t, t, 1);
        }).SetDelay(endDuration * 0.25f);

    }

    public void Glow(float duration)
    {
        // The tween is tagged with this component as its id, so DOTween calls by id can kill or
        // control it.
        DOVirtual.Float(0, 1, duration, t =>
        {
            spriteGlow.color = VSUtils.Alpha(spriteGlow.color, glowShow.Evaluate(t));
        }).SetId(this);
    }
}
