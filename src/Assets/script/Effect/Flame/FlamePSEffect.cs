/*
 * Drives a flame built from the ParticleSystem on this object and an optional ParticleSystem on
 * its first child, starting and stopping both together. _inPlay records whether the flame should
 * play, so OnEnable resumes playback after reactivation and repeated Start or Stop calls change
 * nothing.
 */
using UnityEngine;

public class FlamePSEffect : FlameEffectBase
{
    ParticleSystem _psFlame;
    ParticleSystem _psMove;
    void Awake()
    {
        _psFlame = this.GetComponent<ParticleSystem>();

        // The first child is used only if it carries a ParticleSystem; otherwise _psMove stays
        // null and every later call skips it.
        if (this.transform.childCount > 0 && this.transform.GetChild(0).GetComponent<ParticleSystem>() != null)
        {
            _psMove = this.transform.GetChild(0).GetComponent<ParticleSystem>();
        }
    }

    bool _inPlay = false;

    void OnEnable()
    {
        if (_inPlay == true)
        {
            _psFlame.Play();
            if (_psMove != null)
            {
                _psMove.Play();
            }
        }
    }

    public override void OnEffectStart(Color color)
    {
        ParticleSystem.MainModule main = _psFlame.main;
        // The current start alpha is kept and handed to VSUtils.Alpha together with the new color.
        var oldColor = main.startColor.color;


        main.startColor = color;



        main.startColor = VSUtils.Alpha(color, oldColor.a);
        if(_psMove != null)
        {
            // This reads the flame's start color after it was set, so the child gets the flame's
            // original alpha instead of its own.
            oldColor = main.startColor.color;
            main = _psMove.main;
            main.startColor = VSUtils.Alpha(color, oldColor.a);
        }

        // Recoloring leaves the flame stopped, so StartFlame is needed afterwards to show it.
        _inPlay = false;
        _psFlame.Stop();
        if (_psMove != null)
        {
            _psMove.Stop();
        }
    }
	void Update ()
    {
        if (Common.pause == true)
        {
            return;
        }
	}

    public override void StopFlame()
    {
        if (_inPlay == true)
        {
            _inPlay = false;
            _psFlame.Stop();
            if (_psMove != null)
            {
                _psMove.Stop();
            }
        }
    }

    public override void StartFlame()
    {
        if (_inPlay == false)
        {
            _inPlay = true;
            _psFlame.Play();
            if (_psMove != null)
            {
                _psMove.Play();
            }
        }
    }


    public override void StartSprint(float duration)
    {
    }

    public override void StopSprint()
    {
    }
}
