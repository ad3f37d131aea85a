/*
 * A pooled projectile that flies in a straight line for a slightly randomised distance. On its
 * first collision it applies its AttackInfo to the unit it hit, then frees itself to FlyerManager
 * on the next Update, after spawning a hit effect at its leading edge. Init must be called on each
 * reuse; the faction colour, style and sprite variant are applied only on the first Init. Dodge
 * checks run through CheckDodagSucc, which marks the bullet as dodged once.
 */
using UnityEngine;

public class Bullet : MonoBehaviour, IBullet, IDodagable
{
    public Sprite[] flyAnimSprites;
    public float flyAnimDuration;
    public bool useTeamColor = true;
    public float fadeAppearTime = 0.05f;

    protected AttackInfo m_Info;
    protected Vector3 m_Direction;
    protected float m_LeftDistance;
    private Anim m_Anim = new Anim();
    protected int m_Faction;
    protected bool m_DestroySelf;

    protected GameObject m_fromGO;
    protected Unit m_myUnit;
    protected Color m_Color;
    protected Style m_Style;
    protected bool m_Dodaged;
    protected int curFaction = -1;
    /// <summary>
    /// orignColor is captured here so that the team tint applied in Init keeps the sprite's
    /// original alpha.
    /// </summary>
    public virtual void Awake()
    {
        if (flyAnimDuration > 0)
        {
            m_Anim.Init(flyAnimSprites, flyAnimDuration, TransparentRamp.None);
        }

        if (GetComponent<tk2dSprite>())
        {
            orignColor = GetComponent<tk2dSprite>().color;
        }

    }

    public virtual void Init(Vector3 p, Vector3 dir, Unit fromUnit, AttackInfo info)
    {
        m_Direction = dir;
        m_Direction.z = 0;
        m_myUnit = fromUnit;
        transform.position = p;
        transform.up = dir;

        m_Info = info;
        // Randomises range by ±5%; for example, attackDistance 20 gives a flight of between 19 and
        // 21.
        m_LeftDistance = m_Info.attackDistance * Random.Range(0.95f, 1.05f);

        if (flyAnimDuration > 0)
        {
            m_Anim.Play(0, false);
        }

        m_DestroySelf = false;
        m_Dodaged = false;

        // m_Color, m_Style, m_Faction and the sprite variant are set only on the first Init, so a
        // pooled bullet keeps its first owner's values on later reuse.
        if (!firstInit)
        {
            firstInit = true;

            EffectManager.CreateChildrenEffect(transform, m_myUnit);
            m_Color = Common.factions[fromUnit.faction].mainColor;
            m_Style = fromUnit.style;
            m_Faction = fromUnit.faction;


            tk2dSprite sprite = GetComponent<tk2dSprite>();
            if (useTeamColor)
            {
                sprite.color = Common.factions[fromUnit.faction].mainColor.Alpha(orignColor.a);
            }

            if (Common.factions[fromUnit.faction].defaultPartLooks != 0)
            {
                // Looks for a variant named after the current sprite plus "_" and the faction's
                // look number, and keeps the current sprite when the id comes back as -1.
                string name = sprite.GetCurrentSpriteDef().name + "_" + Common.factions[fromUnit.faction].defaultPartLooks;
                int id = sprite.Collection.GetSpriteIdByName(name);
                if (id != -1)
                {
                    sprite.SetSprite(id);
                }
            }
        }
    }

    private void _OnFaceUpdateTK2D(float v)
    {
        Color color = GetComponent<tk2dSprite>().color;
        color.a = v;
        GetComponent<tk2dSprite>().color = color;
    }

    private void _OnFadeCompleteTK2D()
    {
        GetComponent<UnityEngine.Renderer>().enabled = true;
        GetComponent<UnityEngine.Collider2D>().enabled = true;
    }

    /// <summary>
    /// Places the hit effect at the collider's far edge along the flight direction: box height
    /// minus offset, or radius minus offset.
    /// </summary>
    protected virtual void _SelfDestory()
    {
        if (GetComponent<BoxCollider2D>())
        {
            float sizeLocalY = GetComponent<BoxCollider2D>().size.y - GetComponent<BoxCollider2D>().offset.y;
            EffectManager.CreateHitEffect(m_Info.hitEffect, m_Color, m_Style, transform.position + m_Direction * sizeLocalY, null);
        }
        else if (GetComponent<CircleCollider2D>())
        {
            float sizeLocalY = GetComponent<CircleCollider2D>().radius - GetComponent<CircleCollider2D>().offset.y;
            EffectManager.CreateHitEffect(m_Info.hitEffect, m_Color, m_Style, transform.position + m_Direction * sizeLocalY, null);
        }
        else
        {
            EffectManager.CreateHitEffect(m_Info.hitEffect, m_Color, m_Style, transform.position, null);
        }

        FlyerManager.Free(gameObject);
    }

    private Color orignColor;

    void Update()
    {
        //判断
        if (Common.pause) return;

        m_Anim.OnUpdate(GetComponent<SpriteRenderer>());

        //move
        float speed = UnityEngine.Time.deltaTime * m_Info.speed;
        transform.position += m_Direction * speed;
        m_LeftDistance -= speed;

        if (m_LeftDistance < 0.0f || m_DestroySelf)
        {
            _SelfDestory();
        }
    }

    bool firstInit = false;
    void OnCollisionEnter2D(Collision2D coll)
    {
        // The flag blocks further collisions from applying damage again between the hit and the
        // destruction in Update.
        if (m_DestroySelf) return;

        TargetPick pick = TargetPick.From(coll);
        m_Info.AttackOn(pick, m_Direction, m_myUnit, m_Info.hitEffect, m_Color, m_Style);

        m_DestroySelf = true;
    }

    /// <summary>
    /// Succeeds when the bullet is inside the circle but a point 30 units ahead along its up axis
    /// is outside it. After success the bullet is flagged, so later calls return Already; the
    /// bullet itself is not removed here.
    /// </summary>
    public DodagResult CheckDodagSucc(Vector3 center, float r)
    {
        if (m_Dodaged)
        {
            return DodagResult.Already;
        }

        //计算点A(自己)到点center的距离是否小于r
        float r2 = r * r;
        Vector3 disAC = transform.position - center;
        //计算前法线30后的坐标
        Vector3 futureAnchor = disAC + (transform.up * 30);
        //如果A在圆内，并且AF还在圆外，则说明自己没有穿透圆，可以进入处理阶段
        if (disAC.sqrMagnitude < r2 && futureAnchor.sqrMagnitude > r2) //使得粒子在移动量大时不会失效
        {
            m_Dodaged = true;

            var textDraw = GetComponent<TextDraw>();
            if (textDraw == null)
            {
                textDraw = gameObject.AddComponent<TextDraw>();
            }

            textDraw.Show("dodage", 0.8f, transform.position, 0, 1, 0);

            return DodagResult.Succ;
        }

        return DodagResult.NoResultNow;
    }
}
