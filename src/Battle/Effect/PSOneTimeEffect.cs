/*
 * Plays the attached particle system when the effect starts; the colour argument goes unused.
 */
using UnityEngine;

/// <summary>
/// 使用Particle System的特效。
/// </summary>
public class PSOneTimeEffect : Effect {
	
	void Awake () {
	}
	
	#region implemented abstract members of Effect
	
	public override void OnEffectStart (Color color)
	{
		this.GetComponent<ParticleSystem>().Play();
	}
	#endregion
}
