/*
 * Drifts a tinted nebula sprite rightward, wrapping from past x 1400 back to x -1300, and pulses
 * its alpha.
 */
using UnityEngine;

public class VSEndlessNebula : MonoBehaviour 
{
	float speed;
	float x;
	float alpha;
	float r;

	// Use this for initialization
	void Start () 
	{
		GetComponent<SpriteRenderer>().color = VSUtils.HexStrToColor(VSWorldData.endless.colorNebulaColor);
		speed = Random.Range(7f,11f);
		x = transform.position.x;
		alpha = 0.7f;
		r = Random.Range(0f,3f);
		transform.eulerAngles = new Vector3(0,0,Random.Range(0f,360f));
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Frames longer than 0.5 s are skipped, so a hitch does not make the sprite jump.
		if (Time.unscaledDeltaTime > 0.5f)
		{
			return;
		}
		transform.position += new Vector3(speed*Time.unscaledDeltaTime,0,0);
		if(transform.position.x > 1400)
		{
			transform.position = new Vector3(-1300,transform.position.y,transform.position.z);
		}

		// PingPong over 3 s gives t from 0.35 to 0.7, so alpha runs from 0.245 to 0.49; r offsets
		// each nebula's phase.
		float t = 0.35f + 0.35f*Mathf.PingPong(Time.time+r,3)/3;
		Color color = GetComponent<SpriteRenderer>().color;
		color.a = alpha * t;
		GetComponent<SpriteRenderer>().color = color;
	}
}
