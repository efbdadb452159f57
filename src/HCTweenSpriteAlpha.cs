/*
 * Alpha fade on a SpriteRenderer (the hold and release hints on the map).
 */
using UnityEngine;

public class HCTweenSpriteAlpha : DoTweener
{
    protected override float Alpha
    {
        get { return GetComponent<SpriteRenderer>().color.a; }
        set
        {
            SpriteRenderer sprite = GetComponent<SpriteRenderer>();
            Color color = sprite.color;
            color.a = value;
            sprite.color = color;
        }
    }
}
