/*
 * Extends the ball with a one-time glide: after the normal burst checks, once mTarget's x reaches
 * the ball, it tweens its local position to the end point over 1 second with a cubic ease-out.
 * initBall rearms the glide for reuse.
 */
using DG.Tweening;
using UnityEngine;

public class movingBall : NormalBall
{
    bool isMoving;
    public Transform mTarget;
    /// <summary>
    /// Does not call the base Awake, so it sets every reference itself from the MovingBall child
    /// and leaves AnimName unset.
    /// </summary>
    public override void Awake()
    {
        AnimUpName = "MovingBall_up";
        _BallEffect = transform.Find("MovingBall/effects_guangdian").gameObject;
        anim = transform.Find("MovingBall").GetComponent<Animation>();
        this.sprite = transform.Find("MovingBall/Fill").GetComponent<SpriteRenderer>();
        Colloder2D = GetComponent<CircleCollider2D>();
    }

    public void MovingToTarget()
    {
        Tweener mTweener = DOTween.To(() => transform.localPosition, x => { transform.localPosition = x; }, new Vector3(EndPos_x, EndPos_y, 0), 1f);
        mTweener.SetEase(Ease.OutCubic);
    }

    public bool IsMoving
    {
        set
        {
            isMoving = value;
        }
    }

    public override void initBall(Transform _diplayPos, Transform line1pos, Transform line2pos)
    {
        base.initBall( _diplayPos, line1pos, line2pos);
        isMoving = false;
        anim.Play("MovingBall");
    }

    public override void BallUpdate()
    {
        base.BallUpdate();
        if (mTarget != null)
        {
            // Skips balls parked at 15 by HideAllBall; either coordinate equal to 15 counts.
            if (transform.position.x != 15&&transform.position.y!=15)
            {
                if (mTarget.position.x >= transform.position.x && !isMoving)
                {
                    isMoving = true;
                    MovingToTarget();
                }
            }
        }

    }
}
