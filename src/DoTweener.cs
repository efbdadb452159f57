/*
 * Fades an alpha between two values over a duration: PlayForward runs it towards the shown value
 * (to), PlayReverse back towards the hidden one (from), from wherever it stands. The fade is
 * applied to the object's UI Graphic, and OnComplete runs each time a play ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DoTweener : MonoBehaviour
{
    public float from = 0f;
    public float to = 1f;
    public float duration = 0.4f;
    public Action OnComplete;

    // 0 stands at from and 1 at to; it starts wherever the alpha stands when the object wakes.
    private float factor;
    private int direction;

    void Awake()
    {
        factor = Mathf.Clamp((Tint.a - from) / (to - from), 0f, 1f);
    }

    public void PlayForward()
    {
        direction = 1;
    }

    public void PlayReverse()
    {
        direction = -1;
    }

    void Update()
    {
        if (direction == 0)
        {
            return;
        }
        factor = Mathf.Clamp(factor + direction * Time.deltaTime / duration, 0f, 1f);
        Color color = Tint;
        color.a = Mathf.Lerp(from, to, factor);
        Tint = color;
        if (factor == (direction > 0 ? 1f : 0f))
        {
            direction = 0;
            if (OnComplete != null)
            {
                OnComplete();
            }
        }
    }

    protected virtual Color Tint
    {
        get { return GetComponent<Graphic>().color; }
        set { GetComponent<Graphic>().color = value; }
    }
}
