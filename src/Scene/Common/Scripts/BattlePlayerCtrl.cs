/*
 * Turns player input into commands for the AssembleUnit on the same object and tracks two target
 * selections. On each unpaused frame, Update locks the unit onto the nearest enemy as the
 * automatic target, then reads the virtual sticks: the right stick aims and fires, and the left
 * stick turns and thrusts. SetUnitSelected, called from outside, swaps the manual selection and
 * shows or hides its marker, clearing the automatic one. Escape or Home opens a quit dialog whose
 * Yes loads the level menu.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityStandardAssets.CrossPlatformInput;

public class BattlePlayerCtrl : MonoBehaviour
{
    private AssembleUnit m_myUnit;

    public Unit manualSelected { get; private set; }
    public Unit autoSelected { get; private set; }

    public BattlePlayerCtrl()
    {

    }

    /// <summary>
    /// Deselecting clears s from whichever slot holds it. Selecting drops any automatic target,
    /// hides a different previous manual target and marks s in cyan.
    /// </summary>
    public void SetUnitSelected(Unit s, bool bSelect)
    { 
        if( !bSelect)
        {
            TargetSelectEffect.FindOrCreateSelectEffect(s).Hide();
            if ( autoSelected == s)
            {
                autoSelected = null;
            }

            if( manualSelected == s)
            {
                manualSelected = null;
            }
        }
        else
        {
            if( autoSelected != null)
            {
                TargetSelectEffect.FindOrCreateSelectEffect(autoSelected).Hide();
                autoSelected = null;
            }

            if( manualSelected != s && manualSelected != null)
            {
                TargetSelectEffect.FindOrCreateSelectEffect(manualSelected).Hide();
            }
            manualSelected = s;


            var eff = TargetSelectEffect.FindOrCreateSelectEffect(s);
            eff.color = Color.cyan;
            eff.Show();
        }
    }

    private void Awake()
    {
        UnityEngine.GameObject.Find("BattleUI/LeftInputZoom").SetActive(true);
        // Every input handler below drives this component, so it must exist on the same object.
        m_myUnit = GetComponent<AssembleUnit>();
        manualSelected = null;
        autoSelected = null;
    }

    protected Unit _DetectTarget(Unit curTarget, float searchRange = 1000)
    {
        //current target is still safe
        float cr = searchRange * 0.5f;
        // The current target is kept while it is within half the search range, but a new one may
        // be up to the full range away. With the default 1000, a target is kept under 500 and
        // acquired under 1000.
        float searchRangeSQR = cr * cr;
        if (curTarget != null)
        {
            if ((curTarget.transform.position - m_myUnit.transform.position).sqrMagnitude < searchRangeSQR)
            {
                return curTarget;
            }
        }

        //find other target
        LinkedList<Unit> all = UnitManager.allUnits;
        Unit t = null;
        float minDisSqr = 100000000;

        float attackRange = searchRange * searchRange;
        foreach (Unit item in all)
        {
            // Units that FactionTmp counts as friends are skipped. The closest remaining unit
            // within range wins, and null means none was found.
            if (FactionTmp.IsFriend(m_myUnit, item))
            {
                continue;
            }

            Vector3 d = item.transform.position - m_myUnit.transform.position;
            float dSqr = d.sqrMagnitude;
            if (dSqr < minDisSqr && dSqr < attackRange)
            {
                t = item;
                minDisSqr = dSqr;
            }
        }
        return t;
    }

    private void _TargetSelect()
    {
        Unit old = autoSelected;
        autoSelected = _DetectTarget(autoSelected);
        // The lock mirrors the automatic target, so the unit loses its lock when nothing is in
        // range.
        if ( autoSelected != null)
        {
            m_myUnit.targetLocked = autoSelected;
        }
        else
        {
            m_myUnit.targetLocked = null;
        }
    }

    private void Update()
    {
        if (Common.pause)
        {
            return;
        }

        _TargetSelect();

        Update_Mobile();

        if (Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.Home))
        {
            var buttons = new System.Collections.Generic.Dictionary<MB, MBCallback>();
            buttons.Add(MB.Yes, QuitGame);
            ModalDialogCtrl.instance.Show("MessageBoxQuit", buttons, true);
        }

    }

    void QuitGame()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("LevelMenu");
    }

    void Update_PC()
    {
        //---------------------------------------
        //fire here!
        if (Input.GetMouseButton(0))
        {
            m_myUnit.Fire(FireMode.Hold);
        }else
        {
            m_myUnit.Fire(FireMode.Release);
        }

        //---------------------------------------
        //aim
        if (Input.mousePosition.y > 0 && Input.mousePosition.y < Screen.height
             && Input.mousePosition.x > 0 && Input.mousePosition.x < Screen.width)
        {
            // Aim follows the mouse only while it is inside the window; outside it, Vector3.zero
            // is passed.
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3 unitPos = m_myUnit.transform.position;
            Vector3 dir = mousePos - unitPos;
            dir.Normalize();
            // After normalizing, z is set to 1, so only x and y hold the unit direction.
            dir.z = 1;
            m_myUnit.AimTo(dir);
        }else
        {
            m_myUnit.AimTo(Vector3.zero);
        }
        

        //---------------------------------------
        //move
        Vector3 inputVec = new Vector3(0, 0, 0);
        Vector3 dif = new Vector3(0, 0, 0);
        inputVec.x = Input.GetAxisRaw("Horizontal");
        inputVec.y = Input.GetAxisRaw("Vertical");

        if (Mathf.Abs(inputVec.x) > 0.001f || Mathf.Abs(inputVec.y) > 0.001f)
        {
            inputVec.z = 1.0f;
            m_myUnit.FaceTo(inputVec);
            // Holding LeftShift turns the unit toward the input without thrusting.
            if (!Input.GetKey(KeyCode.LeftShift))
            {
                m_myUnit.Move(MoveMode.Forward);
            }
        }
        else
        {
            m_myUnit.FaceTo(Vector3.zero);
            m_myUnit.Move(MoveMode.None);
        }
    }

    void Update_Mobile()
    {
        _TargetSelect();

        float dx = CrossPlatformInputManager.GetAxis("HorizontalLeft");
        float dy = CrossPlatformInputManager.GetAxis("VerticalLeft");

        float dx2 = CrossPlatformInputManager.GetAxis("HorizontalRight");
        float dy2 = CrossPlatformInputManager.GetAxis("VerticalRight");

        // Squared right-stick deflection avoids a square root. Aiming needs a deflection above
        // about 0.03, and firing needs one above 0.5, since 0.5 squared is 0.25.
        float r2 = dx2 * dx2 + dy2 * dy2;


        if (r2 > 0.001f)
        {
            Vector3 dir = new Vector3(dx2, dy2, 0);
            dir.Normalize();
            dir.z = 1;
            m_myUnit.AimTo(dir);
        }
        else
        {
            m_myUnit.AimTo(Vector3.zero);
        }

        if (r2 > 0.25)
        {
            m_myUnit.Fire(FireMode.Hold);
        }
        else
        {
            m_myUnit.Fire(FireMode.Release);
        }


        Vector3 inputVec = new Vector3(0, 0, 0);
        inputVec.x = dx;
        inputVec.y = dy;
        inputVec.z = 0;
        if (Mathf.Abs(inputVec.x) > 0.001f || Mathf.Abs(inputVec.y) > 0.001f)
        {
            float mag = inputVec.magnitude;
            inputVec.z = 1.0f;
            m_myUnit.FaceTo(inputVec);
            // A light left-stick push only turns the unit, and it thrusts forward once deflection
            // passes 0.6. For example, a push of 0.5 turns the unit but leaves it in place.
            if (mag > 0.6)
            {
                m_myUnit.Move(MoveMode.Forward);
            }
            else
            {
                m_myUnit.Move(MoveMode.None);
            }
        }
        else
        {
            m_myUnit.FaceTo(Vector3.zero);
            m_myUnit.Move(MoveMode.None);
        }
    }
}
