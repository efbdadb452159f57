/*
 * Drives the two mirrored player lines of a scrolling map. Each frame MainLineUpdate advances a
 * distance counter that becomes both the score and the node's X position, and it swings the render
 * camera once past set distances. MoveMainLine then turns mouse input into a phase value whose
 * sine places line one, and its negation places line two. SetEffectLine counts its calls and
 * switches on extra render tiers at count thresholds, while ShowEffectFull forces all tiers on and
 * ShowEffectBack restores the set matching the count. StartRunning begins a run, and
 * ReStartMovingMapLine resets counters, transforms and trails and leaves the node stopped.
 */
using UnityEngine;

public class MapLineNode : MonoBehaviour
{
    /// <summary>
    /// Render tiers for each line, using the same indices in both arrays: index 0 is left alone by
    /// the reset, and indices 1 to 5 are switched on by count thresholds, so each array needs at
    /// least six entries.
    /// </summary>
    public GameObject[] LineOneRender;
    public GameObject[] LineTwoRender;
    public Transform signPosTrans;
    public Transform _MainCamera;
    /// <summary>
    /// Set once a camera swing completes and cleared only by ReStartMovingMapLine; while true,
    /// RotateCamera starts no swing.
    /// </summary>
    bool isRotating;
    /// <summary>
    /// RotateCount is the camera's Z angle in degrees during a swing, and RotateFrequency is its
    /// phase (0 while turning away from level, 1 while turning back); both RotateCamera calls share
    /// these values.
    /// </summary>
    float RotateCount;
    int RotateFrequency;
    [HideInInspector]
    public Transform CheckPos;
    [HideInInspector]
    public Transform DisPlayPos;
    public float CurrentLineSpeed;
    public Vector3[] MainLineinitials;
    public Vector3[] BgLineinitials;
    public RollMapObj rollMapObj;
    public int cycleNum;
    [HideInInspector]
    public MapRoot mapRoot;
    
    /// <summary>
    /// Number of SetEffectLine calls since the last reset; it is compared with 20, 40, 110, 190,
    /// 320 and 450 to pick render tiers.
    /// </summary>
    [SerializeField]
    private int currentFlyScore;
    private bool isPlaying;
    public bool IsPlaying { get { return isPlaying; } }

    /// <summary>
    /// Distance travelled this run; MainLineUpdate writes its truncated value to the score and uses
    /// it as the node's X position.
    /// </summary>
    public float mTimeCount;
    public GameObject RollMapObjBgline;
    bool isSpawning;

    bool isExecute;

    public Transform LineObj0;
    private TrailRenderer renderer0;
    public Transform LineObj1;
    private TrailRenderer renderer1;

    Collider2D RenderCollider;
    GameObject Line0Effect;
    GameObject Line1Effect;

    /// <summary>
    /// These starting values match what ReStartMovingMapLine restores; 0.0357 is also what
    /// SetGroudMaxFill computes for a height of 1.
    /// </summary>
    float groudFill = -0.0357f;
    float groudMaxFill = 0.0357f;
    float tempGroundfill = -0.001f;
    public float amplitude = 1;
    public float lineLength = 1;


    float Z_index_one;
    /// <summary>
    /// Depth of line two. MoveMainLine flips it between -0.5 and 0.5, while line one stays at
    /// Z_index_one (0), so line two changes depth side relative to line one.
    /// </summary>
    float Z_index_two = -0.1f;

    private bool oneSide;
    private bool twoSide;
    /// <summary>
    /// True once a press has pushed fill to its top, after which the phase oscillates instead of
    /// rising; releasing the button clears it, and LineCombine forces it on.
    /// </summary>
    [SerializeField]
    private bool isHold;

    public bool IsHold
    {
        get
        {
            return isHold;
        }
    }
    //定义数据
    float fill = -0.25f;
    /// <summary>
    /// fill is the phase driving both lines, clamped between MaxFill and -MaxFill (-0.25 to 0.25);
    /// fillStep is the per-frame change used while oscillating.
    /// </summary>
    float MaxFill = -0.25f;
    float fillStep;
    /// <summary>
    /// Multiplier on the sine output, so it sets how far each line sits from the centre; it is
    /// clamped to 1.5–3 while holding and 2–3 otherwise.
    /// </summary>
    [SerializeField]
    float fill_p = 3;
    public bool LineCombine;
    /// <summary>
    /// Children are looked up by fixed names; a missing LineOne, LineTwo or Render child, or a
    /// missing effect child, makes Awake throw, while the other lookups just leave null.
    /// </summary>
    void Awake()
    {

        signPosTrans = this.transform.Find("SignPoint");
        _MainCamera = this.transform.Find("RenderCamera");

        DisPlayPos = this.transform.Find("DisPlaypoint");
        CheckPos = this.transform.Find("Checkpoint");

        LineObj0 = this.transform.Find("LineOne");
        renderer0 = LineObj0.transform.Find("Render").GetComponent<TrailRenderer>();

        LineObj1 = this.transform.Find("LineTwo");
        renderer1 = LineObj1.transform.Find("Render").GetComponent<TrailRenderer>();

        Line0Effect = LineObj0.transform.Find("effects_feilizi_boom").gameObject;
        Line1Effect = LineObj1.transform.Find("effects_feilizi_boom").gameObject;

        // Only line two's trail carries the collider that ChangeInvincible toggles.
        RenderCollider = renderer1.GetComponent<Collider2D>();

    }

    void Start()
    {

    }

    /// <summary>
    /// Flips the collider on line two's trail on each call, so two calls bring it back to its
    /// previous state.
    /// </summary>
    public void ChangeInvincible()
    {
        if (RenderCollider.enabled)
        {
            RenderCollider.enabled = false;
        }
        else
        {
            RenderCollider.enabled = true;
        }
    }

    void setRender(float value)
    {
    }

    public void SetLineLongTime(float value)
    {
    }


    /// <summary>
    /// Zeroes the distance and lets MainLineUpdate proceed; speed and line length come from the
    /// first entry of mGameData.AllWeightList, which must not be empty.
    /// </summary>
    public void StartRunning()
    {
        mTimeCount = 0;
        isPlaying = true;
        SetLineSpeed(mGameData.AllWeightList[0].RoundSpeed);
        SetLineLongTime(mGameData.AllWeightList[0].lineLong);
    }


    /// <summary>
    /// Leaves isPlaying false, so MainLineUpdate does nothing until StartRunning is called again.
    /// </summary>
    public void ReStartMovingMapLine()
    {
        mTimeCount = 0;
        isPlaying = false;
        tempGroundfill = -0.001f;
        groudFill = -0.0357f;
        groudMaxFill = 0.0357f;
        cycleNum = 0;
        amplitude = 1;
        lineLength = 1;
        RotateFrequency = 0;
        RotateCount = 0;
        currentFlyScore = 0;
        isRotating = false;
        // Index 0 is skipped so each line's base render stays as it is; only the count tiers are
        // hidden.
        for (int i = 0; i < LineOneRender.Length; i++)
        {
            if (i != 0)
            {
                LineOneRender[i].SetActive(false);
            }
        }

        for (int i = 0; i < LineTwoRender.Length; i++)
        {
            if (i != 0)
            {
                LineTwoRender[i].SetActive(false);
            }
        }

        SetLineLongTime(mGameData.AllWeightList[0].lineLong);
        SetLineSpeed(mGameData.AllWeightList[0].RoundSpeed);
        // Undoes any unfinished camera swing; line positions come from MainLineinitials[0] and
        // [1], so that array needs two entries.
        _MainCamera.transform.rotation = Quaternion.identity;
        LineObj0.transform.localPosition = MainLineinitials[0];
        LineObj1.transform.localPosition = MainLineinitials[1];

        // Y 6 matches the height MainLineUpdate keeps while moving along X.
        this.transform.localPosition = new Vector3(0, 6, 0f);
        // 0.5 is the base trail time, which SetEffectLine raises to 0.7 at 20 calls; Clear drops
        // trail points left from the last run.
        renderer0.time = 0.5f;
        renderer1.time = 0.5f;
        renderer0.Clear();
        renderer1.Clear();
    }
    public void SetEffectLine(Transform target)
    {
        // The count rises even when LineCombine is set, so calls made in that mode still count
        // toward the tier a later ShowEffectBack picks.
        currentFlyScore += 1;
        if (LineCombine)
        {
            return;
        }
        if (target.name.Equals("LineOne"))
        {
            Line0Effect.SetActive(true);
        }
        if (target.name.Equals("LineTwo"))
        {
            Line1Effect.SetActive(true);
        }   
        // Only the highest tier reached is switched on here; lower tiers stay on from earlier
        // calls because the count climbs by one each time. For example, call 110 turns on tier 2,
        // and tier 1 has been on since call 40; below 20 nothing changes.
        if (currentFlyScore >= 450)
        {
            LineOneRender[5].SetActive(true);
            LineTwoRender[5].SetActive(true);
        }
        else if (currentFlyScore >= 320)
        {
            LineOneRender[4].SetActive(true);
            LineTwoRender[4].SetActive(true);
        }
        else if(currentFlyScore >= 190)
        {
            LineOneRender[3].SetActive(true);
            LineTwoRender[3].SetActive(true); 
        }
        else if(currentFlyScore >= 110)
        {
            LineOneRender[2].SetActive(true);
            LineTwoRender[2].SetActive(true);
        }
        else if (currentFlyScore >= 40)
        {
            LineOneRender[1].SetActive(true);
            LineTwoRender[1].SetActive(true);
        }
        else if(currentFlyScore >= 20)
        {
            renderer0.time = 0.7f;
            renderer1.time = 0.7f;
        }
    }

    /// <summary>
    /// Matches the tiers to currentFlyScore: the highest reached tier goes on and every tier above
    /// it goes off, while tiers below are left as they are. For example, at 150 tiers 5, 4 and 3 go
    /// off and tier 2 goes on; at 450 or more nothing is turned off.
    /// </summary>
    public void ShowEffectBack()
    {
        if (currentFlyScore >= 450)
        {
            LineOneRender[5].SetActive(true);
            LineTwoRender[5].SetActive(true);
        }
        else if (currentFlyScore >= 320)
        {
            LineOneRender[5].SetActive(false);
            LineTwoRender[5].SetActive(false);

            LineOneRender[4].SetActive(true);
            LineTwoRender[4].SetActive(true);
        }
        else if (currentFlyScore >= 190)
        {
            LineOneRender[5].SetActive(false);
            LineTwoRender[5].SetActive(false);

            LineOneRender[4].SetActive(false);
            LineTwoRender[4].SetActive(false);

            LineOneRender[3].SetActive(true);
            LineTwoRender[3].SetActive(true);
        }
        else if (currentFlyScore >= 110)
        {
            LineOneRender[5].SetActive(false);
            LineTwoRender[5].SetActive(false);

            LineOneRender[4].SetActive(false);
            LineTwoRender[4].SetActive(false);

            LineOneRender[3].SetActive(false);
            LineTwoRender[3].SetActive(false);

            LineOneRender[2].SetActive(true);
            LineTwoRender[2].SetActive(true);
        }
        else if (currentFlyScore >= 40)
        {
            LineOneRender[5].SetActive(false);
            LineTwoRender[5].SetActive(false);

            LineOneRender[4].SetActive(false);
            LineTwoRender[4].SetActive(false);

            LineOneRender[3].SetActive(false);
            LineTwoRender[3].SetActive(false);

            LineOneRender[2].SetActive(false);
            LineTwoRender[2].SetActive(false);

            LineOneRender[1].SetActive(true);
            LineTwoRender[1].SetActive(true);
        }
        else if (currentFlyScore >= 20)
        {
            LineOneRender[5].SetActive(false);
            LineTwoRender[5].SetActive(false);

            LineOneRender[4].SetActive(false);
            LineTwoRender[4].SetActive(false);

            LineOneRender[3].SetActive(false);
            LineTwoRender[3].SetActive(false);

            LineOneRender[2].SetActive(false);
            LineTwoRender[2].SetActive(false);

            LineOneRender[1].SetActive(false);
            LineTwoRender[1].SetActive(false);

            renderer0.time = 0.7f;
            renderer1.time = 0.7f;
        }
        else
        {
            // Below 20 every tier goes off, but the trail time is left unchanged.
            LineOneRender[5].SetActive(false);
            LineTwoRender[5].SetActive(false);

            LineOneRender[4].SetActive(false);
            LineTwoRender[4].SetActive(false);

            LineOneRender[3].SetActive(false);
            LineTwoRender[3].SetActive(false);

            LineOneRender[2].SetActive(false);
            LineTwoRender[2].SetActive(false);

            LineOneRender[1].SetActive(false);
            LineTwoRender[1].SetActive(false);
        }
    }

    /// <summary>
    /// Turns tiers 1 to 5 on for both lines regardless of the count; ShowEffectBack brings them
    /// back to the count's level.
    /// </summary>
    public void ShowEffectFull()
    {
        LineOneRender[5].SetActive(true);
        LineTwoRender[5].SetActive(true);

        LineOneRender[4].SetActive(true);
        LineTwoRender[4].SetActive(true);

        LineOneRender[3].SetActive(true);
        LineTwoRender[3].SetActive(true);

        LineOneRender[2].SetActive(true);
        LineTwoRender[2].SetActive(true);

        LineOneRender[1].SetActive(true);
        LineTwoRender[1].SetActive(true);
    }


    /// <summary>
    /// groudMaxFill is asin(1), about 1.5708, divided by 43.96 times the length: a height of 1
    /// gives about 0.0357 and a height of 2 about 0.0179.
    /// </summary>
    public void SetGroudMaxFill(float height,float _amplitude)
    {
        lineLength = height;
        amplitude = _amplitude;
        groudMaxFill = Mathf.Asin(1.0f) / (43.96f * lineLength);
    }

    /// <summary>
    /// Swings the camera around Z: once the distance passes _Dis it turns at _speed degrees per
    /// second until reaching ±60, then from _Dis + 100 turns back until within 0.2 of level, snaps
    /// to identity and sets isRotating. With (-6, 700) it reaches -60 about 10 seconds after
    /// distance 700 and does not start back before 800.
    /// </summary>
    public void RotateCamera(float _speed, float _Dis)
    {
        if (mTimeCount >= _Dis + RotateFrequency * 100 && !isRotating)
        {
            if (RotateFrequency == 0)
            {
                RotateCount += Time.deltaTime * _speed;
                if (_speed > 0)
                {
                    if (RotateCount >= 60)
                    {
                        RotateFrequency += 1;
                        // Returning skips applying this frame's angle; the next call continues in
                        // phase 1.
                        return;
                    }

                }
                else
                {
                    // A negative angle reads back as 360 minus its size, so this only excludes the
                    // unrotated, level state.
                    if (_MainCamera.transform.localRotation.eulerAngles.z != 0)
                    {
                        if (RotateCount <= -60)
                        {
                            RotateFrequency += 1;
                            return;
                        }

                    }


                }
            }
            else if (RotateFrequency == 1)
            {
                // The same step is subtracted to turn back toward 0; for speed -6, RotateCount
                // climbs from -60 toward 0.
                RotateCount -= Time.deltaTime * _speed;
                if (_speed > 0)
                {

                    if (RotateCount <= 0.2)
                    {
                        RotateFrequency += 1;
                        RotateCount = 0;
                        RotateFrequency = 0;
                        isRotating = true;
                        // Snapping to identity discards the last fraction of a degree.
                        _MainCamera.transform.rotation = Quaternion.identity;
                        return;
                    }

                }
                else
                {
                    if (RotateCount >= -0.2)
                    {
                        RotateFrequency += 1;
                        RotateCount = 0;
                        RotateFrequency = 0;
                        isRotating = true;
                        _MainCamera.transform.rotation = Quaternion.identity;
                        return;
                    }
                }
            }
            // Applied as the local Z Euler angle on every call where the gate is open and no phase
            // change returned early.
            _MainCamera.transform.localEulerAngles = new Vector3(0, 0, RotateCount);
        }
    }

    public void SetLineSpeed(float Speed)
    {
        CurrentLineSpeed = Speed;
    }
    public void MainLineUpdate()
    {
        // Runs only after mGameData.HasStartGame is set and while isPlaying; RotateCamera and the
        // node position read the distance just advanced.
        if (mGameData.HasStartGame)
        {
            if (!isPlaying)
            {
                return;
            }

            // Scaled by the frame rate so one frame at that rate advances CurrentLineSpeed units;
            // the same value is the score and the X position.
            mTimeCount += Time.smoothDeltaTime * CProj.TimeHelper.FrameRate * CurrentLineSpeed;

            // The cast truncates: a distance of 12.9 scores 12.
            mGameData.CurrentScore = (int)mTimeCount;
            // Both calls share RotateCount, RotateFrequency and isRotating; the (6, 1400) gate
            // opens only if isRotating is still false when the distance passes 1400.
            RotateCamera(-6, 700);
            RotateCamera(6, 1400);
            this.transform.localPosition = new Vector3(mTimeCount, 6, 0f);
            MoveMainLine();
        }
    }

    /// <summary>
    /// Turns input into fill, then places the lines at y = ±(-sin(2π·fill)·fill_p). LineCombine
    /// oscillates fill on its own, a held mouse button raises it until it tops out and then
    /// oscillates, and a release lets it fall.
    /// </summary>
    private void MoveMainLine()
    {
        float lineOne = 0;
        if (LineCombine)
        {
            isHold = true;
            // Oscillation bounces between the bounds at 0.025 per frame, so going from -0.25 to
            // 0.25 and back takes 40 frames; Z_index_two flips at each end.
            if (fill <= MaxFill)
            {
                fill = MaxFill;
                fillStep = 0.025f;
                Z_index_two = -0.5f;
            }
            else if (fill >= -MaxFill)
            {
                fillStep = -0.025f;
                Z_index_two = 0.5f;
            }
            fill += fillStep;
        }
        else if (Input.GetMouseButton(0))
        {
            // Before holding, fill climbs 0.02 per frame, going from -0.25 to 0.25 in 25 frames;
            // in that same frame isHold turns on and oscillation starts.
            if (!isHold)
            {
                fill += 0.02f;
                fill_p -= 0.1f;
            }
            if (fill >= -MaxFill)
            {
                fill = -MaxFill;
                isHold = true;
            }

            if (isHold)
            {
                if (fill <= MaxFill)
                {
                    fill = MaxFill;
                    fillStep = 0.025f;
                    Z_index_two = -0.5f;
                }
                else if (fill >= -MaxFill)
                {
                    fillStep = -0.025f;
                    Z_index_two = 0.5f;
                }
                fill += fillStep;
            }
            else
            {
                // While climbing, Z_index_two follows the sign of fill once it is beyond ±0.18.
                if (fill <= -0.18f)
                {
                    Z_index_two = -0.5f;
                }
                else if (fill >= 0.18f)
                {
                    Z_index_two = 0.5f;
                }
            }
        }
        else
        {
            // Releasing lets fill fall 0.04 per frame, about 13 frames from top to bottom, and
            // clears isHold so the next press climbs again.
            fill_p += 0.1f;
            fill -= 0.04f;
            isHold = false;
        }


        // Holding shrinks fill_p by 0.1 per frame down to 1.5, drawing the lines toward the
        // centre.
        if (isHold)
        {
            fill_p -= 0.1f;
            fill_p = Mathf.Clamp(fill_p, 1.5f, 3);
        }
        else
        {
            fill_p = Mathf.Clamp(fill_p, 2, 3);
        }
        fill = Mathf.Clamp(fill, MaxFill, -MaxFill);

        // This equals -sin(2π·fill)·fill_p, with 3.14 used for π. With fill -0.25 and fill_p 3,
        // sin(-π/2) = -1, putting line one at y 3 and line two at -3; fill 0 puts both at 0, where
        // they cross.
        lineOne = (1 - Mathf.Sin(fill * 3.14f * 2) - 1) * fill_p;
        float y0 = lineOne;
        float y1 = -lineOne;

        LineObj0.transform.localPosition = Vector3.Lerp(LineObj0.transform.localPosition, new Vector3(-2.5f, y0, Z_index_one), 0.08f);
        LineObj1.transform.localPosition = Vector3.Lerp(LineObj1.transform.localPosition, new Vector3(-2.5f, y1, Z_index_two), 0.08f);
    }
}
