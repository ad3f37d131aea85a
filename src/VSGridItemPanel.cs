/*
 * Instantiates grid item prefabs under the content transform and names each one, so that Delete
 * can later find and remove items by that name.
 */
using System;
using UnityEngine;

public class VSGridItemPanel : MonoBehaviour
{
	public GameObject mpGridItemType;

	public Transform content;

	private int pageCount;

	private int curPage;

	private bool _inMoving;

	private void Awake()
	{
	}

	public GameObject Add(string name, bool autoFinish = false)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.mpGridItemType);
		gameObject.transform.SetParent(this.content);
		// SetParent keeps the world scale by default, so the local scale is reset to 1 to match
		// the parent's scale.
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject.name = name;
		return gameObject;
	}

	public void FinishAdd()
	{
	}

	/// <summary>
	/// Matches children by the name given to Add; DestroyImmediate removes a match from the
	/// hierarchy at once.
	/// </summary>
	public void Delete(string unitName)
	{
		for (int i = 0; i < this.content.childCount; i++)
		{
			if (this.content.GetChild(i).name == unitName)
			{
				UnityEngine.Object.DestroyImmediate(this.content.GetChild(i).gameObject);
			}
		}
	}
}
