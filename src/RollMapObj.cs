/*
 * Turns sampled path points into pooled collider items and ends the game when anything enters this
 * object's trigger. RollMapUpdate reuses items from ColliderList or clones the ColliderItem child
 * as a template, and HideAllCollider moves every pooled item to (15, 15).
 */
using System.Collections.Generic;
using UnityEngine;

public class RollMapObj : MonoBehaviour
{
    private Rigidbody2D rigg2d;
    Transform ColliderItem;
    public Transform LeftObj;

    List<ColliderItem> ColliderList;

    public float lifespan;
    float timer;
    float _timeCount;

    void Awake()
    {
        ColliderList = new List<ColliderItem>();
        rigg2d = GetComponent<Rigidbody2D>();
        ColliderItem = this.transform.Find("ColliderItem");
    }

    public void RollMapUpdate(Vector2[] points , Transform displaypos)
    {
        for (int i = 0; i < points.Length; i++)
        {
            // Only every sixth point (indices 0, 6, 12…) that lies ahead of displaypos on X and at
            // y 2 or above gets an item, placed 0.5 below the point.
            if (i % 6 == 0)
            {
                if (points[i].x > displaypos.position.x)
                {
                    if(points[i].y >= 2f)
                    {
                        ColliderItem _tempCollider = GetColliderInPool();
                        // A new clone is made only when no pooled item has Display set; either way
                        // the placed item is then initialised with displaypos.
                        if (_tempCollider == null)
                        {
                            Transform tempItemCollider = GameObject.Instantiate(ColliderItem, Vector3.zero, Quaternion.identity);
                            tempItemCollider.parent = this.transform;
                            tempItemCollider.localPosition = Vector3.zero;
                            tempItemCollider.position = points[i] + new Vector2(0,-0.5f) ;
                            _tempCollider = tempItemCollider.GetComponent<ColliderItem>();
                            ColliderList.Add(_tempCollider);
                        }
                        else
                        {
                            _tempCollider.transform.position = (points[i] + new Vector2(0, -0.5f));
                        }
                        _tempCollider.init(displaypos);
                    } 
                }
            }
        }
    }

    /// <summary>
    /// Returns the first pooled item whose Display flag is true, or null when there is none or the
    /// pool is empty.
    /// </summary>
    ColliderItem GetColliderInPool()
    {
        for (int i = 0; i < ColliderList.Count; i++)
        {
            if (ColliderList[i].Display)
            {
                return ColliderList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Any trigger entry ends the game: a wave is shown at the other object's screen position and
    /// again 7.45 pixels above it.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        Vector2 pos = Camera.main.WorldToScreenPoint(other.transform.position);
        GameController._instance.mapRoot.waveEffect.ShowWave(pos);
        pos.y += 7.45f;
        GameController._instance.mapRoot.waveEffect.ShowWave(pos);
        GameController._instance.mapRoot.EndGame();
    }

    public void HideAllCollider()
    {
        for (int i = 0; i < ColliderList.Count; i++)
        {
            // Items are only moved, not deactivated or removed from the pool.
            ColliderList[i].transform.position = Vector2.one * 15;
        }
    }
}
