/*
 * Lets the player choose how many units of one type to build and send them down a lane. A press
 * moves the state from None to SelectCount with one unit. Later presses, or a held press, add more
 * while the building's point total covers them. A drag turns the selection into a preview unit
 * held 400 world units above the pointer, and dropping it over a channel area calls
 * building.CreateUnit with the slot, lane and count. Releasing without a drag lets the selection
 * lapse after 0.5 seconds.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

class VS2BattleUnitButton : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
  public Image imageIcon;
  public Image imageFrame;
  public Image[] imagePoints;

  public Sprite spriteNormal;
  public Sprite spriteNoPoint;
  public Sprite spriteDragging;

  public Text textBuildCount;

  private VS2PlayerBuilding building;
  private int buildPoint;
  private Unit unitShow;
  private TextMesh textBuildCountOnUnit;
  private int unitIdx;

  /// <summary>
  /// The three timers use -1 to mean off, and Update advances them only in SelectCount.
  /// </summary>
  private int _buildCount;
  private float _pointerUpWaitTimer;
  private float _startPressTimer;
  private float _pressAddTimer;

  private State _state = State.None;
  private int _curSelectWay = -1;

  enum State
  {
    SelectCount,
    Drag,
    None
  }

  public void Init(VS2PlayerBuilding building, int idx, int faction)
  {
    this.building = building;
    unitIdx = idx;

    string name = building.unitInfos[idx].name;
    buildPoint = VSUnitConfigDefine.Get(name).buildPoint;
    string iconLoad = "GUI/UnitIcon/" + name;
    imageIcon.sprite = Resources.Load<Sprite>(iconLoad);
    int i = 0;
    // One pip is lit per point of cost, which requires buildPoint to be no more than
    // imagePoints.Length.
    for (i = 0; i < buildPoint; i++)
      imagePoints[i].enabled = true;
    for (; i < imagePoints.Length; i++)
      imagePoints[i].enabled = false;

    unitShow = UnitManager.CreateSimpleUnitNoReg(true, name, 1, 0, faction);
    unitShow.gameObject.layer = 0;
    unitShow.gameObject.SetActive(false);
    unitShow.transform.position = new Vector3(0, 0, -9);
    unitShow.transform.up = Vector3.up;
    if (unitShow.shield != null)
      unitShow.shield.gameObject.SetActive(false);

    GameObject prefabBuildCount = Resources.Load<GameObject>("Misc/UnitBuildCount");
    GameObject gobjBuildCount = GameObject.Instantiate(prefabBuildCount);
    textBuildCountOnUnit = gobjBuildCount.GetComponent<TextMesh>();
    textBuildCountOnUnit.text = string.Empty;
    gobjBuildCount.transform.SetParent(unitShow.transform);
    // The count label rides on the preview unit, offset past the max corner of its bound.
    gobjBuildCount.transform.localPosition = (unitShow.bound.max * 1.5f).Z(-9);
  }

  void Start()
  {
  }

  public void OnDrag(PointerEventData data)
  {
    if (_state == State.Drag)
    {
      Vector3 posBegin = tk2dCamera.Instance.ScreenCamera.ScreenToWorldPoint(data.position);
      Vector3 posEnd = posBegin + new Vector3(0, 400, 0);
      unitShow.transform.position = posEnd.Z(-9);
      VS2BattleMain.instance.uiPlay.ShowChannelAreas();

      _curSelectWay = -1;
      // Only colliders on layer 28 are tested; ShowChannelAreas has just cleared every highlight,
      // so only the area under the preview stays lit.
      Collider2D col = Physics2D.OverlapPoint(posEnd, 1 << 28);
      if (col != null)
      {
        if (col.GetComponent<VS2ChannelArea>())
        {
          col.GetComponent<VS2ChannelArea>().Highlight(true);
          _curSelectWay = col.GetComponent<VS2ChannelArea>().channelIdx;
        }
      }
    }
  }

  public void OnEndDrag(PointerEventData data)
  {
    if (_state == State.Drag)
    {
      // Dropping outside every channel area builds nothing but still clears the selection.
      if (_curSelectWay >= 0)
      {
        building.CreateUnit(unitIdx, _curSelectWay, _buildCount);
      }
      _buildCount = 0;
      unitShow.gameObject.SetActive(false);
      _state = State.None;
      VS2BattleMain.instance.uiPlay.HideChannelAreas();
    }
  }

  public void OnBeginDrag(PointerEventData data)
  {
    // A positive count exists only after a press in SelectCount, so dragging an unselected button
    // does nothing.
    if (_buildCount > 0)
    {
      _state = State.Drag;
      unitShow.gameObject.SetActive(true);
      textBuildCountOnUnit.text = _buildCount.ToString();
      Vector3 posBegin = tk2dCamera.Instance.ScreenCamera.ScreenToWorldPoint(data.position);
      Vector3 posEnd = posBegin + new Vector3(0, 400, 0);
      unitShow.transform.position = posEnd.Z(-9);
      _curSelectWay = -1;
    }
  }

  public void OnPointerUp(PointerEventData data)
  {
    if (_state == State.SelectCount)
    {
      // Releasing starts the lapse window and stops the hold-to-add timers.
      _pointerUpWaitTimer = 0.5f;
      _pressAddTimer = -1;
      _startPressTimer = -1;
    }
  }

  public void OnPointerDown(PointerEventData data)
  {
    if (_state == State.None)
    {
      // When even one unit is unaffordable the state stays None, though the other buttons are
      // still cleared.
      if (buildPoint <= building.point)
      {
        _state = State.SelectCount;
        _buildCount = 1;
        VSAudioPlayer.PlayOneShot(VSAudio.UIUnitAdd, 1f);
        _pointerUpWaitTimer = -1;
      }
      VS2BattleMain.instance.uiPlay.ClearState(this);
      _startPressTimer = 0.2f;
      _pressAddTimer = -1;
    }
    else if (_state == State.SelectCount)
    {
      // With buildPoint 2 and point 7, successive presses give counts 1, 2 and 3, then the count
      // stays at 3 because 4 x 2 = 8 exceeds 7.
      if ((_buildCount + 1) * buildPoint <= building.point)
      {
        _buildCount++;
        VSAudioPlayer.PlayOneShot(VSAudio.UIUnitAdd, 1f);
      }
      // A new press cancels a pending lapse.
      _pointerUpWaitTimer = -1;
      VS2BattleMain.instance.uiPlay.ClearState(this);
      _startPressTimer = 0.2f;
      _pressAddTimer = -1;
    }
  }

  public void ClearState()
  {
    // Drops any selection; in Drag it also hides the preview and the channel areas.
    if (_state == State.SelectCount)
    {
      _state = State.None;
      _buildCount = 0;
    }
    else if (_state == State.Drag)
    {
      _buildCount = 0;
      unitShow.gameObject.SetActive(false);
      _state = State.None;
      VS2BattleMain.instance.uiPlay.HideChannelAreas();
    }
  }

  void Update()
  {
    if (VS2BattleMain.initFail)
      return;

    bool highLight = false;
    if (_state == State.SelectCount)
    {
      textBuildCount.text = _buildCount.ToString();
      highLight = true;

      if (_pointerUpWaitTimer > 0)
      {
        _pointerUpWaitTimer -= Time.deltaTime;
        if (_pointerUpWaitTimer < 0)
        {
          _state = State.None;
          _buildCount = 0;
        }
      }

      if (_startPressTimer > 0)
      {
        _startPressTimer -= Time.deltaTime;
        // After 0.2 seconds of holding, auto-add starts, and each time _pressAddTimer passes 0.1
        // seconds one more unit is added if affordable.
        if (_startPressTimer < 0)
        {
          _startPressTimer = 0;
          _pressAddTimer = 0;
        }
      }

      if (_pressAddTimer >= 0)
      {
        _pressAddTimer += Time.deltaTime;
        if (_pressAddTimer > 0.1f)
        {
          if ((_buildCount + 1) * buildPoint <= building.point)
          {
            _buildCount++;
            VSAudioPlayer.PlayOneShot(VSAudio.UIUnitAdd, 1f);
          }
          _pressAddTimer = 0;
        }
      }
    }
    else
    {
      textBuildCount.text = string.Empty;
    }
    if (_state == State.Drag)
      highLight = true;

    // The no-point frame takes precedence over highlighting whenever one unit costs more than the
    // building has.
    if (buildPoint > building.point)
    {
      imageFrame.sprite = spriteNoPoint;
    }
    else if (highLight)
    {
      imageFrame.sprite = spriteDragging;
    }
    else
    {
      imageFrame.sprite = spriteNormal;
    }
  }
}
