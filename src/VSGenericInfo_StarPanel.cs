/*
 * Turns on as many child icons as the source's star count, capped at the child count, and turns
 * off the rest.
 */
using UnityEngine;

public class VSGenericInfo_StarPanel : MonoBehaviour
{
	public void MC_Show(VSGenericSource source)
	{
		int num = 0;
		while (num < Mathf.Min(source.star, base.transform.childCount))
		{
			base.transform.GetChild(num).gameObject.SetActive(true);
			num++;
		}
		while (num < base.transform.childCount)
		{
			base.transform.GetChild(num).gameObject.SetActive(false);
			num++;
		}
	}
}
