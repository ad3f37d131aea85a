/*
 * Flies one asteroid to the right with spin when Fly is called. Once it passes x 1200 it returns
 * to its start position and clears inFly.
 */
using UnityEngine;

public class VSEndlessAsteroid : MonoBehaviour 
{
	public Sprite[] sprites;
    public int groupId = 0;

	float _rotateSpeed;
	Vector3 _vec = new Vector3();
	Vector3 _orignPos;

	public bool inFly;

	void Awake()
	{
		_orignPos = transform.position;
		inFly = false;
	}

	public void Fly ()
	{
		int n = Random.Range(0, sprites.Length);
		GetComponent<SpriteRenderer>().sprite = (sprites[n]);
		transform.eulerAngles = new Vector3(0,0,Random.Range(0,360));
		// Sprite indices 0 to 4 get slower spin and x speed (20 to 39) than the rest (60 to 89);
		// the int Random.Range excludes its top value.
		_rotateSpeed = ((n<=4)?(Random.Range(10, 20)):(Random.Range(40,60)));
		_vec.x = ((n<=4)?(Random.Range(20, 40)):(Random.Range(60,90)));
		_vec.z = 0;
		_vec.y = (Random.Range(0,2)==0)?(Random.Range(2, 5)):(-Random.Range(2, 5));
		inFly = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (inFly)
		{
			transform.Rotate(new Vector3(0,0,-_rotateSpeed*Time.deltaTime));
			transform.position += (Time.deltaTime * _vec);
			if (transform.position.x > 1200)
			{
				inFly = false;
				transform.position = _orignPos;
			}
		}
	}
}
