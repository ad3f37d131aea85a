/*
 * Moves a world-map unit in one of three modes set in the inspector: wandering around its start
 * point, sweeping along a horizontal line, or orbiting a point, after which it can fire at a set
 * target. Awake sets up the unit and its start position. Update checks the modes in that order, so
 * randomMove overrides moveLine, and moveLine overrides orbiting and attacking.
 */
using UnityEngine;

public class VSWorldMapUnitHelper : MonoBehaviour
{	
    public	int						faction = 2;

    public  bool showEngineFlame;

    public Unit AttackTarget;

    public GameObject revolutionOrign;//公转点   
    public int moveLine;
    public bool revolutionDir;
    public float revolutionSpeed;


    public float moveRange = 300;
    public bool randomMove;



    private Unit myUnit;
    private float moveTimer;
    private float _stopTimer;
    private Vector3 _orignPos;

    private Vector3 _moveDest = new Vector3(0,0,0);
    private float _moveOffset;

    private float delay = 1;
	public void Awake ()
	{
        myUnit = GetComponent<Unit>();
        GetComponent<SimpleUnit>().Init(1, name, 1, 0, faction, false, null);
        myUnit.GetComponent<tk2dSprite>().color = new Color(0.65f, 0.65f, 0.65f, 1f);

        // Random start delay of 0 to 0.75 s before firing, and an integer x offset of -300 to 299,
        // since integer Range excludes the maximum.
        delay = Random.Range(0,0.75f);
        _moveOffset = Random.Range(-300,300);

        if (moveLine != 0)
        {
            // Line units start at the near edge: x is -1300 plus the offset when moveLine is
            // positive, and 1300 plus the offset when it is negative.
            transform.position = new Vector3(moveLine > 0 ? -1300 + _moveOffset : 1300 + _moveOffset, transform.position.y, transform.position.z);
        }

        _orignPos = transform.position;

        if (randomMove)
        {
            // The first wander target lies within moveRange of the start position.
            _moveDest = _orignPos + (Vector3)UnityEngine.Random.insideUnitCircle * moveRange;
            _moveDest = _moveDest.Z(transform.position.z);
            moveTimer = 15;
            _stopTimer = 0;
        }
    }

    void OnDestroy()
    {
    }

    private void Update()
    {
        if (randomMove)  //随机移动
        {
            moveTimer -= Time.deltaTime;
            _stopTimer -= Time.deltaTime;
            Vector3 pos = transform.position;
            Vector3 moveDir = _moveDest - pos;
            moveDir.z = 0;
            // A new target is chosen every 15 s or on arrival, then the unit stops for 2.5 s with
            // engines off while it turns toward it.
            if (moveTimer < 0 || moveDir.sqrMagnitude <0.001f)
            {
                moveTimer = 15;
                _stopTimer = 2.5f;
                _moveDest = _orignPos + (Vector3)UnityEngine.Random.insideUnitCircle * moveRange;
                _moveDest = _moveDest.Z(transform.position.z);
                myUnit.GetMainFrame().flameCtrl.Stop(0);
                VSUtils.RotateToDir(_moveDest - pos, transform, 30f);
            }

            if (_stopTimer <= 0)
            {
                VSUtils.RotateToDir(moveDir, transform, 5);
                // Moves 50 units per second along its facing while turning toward the target at
                // rate 5.
                transform.position += 50 * Time.deltaTime * transform.up;
                myUnit.GetMainFrame().flameCtrl.Start(0);
                // Clamped so the stop timer does not keep falling while the unit moves.
                _stopTimer = 0;
            }
            else
            {
                myUnit.GetMainFrame().flameCtrl.Stop(0);
                VSUtils.RotateToDir(_moveDest - pos, transform, 30f);
            }
            return;
        }
        else
        {
            if (showEngineFlame)
            {
                myUnit.GetMainFrame().flameCtrl.Start(0);
            }
        }

        if (moveLine != 0)
        {
            // Here moveTimer is a 45 s cycle clock. With a positive moveLine and offset 100, the
            // unit goes from x -1200 to 2100, reaches 450 at 22.5 s, then jumps back.
            moveTimer = Mathf.Repeat(moveTimer + Time.deltaTime, 45);
            Vector3 _nearBorderDst = new Vector3(moveLine > 0 ? -1300 + _moveOffset : 1300 + _moveOffset, transform.position.y, transform.position.z);
            Vector3 _farBorderDst = new Vector3(moveLine > 0 ? 2000 + _moveOffset : -2000 + _moveOffset, transform.position.y, transform.position.z);
            transform.position = Vector3.Lerp(_nearBorderDst, _farBorderDst, moveTimer / 45f);            
            return;
        }        

        if (revolutionOrign)//轨道型
        {
            // revolutionDir picks the sign of the rotation about the -z axis.
            if (revolutionDir)
            {
                transform.RotateAround(revolutionOrign.transform.position, new Vector3(0, 0, -1), revolutionSpeed * Time.deltaTime);
            }
            else
            {
                transform.RotateAround(revolutionOrign.transform.position, new Vector3(0, 0, -1), -revolutionSpeed * Time.deltaTime);
            }
        }

        // Firing waits for the random delay set in Awake.
        delay -= Time.deltaTime;
        if (delay > 0) { return; }
        else { delay = 0; }

        // Keeps the unit at full hp every frame.
        myUnit.curHp = myUnit.hp;
        if (AttackTarget != null)
        {
            myUnit.targetLocked = AttackTarget;
            myUnit.AimTo(VSUtils.Z1(AttackTarget.transform.position - transform.position));
            myUnit.Fire(FireMode.Hold);
            myUnit.MoveTo(Vector3.zero);
        }
        
    }
}
