/*
 * Builds a paged, horizontally scrolling grid of mission buttons and moves between pages with left
 * and right buttons. Init wires the buttons, syncs the difficulty slider with VSConfig.isHard and
 * builds the list. _LoadMissionList then instantiates the buttons in a row-first order, and
 * _ResizeGridContent widens the content to fit every page and returns to page 0. Page moves tween
 * the scroll position through _OnUpdate, and inMoving blocks input until _OnComplete.
 */
using UnityEngine;

using UnityEngine.UI;
using Pathfinding;

using UnityEngine.SceneManagement;
using DG.Tweening;


public class VSMissionSelectPanel : MonoBehaviour {
	public int pageSizeX = 2;
	public int pageSizeY = 5;

	public Transform content;
	public ScrollRect scrollRect;

	public Button buttonMoveLeft;
	public Button buttonMoveRight;

	private int pageCount;
	private int curPage;

	bool inMoving;

	void Start () {

	}

	/// <summary>
	/// Loads the prefab from Resources on each call and resets the scale after SetParent, which
	/// keeps world scale by default.
	/// </summary>
	void _AddMission(int i)
	{
		var mission = VSMissionDefine.missionData.Get(i);
		var o = Resources.Load("GUI/Prefab/MissionSelectButton") as GameObject;
		var go = GameObject.Instantiate(o);
		go.transform.SetParent(content.transform);
		go.transform.localScale = Vector3.one;
		go.GetComponent<VSMissionSelectButton>().Init(i);
	}
	public void Init()
	{
		VSWorldData.missionPass.Check();

		buttonMoveLeft.onClick.AddListener(OnMoveLeft);
		buttonMoveRight.onClick.AddListener(OnMoveRight);
		
		
		
		GameObject.Find("SliderDiffcult").GetComponent<Slider>().value = VSConfig.isHard ? 1 : 0;
		
		_LoadMissionList();
	}

	void _LoadMissionList()
	{
		
		
		
		// Destroy only takes effect at the end of the frame, so DetachChildren also empties the
		// child list now; without it, _ResizeGridContent would count the old buttons too.
		for (int k = 0; k < content.transform.childCount; k++)
		{
			DestroyObject(content.transform.GetChild(k).gameObject);
		}
		
		content.transform.DetachChildren();
		

		int missionCountPerChapter = 40;
		int missionCountPerPage = pageSizeX * pageSizeY;

		// With the default 2 by 5 page this is 10 missions per page and 4 pages for 40 missions.
		int chapterCount = missionCountPerChapter / missionCountPerPage;
		
		// Buttons are added for each grid row, then each page, then each column. Row 0 with the
		// defaults adds 1, 2, 11, 12, 21, 22, 31, 32, so a grid that fills long rows left to right
		// shows missions 1 to 10 on the first page.
		for (int y = 0; y < pageSizeY; y++)
		{
			for (int i = 0; i < chapterCount; i++)
			{
				for (int x = 0; x < pageSizeX; x++)
				{
					_AddMission(i * missionCountPerPage + x + 1 + y * pageSizeX);
				}
			}
		}
		_ResizeGridContent();
		inMoving = false;
		
	}

	void _ResizeGridContent()
	{
		int missionCountPerPage = pageSizeX * pageSizeY;
		
		float spaceX = content.GetComponent<GridLayoutGroup>().spacing.x;

		float offsetX = content.GetComponent<GridLayoutGroup>().padding.left;

		
		float cellSizeY = content.GetComponent<GridLayoutGroup>().cellSize.y;
		float cellSizeX = content.GetComponent<GridLayoutGroup>().cellSize.x;

		

		int spaceLineY = (int)(content.GetComponent<RectTransform>().sizeDelta.y / cellSizeY);
		// Ceiling division: 40 children at 10 per page give 4 pages, and 41 would give 5.
		pageCount = content.transform.childCount % (missionCountPerPage) == 0 ? content.transform.childCount / (missionCountPerPage) : content.transform.childCount / (missionCountPerPage) + 1;

		// Width is pages times columns times (cell + spacing); for example, cell 200 and spacing
		// 20 give 4 * 220 * 2 = 1760.
		content.GetComponent<RectTransform>().sizeDelta = new Vector2(pageCount * (spaceX + cellSizeX) * pageSizeX,
			content.GetComponent<RectTransform>().sizeDelta.y);

		
		
		curPage = 0;
		scrollRect.normalizedPosition = new Vector2(0, 1);
		
		
	}

	void _OnUpdate(float value)
	{
		scrollRect.normalizedPosition = new Vector2(value, 1);

	}
	void _OnComplete()
	{

		inMoving = false;
		buttonMoveLeft.interactable = true;
		buttonMoveRight.interactable = true;

	}

	public void OnMoveRight()
	{
		if (!inMoving)
		{
			if (pageCount > 1)
			{

				if (curPage < pageCount - 1)
				{
					// Pages are spread evenly over normalized x from 0 to 1, so with 4 pages,
					// moving right from page 1 targets 2/3; the pageCount > 1 check keeps the
					// divisor above zero.
					float v = 1.0f / (pageCount - 1) * (curPage + 1);
					
					
					iTween.Stop(gameObject);
					iTween.ValueTo(gameObject, iTween.Hash("from", scrollRect.normalizedPosition.x, "to", v, "time", 0.2f, "onupdate", "_OnUpdate", "oncomplete", "_OnComplete"));

					inMoving = true;

					buttonMoveLeft.interactable = false;
					buttonMoveRight.interactable = false;

					curPage++;
				}
			}

		}
	}

	public void OnMoveLeft()
	{
		if (!inMoving)
		{
			if (pageCount > 1)
			{

				if (curPage > 0)
				{
					float v = 1.0f / (pageCount - 1) * (curPage - 1);
				
				
					iTween.Stop(gameObject);
					iTween.ValueTo(gameObject, iTween.Hash("from", scrollRect.normalizedPosition.x, "to", v, "time", 0.2f, "onupdate", "_OnUpdate", "oncomplete", "_OnComplete"));

					inMoving = true;

					buttonMoveLeft.interactable = false;
					buttonMoveRight.interactable = false;
				
				
				
					curPage--;
				}
			}

		}
	}

	/// <summary>
	/// While no tween runs, each arrow is enabled only when a move in its direction is possible.
	/// </summary>
	public void Update()
	{
		if (!inMoving)
		{
			buttonMoveLeft.interactable = (curPage > 0);
			buttonMoveRight.interactable = (curPage < pageCount-1);
		}
	
	}

	/// <summary>
	/// Any slider value above 0 means hard; rebuilding the list also jumps back to page 0.
	/// </summary>
	public void OnDiffcultChange()
	{
		float v = GameObject.Find("SliderDiffcult").GetComponent<Slider>().value;
		if (v > 0) VSConfig.isHard = true;
		else VSConfig.isHard = false;
		
		_LoadMissionList();
	}
}
