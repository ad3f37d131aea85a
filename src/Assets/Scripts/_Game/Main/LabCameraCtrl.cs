/*
 * Pans the main camera by drag. Each drag event moves the camera opposite to the pointer's
 * world-space movement, so the scene follows the pointer. The camera is kept inside a circle
 * around the origin.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LabCameraCtrl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    private Vector2 m_StartPos;

    #region 实现IPointerUpHandler接口
    public void OnPointerUp(PointerEventData data)
    {
        m_StartPos = Vector2.zero;
    }
    #endregion

    #region 实现IPointerDownHandler接口
    public void OnPointerDown(PointerEventData data)
    {
        m_StartPos = data.position;
    }
    #endregion

    #region 实现IDragHandler接口
    public void OnDrag(PointerEventData data)
    {
        Vector3 startWorldPos = Camera.main.ScreenToWorldPoint(m_StartPos.V2toV3());
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(data.position.V2toV3());

        float z = Camera.main.transform.position.z;
        Vector3 transVector = Camera.main.transform.position;
        // 镜头移动
        transVector -= (worldPos - startWorldPos);
        // 求正余弦点的方法：直角坐标 -> 正余弦坐标
        Vector3 diff = transVector - Vector3.zero;
        diff.z = 0;
        // This keeps the direction from the origin but caps the distance at 1.25 times
        // boundRadius. With radius 8, a camera 12 away is pulled back to 10.
        transVector = (diff.normalized) * Mathf.Min(LabMain.instance.unit.boundRadius * 1.25f, diff.magnitude);
        transVector.z = z;
        Camera.main.transform.position = transVector;

        // Storing the current position makes the next drag event move only by the newest step, not
        // by the whole drag.
        m_StartPos = data.position;

        // The parts bench is repositioned after every camera move.
        LabMain.instance.partBenchCtrl.resetPartPos();
    }
    #endregion
}
