/*
 * Only caches the scene object named PlayerUnit at Start; Update is empty.
 */
using UnityEngine;

public class AsteroidFixed : MonoBehaviour {

    public GameObject playerUnit;

    void Start()
    {
        playerUnit = GameObject.Find("PlayerUnit");
    }

    void Update()
    {
    }
}
