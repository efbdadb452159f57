/*
 * Keeps two pools of balls, static and moving, and builds each level section from a list of
 * SpriteBall entries. Spawn picks the kind per entry, takes a free ball from the matching pool or
 * instantiates a prefab loaded in Awake, fills in its positions and calls initBall. A ball becomes
 * reusable when its IsDestory flag is set, either by the ball itself or by HideAllBall.
 * TargrtColor carries the current level color to newly created balls.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SpawnBall : MonoBehaviour
{
    [HideInInspector]
    public MapLineNode mapLineNode;
    public List<NormalBall> BallPool;
    public List<movingBall> MovingBallPool;
    private GameObject BallPerfabs;
    private GameObject MoveBallPerfabs;
    public Color TargrtColor;
    private float moffset;

    void Awake()
    {
        BallPool = new List<NormalBall>();
        MovingBallPool = new List<movingBall>();
        BallPerfabs = Resources.Load<GameObject>("Prefab/Ball/NormalBall");
        MoveBallPerfabs = Resources.Load<GameObject>("Prefab/Ball/MovingBall");
    }

    /// <summary>
    /// SomeCheckPos needs at least three entries: the display marker, then the two lines passed to
    /// initBall. Target is only handed to moving balls.
    /// </summary>
    public void Spawn(List<SpriteBall> ballGroup, float Offset_X, Transform Target, Transform[] SomeCheckPos)
    {
 
        for (int i = 0; i < ballGroup.Count; i++)
        {
            SpriteBall ballEntry = ballGroup[i];
            NormalBall mBall = null;
            // An entry whose start equals its end is static; any difference makes a moving ball.
            if (ballEntry.ballStart_X == ballEntry.ballEnd_X && ballEntry.ballStart_Y == ballEntry.ballEnd_Y)
            {
                if (mBall == null)
                {
                    mBall = InstanBallObj();
                }
            }
            else
            {
                if (mBall == null)
                {
                    mBall = InstanBallObj(true);
                    movingBall m_mBall = (movingBall)mBall;
                    m_mBall.mTarget = Target;
                }
            }

            mBall.Pos_x = ballEntry.ballStart_X + Offset_X;
            // Start and end get the same shifts, Offset_X on x and a fixed 6 on y, so a start of
            // (3, 1) with Offset_X 20 becomes (23, 7).
            mBall.Pos_y = ballEntry.ballStart_Y + 6f;

            mBall.EndPos_x = ballEntry.ballEnd_X + Offset_X;
            mBall.EndPos_y = ballEntry.ballEnd_Y + 6f;
            mBall.Radius = ballEntry.Radius;
           
            // Called last because initBall reads the position and Radius set above.
            mBall.initBall(SomeCheckPos[0], SomeCheckPos[1], SomeCheckPos[2]);
        }
    }

    private NormalBall InstanBallObj(bool isMove = false)
    {
        if (isMove)
        {
            movingBall mBall = GetmovingBallInPoll();
            if (mBall == null)
            {
                GameObject BallInstan = Instantiate(MoveBallPerfabs, Vector3.zero, Quaternion.identity);
                BallInstan.transform.parent = transform;
                BallInstan.transform.localPosition = Vector3.zero;
                BallInstan.transform.localScale = Vector3.one;
                mBall = BallInstan.GetComponent<movingBall>();

                // Only new instances get the color here; reused balls keep the color from earlier
                // ColorBall fades.
                mBall.ColorSp(TargrtColor);
                MovingBallPool.Add(mBall);
            }
            // Clears the flag at once so a later lookup in the same Spawn pass cannot return this
            // ball again.
            mBall.IsDestory = false;
            return mBall;
        }
        else
        {
            NormalBall mBall = GetBallInPoll();
            if (mBall == null)
            {
                GameObject BallInstan = Instantiate(BallPerfabs, Vector3.zero, Quaternion.identity);
                BallInstan.transform.parent = transform;
                BallInstan.transform.localPosition = Vector3.zero;
                BallInstan.transform.localScale = Vector3.one;
                mBall = BallInstan.GetComponent<NormalBall>();
                mBall.ColorSp(TargrtColor);
                BallPool.Add(mBall);
            }

            mBall.IsDestory = false;
            return mBall;
        }
    }

    private NormalBall GetBallInPoll()
    {
        for (int i = 0; i < BallPool.Count; i++)
        {
            if (BallPool[i].IsDestory)
            {
                return BallPool[i];
            }
        }

        return null;
    }

    private movingBall GetmovingBallInPoll()
    {
        for (int i = 0; i < MovingBallPool.Count; i++)
        {
            if (MovingBallPool[i].IsDestory)
            {
                return MovingBallPool[i];
            }
        }

        return null;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Any collider entering this object's trigger ends the game.
        GameController._instance.mapRoot.EndGame();
    }

    public void HideAllBall()
    {
        for(int i=0;i< BallPool.Count; i++)
        {
            // Parks balls at (15, 15), the position movingBall checks so that parked balls never
            // start gliding.
            BallPool[i].transform.position = Vector2.one*15;
            BallPool[i].Destory();
        }
        for(int i=0;i< MovingBallPool.Count; i++)
        {
            MovingBallPool[i].transform.position = Vector2.one*15;
            MovingBallPool[i].Destory();
        }
    }

    public void ColorBall(Color _color)
    {
        // Stored so balls instantiated later start in this color.
        TargrtColor = _color;
         for (int i = 0; i < BallPool.Count; i++)
        {
            BallPool[i].ColorChange(_color);
        }
        for (int i = 0; i < MovingBallPool.Count; i++)
        {
            MovingBallPool[i].ColorChange(_color);
        }
    }
}
