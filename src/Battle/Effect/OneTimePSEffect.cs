/*
 * Plays the attached particle system once, tinted with the given colour at its original alpha when
 * useTeamColor is set, then frees the effect when Update sees it stopped.
 */
using UnityEngine;

/// <summary>
/// 使用Particle System的特效，只能播放一次，播完若干秒自动释放。
/// </summary>
public class OneTimePSEffect : Effect {
	
	bool startPlay;

	public bool useTeamColor = true;

	void Awake () {
	}
	
	#region implemented abstract members of Effect
	
	public override void OnEffectStart (Color color)
	{
		var main = this.GetComponent<ParticleSystem>().main;
		if(useTeamColor) {
			var gradient = this.GetComponent<ParticleSystem>().main.startColor;
			gradient.color = VSUtils.Alpha(color, gradient.color.a);
			main.startColor = gradient;
		}
		
		// Without this, a looping system would never stop.
		main.loop = false;
		this.GetComponent<ParticleSystem>().Play();
		startPlay = true;
	}
	#endregion

	void Update() {
		if (startPlay) {
			if(this.GetComponent<ParticleSystem>().isStopped) {
				Free();
				startPlay = false;
			}
		}
	}
	
}
