/*
 * Drives the capture state of one battle channel marker. Capture and CancelCapture only set the
 * target owner and rate. While start is set and the target differs from the current owner, Update
 * moves a progress value from 0 toward 1, then switches owner, tweens the sprite colour and
 * announces the capture. Otherwise progress drains back to 0, and an owned channel gains a capture
 * level every 15 seconds, up to 2. The show flag records whether the marker is faded in, so each
 * fade tween starts once per change rather than every frame.
 */
using UnityEngine;

public class VS2ChannelCapture : MonoBehaviour
{
    public enum Own
    {
        Player,
        Enemy,
        Neutral,
    }

    public int channel;

    public TextMesh textProgress;
    public TextMesh textDesc;

    public Color colorPlayer;
    public Color colorEnemy;
    public Color colorNeutral;
    /// <summary>
    /// Sprite alpha set in the editor, read in Awake before the sprite is made transparent; fades
    /// run between 0 and this value.
    /// </summary>
    float orignAlpha;

    public Own curOwn;
    public Own newOwn;

    public float captureTime;
    public int captureLevel;

    /// <summary>
    /// Runs from 0 to 1 while a capture is under way, and is shown as a percentage every frame.
    /// </summary>
    float captureProgress;
    float captureRate;

    Color _curColor;
    Color _dstColor;

    public bool start;

    /// <summary>
    /// Starts true so that the first idle frame at zero progress runs the fade-out branch once and
    /// shows the neutral text.
    /// </summary>
    bool show = true;

    void Awake()
    {
        orignAlpha = GetComponent<SpriteRenderer>().color.a;

        curOwn = Own.Neutral;
        newOwn = Own.Neutral;

        GetComponent<SpriteRenderer>().enabled = true;
        // The sprite stays enabled but starts fully transparent, because visibility is handled by
        // alpha tweens.
        GetComponent<SpriteRenderer>().color = VSUtils.Alpha(GetComponent<SpriteRenderer>().color, 0);
        captureProgress = 0f;
    }

    /// <summary>
    /// Only records the target and rate; the owner switch happens over later frames in Update.
    /// </summary>
    public void Capture(Own who, float captureRate = 0.2f)
    {
        this.captureRate = captureRate;
        newOwn = who;
    }

    /// <summary>
    /// Setting the target back to the current owner lets Update drain the progress at the given
    /// rate.
    /// </summary>
    public void CancelCapture(float captureRate = 0.2f)
    {
        this.captureRate = captureRate;
        newOwn = curOwn;
    }

    void Update()
    {
        if (VS2BattleMain.instance.isGameStop)
        {
            return;
        }
        if (newOwn != curOwn && start)
        {
            float rate = captureRate;
            // Taking a neutral channel is twice as fast: at the default 0.2 per second it takes
            // 2.5 seconds instead of 5.
            if (curOwn == Own.Neutral)
            {
                rate *= 2;
            }
            captureProgress = Mathf.MoveTowards(captureProgress, 1f, rate * Time.deltaTime);

            // A small tolerance, so progress counts as full even if it lands just under 1.
            if (captureProgress > 1f - 0.00001f)
            {
                if (newOwn == Own.Player)
                {
                    _dstColor = colorPlayer;
                    textDesc.text = AlralioLocalization.GetScene("OurCaptureChannel");
                    AlralioMsgScrollManager.ShowSceneMsgWithKey("OurCaptureChannel" + channel);
                }
                else if (newOwn == Own.Enemy)
                {
                    _dstColor = colorEnemy;
                    textDesc.text = AlralioLocalization.GetScene("EnemyCaptureChannel");
                    AlralioMsgScrollManager.ShowSceneMsgWithKey("EnemyCaptureChannel" + channel);
                }
                else
                {
                    _dstColor = colorNeutral;
                }

                // The old owner's colour is the start point of the colour tween.
                if (curOwn == Own.Player)
                {
                    _curColor = colorPlayer;
                }
                else if (curOwn == Own.Enemy)
                {
                    _curColor = colorEnemy;
                }
                else
                {
                    _curColor = colorNeutral;
                }

                // The owner switch resets capture time and level, so level-ups count from the
                // moment of capture.
                curOwn = newOwn;

                captureTime = 0f;
                captureLevel = 0;

                captureProgress = 0f;
                textProgress.gameObject.SetActive(false);
                textDesc.gameObject.SetActive(true);
                // Text alpha is twice the sprite's, matching the 2 * v in _OnUpdateAlpha.
                textDesc.color = VSUtils.Alpha(this._dstColor, (float)orignAlpha * 2f);
                if (show)
                {
                    show = false;
                    iTween.Stop(gameObject);
                    // Blends from the old colour to the new one over 0.5 s, then, after that
                    // delay, fades sprite and text out over 2 s.
                    iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.5f, "onupdate", "_OnUpdateColor"));
                    iTween.ValueTo(gameObject, iTween.Hash("from", orignAlpha, "to", 0, "delay", 0.5f, "time", 2f, "onupdate", "_OnUpdateAlpha"));
                }
            }
            else
            {
                textProgress.gameObject.SetActive(true);
                textDesc.gameObject.SetActive(false);
                if (!show)
                {
                    show = true;
                    iTween.Stop(gameObject);
                    iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", orignAlpha, "time", 1f, "onupdate", "_OnUpdateAlpha"));
                }
            }
        }
        else
        {
            // Idle or cancelled: progress drains at the last rate set.
            captureProgress = Mathf.MoveTowards(captureProgress, 0f, captureRate * Time.deltaTime);

            // An exact comparison with zero holds because MoveTowards lands exactly on its target.
            if (captureProgress == 0f)
            {
                if (show)
                {
                    show = false;
                    if (curOwn == Own.Neutral)
                    {
                        textDesc.gameObject.SetActive(true);
                        textDesc.text = AlralioLocalization.GetScene("NeutralCaptureChannel");
                        textDesc.color = colorNeutral;
                    }
                    else
                    {
                        textDesc.gameObject.SetActive(false);
                    }
                    textProgress.gameObject.SetActive(false);
                    iTween.Stop(gameObject);
                    iTween.ValueTo(gameObject, iTween.Hash("from", orignAlpha, "to", 0, "time", 2f, "onupdate", "_OnUpdateAlpha"));
                }

                if (curOwn != Own.Neutral)
                {
                    captureTime += Time.deltaTime;
                    // One level per 15 seconds owned: 16 s gives level 1 and 31 s gives level 2,
                    // and the captureLevel < 2 test stops it there.
                    int newLevel = (int)(captureTime / 15f);
                    if (newLevel > captureLevel && captureLevel < 2)
                    {
                        captureLevel = newLevel;

                        textDesc.text = AlralioLocalization.GetScene("CaptureLevelUp");
                        // Flashes the sprite in the owner's colour at the original alpha, then
                        // fades it out over 2 seconds.
                        if (curOwn == Own.Player)
                        {
                            GetComponent<SpriteRenderer>().color = VSUtils.Alpha(colorPlayer, orignAlpha);
                        }
                        else if (newOwn == Own.Enemy)
                        {
                            GetComponent<SpriteRenderer>().color = VSUtils.Alpha(colorEnemy, orignAlpha);
                        }

                        textDesc.gameObject.SetActive(true);
                        iTween.Stop(gameObject);
                        iTween.ValueTo(gameObject, iTween.Hash("from", orignAlpha, "to", 0, "time", 2f, "onupdate", "_OnUpdateAlpha"));
                    }
                }
            }
            else
            {
                textProgress.gameObject.SetActive(true);
                textDesc.gameObject.SetActive(false);
                if (!show)
                {
                    show = true;
                    iTween.Stop(gameObject);
                    iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", orignAlpha, "time", 2f, "onupdate", "_OnUpdateAlpha"));
                }
            }
        }
        // The percentage is truncated, so a progress of 0.999 shows 99%.
        textProgress.text = (int)(captureProgress * 100f) + "%";
    }

    /// <summary>
    /// iTween onupdate target: sets the sprite's alpha to v and the text's alpha to twice v.
    /// </summary>
    void _OnUpdateAlpha(float v)
    {
        GetComponent<SpriteRenderer>().color = VSUtils.Alpha(GetComponent<SpriteRenderer>().color, v);
        textDesc.color = VSUtils.Alpha(textDesc.color, 2f * v);
    }

    /// <summary>
    /// Colour tween target; v runs from 0 to 1, from the old owner's colour to the new one.
    /// </summary>
    void _OnUpdateColor(float v)
    {
        GetComponent<SpriteRenderer>().color = Color.Lerp(this._curColor, this._dstColor, v);
    }
}
