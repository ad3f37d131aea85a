/*
 * Each frame, finds objects A and B, prints when collisions between their 2D box colliders are
 * ignored, and logs this object's rotation and up vector.
 */
using UnityEngine;

public class Test : MonoBehaviour {
    public Test()
    {
    }

    void Start () {
	}
	
	void Update () {
        BoxCollider2D a = GameObject.Find("A").GetComponent<BoxCollider2D>();
        BoxCollider2D b = GameObject.Find("B").GetComponent<BoxCollider2D>();
        if( Physics2D.GetIgnoreCollision(a, b) )
        {
            print("AAA");
        }
        Debug.Log(transform.eulerAngles.ToString());
        Debug.Log(transform.up);
        Debug.Log(transform.TransformVector(Vector3.up));
    }
}
