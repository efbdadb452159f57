/*
 * Drives one pooled ball from spawn to burst. initBall places and scales the ball from level data
 * and rearms its flags, then each frame BallUpdate compares the ball's world x with three markers.
 * Once the first line is 2.9 units past the ball, DoScaleBall slides the inner animated child,
 * plays the up clip and later releases fireflies toward both lines. Once the display marker
 * reaches the ball, it is flagged free so SpawnBall can reuse it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


public class NormalBall : MonoBehaviour
{
    /// <summary>
    /// True marks the ball as free: SpawnBall reuses flagged balls, and BallUpdate stops starting a
    /// burst for them.
    /// </summary>
    [SerializeField]
    private bool isDestory;
    private float pos_x;
    private float pos_y;
    private float endPos_x;
    private float endPos_y;
    private float radius;
    private BallType balltype;
    public SpriteRenderer sprite;
    private CircleCollider2D colloder2D;

    private Transform DisPlayPos;
    private Transform lineOnetran;
    private Transform lineTwotran;

    private bool isCreateFireFly;
    [HideInInspector]
    public GameObject _BallEffect;

    protected string AnimUpName;
    protected string AnimName;
    protected Animation anim;

    public bool IsDestory
    {
        get
        {
            return isDestory;
        }
        set
        {
            isDestory = value;
        }
    }

    public float Pos_x
    {
        get
        {
            return pos_x;
        }
        set
        {
            pos_x = value;
        }
    }

    public float Pos_y
    {
        get
        {
            return pos_y;
        }
        set
        {
            pos_y = value;
        }
    }

    public float EndPos_x
    {
        get
        {
            return endPos_x;
        }
        set
        {
            endPos_x = value;
        }
    }

    public float EndPos_y
    {
        get
        {
            return endPos_y;
        }
        set
        {
            endPos_y = value;
        }
    }

    public float Radius
    {
        get
        {
            return radius;
        }
        set
        {
            radius = value;
        }
    }

    public BallType BallType
    {
        get
        {
            return balltype;
        }
        set
        {
            balltype = value;
        }
    }

    public SpriteRenderer Sprite
    {
        set { this.sprite = value; }
    }

    public CircleCollider2D Colloder2D
    {
        get
        {
            if (colloder2D == null)
            {
                colloder2D = GetComponent<CircleCollider2D>();
            }
            return colloder2D;
        }
        set
        {
            colloder2D = value;
        }
    }

    public virtual void Awake()
    {
        AnimName = "NormalBall";
        AnimUpName = "NormalBall_up";
        // anim is the child named NormalBall; its transform is what DoScaleBall moves and initBall
        // resets, separate from the ball's own position.
        anim = transform.Find("NormalBall").GetComponent<Animation>();
        _BallEffect = transform.Find(AnimName+"/effects_guangdian").gameObject;
        this.sprite = transform.Find("NormalBall").GetComponent<SpriteRenderer>();
        colloder2D = GetComponent<CircleCollider2D>();
    }

    /// <summary>
    /// Expects Pos_x, Pos_y and Radius to be set already, since it reads them to place and scale
    /// the ball.
    /// </summary>
    public virtual void initBall(Transform _diplayPos,Transform line1pos,Transform line2pos)
    {
        DisPlayPos = _diplayPos;
        lineOnetran = line1pos;
        lineTwotran = line2pos;
        transform.localPosition = new Vector3(pos_x, pos_y, 0);
        // Recenters the child that a previous burst shifted, so a reused ball starts in place.
        // Scale follows Radius, e.g. Radius 4 gives scale 1 and Radius 2 gives 0.5; the collider
        // radius stays 2 in local units, so its world size scales with it.
        anim.transform.localPosition = Vector3.zero;
        transform.localScale = new Vector3( 0.25f*Radius,  0.25f * Radius, 1);
        Colloder2D.radius = 2;
        isDestory = false;
        isCreateFireFly = false;
        if (anim.GetClip(AnimName))
        {
            anim.Play(AnimName);
        }
    }

    public virtual void Destory()
    {
        isDestory = true;
    }

    void Update()
    {
        BallUpdate();
    }

    public virtual void BallUpdate()
    {
        if (DisPlayPos != null)
        {
            // Fires once the first line is 2.9 units past the ball, e.g. a ball at x 10 bursts
            // when the line reaches 12.9.
            if (lineOnetran.position.x - 2.9f >= transform.position.x&&!isCreateFireFly&&!IsDestory)
            {
                isCreateFireFly = true;
                DoScaleBall();
            }

            // Only the display marker frees the ball; a burst alone leaves it in use.
            if (DisPlayPos.position.x >= transform.position.x&&!isDestory)
            {
                Destory();
            }
        }
       
    }

    void DoScaleBall()
    {
        anim.transform.DOMoveX(anim.transform.position.x + 4, 0.45f, false);
        anim.Play(AnimUpName);
        // The delay is 0.45, the same as the slide's duration, and effects start at the child's
        // position relative to MapLineNode, one set per line.
        GameController._instance.mLogicScheduler.Schedule(()=> {
            _BallEffect.SetActive(true);
            GameController._instance.mapRoot.fireFlyObjPool.CreateFireFlys(anim.transform.position - GameController._instance.mapRoot.MapLineNode.transform.position, lineOnetran);
            GameController._instance.mapRoot.fireFlyObjPool.CreateFireFlys(anim.transform.position - GameController._instance.mapRoot.MapLineNode.transform.position, lineTwotran);
        }, 0.45f, string.Empty);
    }

    public void ColorChange(Color _color)
    {
        DOTween.To(() => sprite.color, x => { sprite.color = x; }, _color, 1f);
    }

    public void ColorSp(Color _color)
    {
        sprite.color = _color;
    }
}
