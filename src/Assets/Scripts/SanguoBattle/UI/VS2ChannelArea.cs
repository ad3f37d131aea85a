/*
 * Marks one lane as a drop target during drags: Awake records the sprite's starting alpha,
 * Highlight raises it to 1 or restores it, and Show always starts unlit; VS2BattlePlayUI.Init
 * assigns channelIdx.
 */
using UnityEngine;

class VS2ChannelArea : MonoBehaviour
{
  public int channelIdx;

  private float orignAlpha;

  private void Awake()
  {
    orignAlpha = GetComponent<SpriteRenderer>().color.a;
  }

  public void Hide()
  {
    gameObject.SetActive(false);
  }

  public void Show()
  {
    gameObject.SetActive(true);

    Highlight(false);
  }

  public void Highlight(bool yes)
  {
    if (yes)
      GetComponent<SpriteRenderer>().color = GetComponent<SpriteRenderer>().color.Alpha(1);
    else
      GetComponent<SpriteRenderer>().color = GetComponent<SpriteRenderer>().color.Alpha(orignAlpha);
  }
}
