/*
 * Flies a pooled firefly with a trail from a start point to a target transform, then parks it and
 * tells the map line it has arrived. init places it and Emit starts the flight; Update moves it.
 * IsAssemble being true marks it idle and free for reuse.
 */
using UnityEngine;

public class FireFlyObj : MonoBehaviour {

    private Vector2 startPossition;
    private Transform endPossition;
    private bool isAssemble;
    public bool IsAssemble
    {
        get
        { return isAssemble; }
    }

    private Vector2 poolPos;
    private TrailRenderer effects_feilizi;
    private float x;
    private bool isEmit = true;
    void Awake()
    {
        effects_feilizi = transform.Find("effects_feilizi/trail").GetComponent<TrailRenderer>();
        effects_feilizi.time = 0f;
        effects_feilizi.enabled = false;
        // (0, 25) in local space is where idle fireflies are parked.
        poolPos = new Vector3(0, 25);
    }

    public void init(Vector2 startPos, Transform endPos)
    {
        this.startPossition = startPos;
        this.endPossition = endPos;
        this.isAssemble = false;
        this.isEmit = false;
        x = 0;
        this.transform.localPosition = startPossition;
    }

    public void Emit()
    {

        effects_feilizi.Clear();
        isEmit = true;
        effects_feilizi.enabled = true;
        effects_feilizi.time = 0.6f;
    }

    public void ReSetState()
    {

        isAssemble = true;
        isEmit = false;
        x = 0;
        this.startPossition = poolPos;
        this.endPossition = null;
        this.transform.localPosition = poolPos;
    }
    // Update is called once per frame
    void Update()
    {

        if (isEmit && !isAssemble && endPossition != null)
        {
            // x is clamped before use, so each frame Slerp moves the firefly at most a 0.3
            // fraction toward the target. Growing by 0.12 per second from 0, x reaches that cap
            // after 2.5 seconds.
            x = Mathf.Clamp(x, 0, 0.3f);
            this.transform.localPosition = Vector3.Slerp(this.transform.localPosition, endPossition.localPosition, x);
            x += Time.deltaTime * 0.12f;
            // Once it is within 0.1 units, the firefly is marked idle, its trail is hidden and it
            // is parked before the map line is told about the target.
            if (Vector3.Distance(this.transform.localPosition, endPossition.localPosition) <= 0.1f)
            {
                isAssemble = true;
                effects_feilizi.time = 0f;
                effects_feilizi.enabled = false;
                this.transform.localPosition = poolPos;
                GameController._instance.mapRoot.MapLineNode.SetEffectLine(endPossition);
            }
        }
    }
}
