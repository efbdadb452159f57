/*
 * Alpha fade on a SpriteRenderer (the hold and release hints on the map).
 */
using UnityEngine;

public class HCTweenSpriteAlpha : DoTweener
{
    protected override Color Tint
    {
        get { return GetComponent<SpriteRenderer>().color; }
        set { GetComponent<SpriteRenderer>().color = value; }
    }
}
