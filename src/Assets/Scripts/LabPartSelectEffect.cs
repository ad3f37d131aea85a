/*
 * Highlights a selected part by swapping its sprite material for a pulsing ColorScale shader
 * material; Delete puts the original material back and removes only this component.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(Part))]
public class LabPartSelectEffect : MonoBehaviour
{
	private Material m_Mat;
	private Material m_Old;


	// Use this for initialization
	void Start()
	{
		m_Mat = new Material(Shader.Find("Effect/ColorScale"));

		m_Old = this.GetComponent<SpriteRenderer>().material;
		this.GetComponent<SpriteRenderer>().material = m_Mat;
		
	}

	// Update is called once per frame
	void Update()
	{
		if (Common.pause)
		{
			return;
		}
		
		// PingPong over 0.5 swings _ColorScale from 1.0 to 2.5 and back once per second.
		float f = Mathf.PingPong(Time.time, 0.5f);
		m_Mat.SetFloat("_ColorScale", 1.0f + f * 3.0f);
	}

	public void Delete()
	{
		SpriteRenderer renderer = this.GetComponent<SpriteRenderer>();
		this.GetComponent<SpriteRenderer>().material = m_Old;
		Destroy(this);
	}
}
