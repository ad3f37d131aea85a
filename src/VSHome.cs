/*
 * Runs three endless loops that each spawn an area blast near this unit every 0.5 to 2 seconds,
 * credited to this unit's style and faction.
 */
using UnityEngine;

public class VSHome : MonoBehaviour
{
	private void Start()
	{
		base.StartCoroutine(_ExplodeEffect());
		base.StartCoroutine(_ExplodeEffect());
		base.StartCoroutine(_ExplodeEffect());
	}

	private void Update()
	{
	}

	private System.Collections.IEnumerator _ExplodeEffect()
	{
		for (;;)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 2f));
			AttackInfo info = new AttackInfo();
			info.aoeRadius = UnityEngine.Random.Range(175, 225);
			// The point is a random spot within the collider radius, then moved 100 units up on y.
			UnityEngine.Vector3 v = base.transform.position + UnityEngine.Random.insideUnitSphere * GetComponent<CircleCollider2D>().radius + new UnityEngine.Vector3(0f, 100f, 0f);
			FlyerManager.CreateAOE("AOE", VSUtils.Z0(v), info, GetComponent<Unit>(), GetComponent<Unit>().style, GetComponent<Unit>().faction);
		}
	}
}
