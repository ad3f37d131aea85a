/*
 * Shows a buff's elapsed share as the Mask image fill; with a duration of 10 and 2.5 seconds left,
 * the fill is 0.75.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleBuffButton : MonoBehaviour
{
    public Buff buff;

    Image m_MaskImage;

    public BattleBuffButton()
    {
    }

    public void Awake()
    {
        m_MaskImage = transform.Find("Mask").GetComponent<Image>();
    }

	private void Update ()
    {
        if( buff == null)
        {
            return;
        }
        m_MaskImage.fillAmount = 1 - buff.leftTime / buff.duration;
	}

}
