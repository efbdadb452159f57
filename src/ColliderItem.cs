/*
 * Records whether a target transform has reached this item: Display turns true once TargetPos's x
 * reaches the item's x, and stays true until init is called again.
 */
using UnityEngine;

public class ColliderItem : MonoBehaviour
{
    private bool display = false;

    private Transform TargetPos;

    public bool Display
    {
        get
        {
            return display;
        }
    }

    public void init(Transform tarpos)
    {
        display = false;
        TargetPos = tarpos;
    }

    void Update()
    {
        if(TargetPos!=null)
        if (!display)
        {
            if (TargetPos.position.x >= transform.position.x)
            {
                display = true;
            }
        }
    }
}
