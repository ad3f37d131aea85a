/*
 * Animates one tk2d sprite flame through a state machine. StartFlame grows it from a small scale,
 * then it pulses between two scales, and StopFlame shrinks and hides it. Update advances this each
 * frame and does nothing while Common.pause is true or the state is Stopped. Sprint mode enlarges
 * every written scale and tints the sprite yellow until StopSprint restores the saved color.
 */
using UnityEngine;

public class FlameTKEffect : FlameEffectBase
{
    /// <summary>
    /// This is half the pulse period in seconds. Awake scales it by a random factor in 0.9 to 1.1,
    /// so separate flames pulse at slightly different rates.
    /// </summary>
    [SerializeField]
    float durationTime = 0.05f;

    Color color = Color.white;
    Color colorBackup;

    Renderer m_Renderer;
    tk2dSprite m_tkSprite;

    enum State
    {
        Starting,
        Stoping,
        Doing,
        Stopped
    };
    void Awake()
    {
        m_Renderer = GetComponent<Renderer>();
        m_tkSprite = GetComponent<tk2dSprite>();
        // The sprite is hidden until StartFlame runs.
        m_Renderer.enabled = false;
        m_State = State.Stopped;
        durationTime *= Random.Range(0.9f, 1.1f);
    }

    private const float startDurationTime = 0.25f;
    private const float stopDurationTime = 0.25f;
    private State m_State = State.Stopped;
    private float m_Timer = 0;
    private const float startAlpha = 0.0f;
    private const float startScale = 0.1f;
    private const float doingScaleA = 0.9f;
    private const float doingAlphaA = 0.6f;
    private const float doingScaleB = 1.1f;
    private const float doingAlphaB = 0.9f;

    /// <summary>
    /// Every scale written to the transform is multiplied by this, so a sprint change takes effect
    /// on the next frame.
    /// </summary>
    Vector3 _scaleFactor = Vector3.one;
    bool inSprint = false;

    public override void OnEffectStart(Color color)
    {
        this.color = color;
    }

    // Update is called once per frame
    void Update()
    {
        if (Common.pause == true)
        {
            return;
        }

        if (m_State == State.Stopped)
        {
            return;
        }
        else if (m_State == State.Starting)
        {
            m_Timer += Time.deltaTime;
            // After 0.25 s the grow phase ends at doingScaleA and the timer resets. Until then the
            // scale runs linearly from 0.1 to 0.9, so at 0.125 s it is 0.5.
            if (m_Timer > startDurationTime)
            {
                m_State = State.Doing;
                transform.localScale = _scaleFactor * doingScaleA;
                m_tkSprite.color = this.color;
                m_Timer = 0.0f;
                m_Renderer.enabled = true;
                return;
            }
            float t = Mathf.Lerp(startScale, doingScaleA, m_Timer / startDurationTime);
            transform.localScale = _scaleFactor * t;
        }
        else if (m_State == State.Doing)
        {
            // PingPong over durationTime, divided by it, runs 0 to 1 and back. With durationTime
            // 0.05, one full swing from 0.9 to 1.1 and back takes 0.1 s. Global time is used, not
            // m_Timer.
            var v = Mathf.PingPong(Time.time, durationTime) / durationTime;
            var scale = Mathf.Lerp(doingScaleA, doingScaleB, v);
            transform.localScale = _scaleFactor * scale;
        }
        else if (m_State == State.Stoping)
        {
            m_Timer += Time.deltaTime;
            // Shrinks from 0.9 to 0.1 over 0.25 s, then hides the sprite and resets it to the
            // unscaled size.
            if (m_Timer > stopDurationTime)
            {
                m_State = State.Stopped;
                m_Renderer.enabled = false;
                transform.localScale = _scaleFactor;
                return;
            }
            float t = Mathf.Lerp(doingScaleA, startScale, m_Timer / stopDurationTime);
            transform.localScale = _scaleFactor * t;
        }
    }

    public override void StopFlame()
    {
        // Only a pulsing flame shrinks out. A flame still growing is cut off at once, and Stopped
        // or Stoping flames are left as they are.
        if (m_State == State.Doing)
        {
            m_State = State.Stoping;
            m_Timer = 0.0f;
        }

        if (m_State == State.Starting)
        {
            m_State = State.Stopped;
            m_Renderer.enabled = false;
            transform.localScale = _scaleFactor;
            m_Timer = 0.0f;
        }
    }

    public override void StartFlame()
    {
        if (m_State == State.Stopped)
        {
            transform.localScale = _scaleFactor * startScale;
            Color c = this.color;
            c.a = 0.0f;
            m_tkSprite.color = this.color;
            m_State = State.Starting;
            m_Timer = 0.0f;
            m_Renderer.enabled = true;
        }
        else if (m_State == State.Stoping)
        {
            m_State = State.Doing;
            transform.localScale = _scaleFactor;
            m_tkSprite.color = this.color;
            m_Renderer.enabled = true;
            m_Timer = 0.0f;
        }
    }

    public override void StartSprint(float duration)
    {
        // Repeated calls return here, so colorBackup keeps the color from before the sprint.
        if(inSprint == true)
        {
            return;
        }
        inSprint = true;

        _scaleFactor = new Vector3(1.6f,1.5f,1.0f);

        colorBackup = this.color;
        m_tkSprite.color = this.color = Color.yellow;
    }

    public override void StopSprint()
    {
        inSprint = false;

        _scaleFactor = Vector3.one;
        m_tkSprite.color = this.color = colorBackup;
    }
}
