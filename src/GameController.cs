/*
 * Bootstraps the game. Awake sets the frame rate and ensures an event monitor, and Start opens the
 * start screen, loads the saved total score and begins chained music. Update ticks the logic
 * scheduler with a frame counter. Handlers open and close the book shop and story panels through
 * PanelManager, and quitting saves the score.
 */
using UnityEngine;
using CommonWorkFlow;

public class GameController : MonoBehaviour
{
    public static GameController _instance;


    public ShakeCamera shakeCamera;


    int mLogicLoopIndex = 0;
    [HideInInspector]
    public PanelManager pm;

    public MapRoot mapRoot;


    public BaseView currentView;

    public CommonFlowEventMonitor eventManager;
    public AudioSource audioCtrl;
    public AudioClip[] audioClip;
    private int audioindex;

    public UIStartGame ui;
    public CProj.LogicScheduler mLogicScheduler = new CProj.LogicScheduler();
    [HideInInspector]
    public int logicLoopIndex
    {
        get
        {
            return mLogicLoopIndex;
        }
    }

    void Awake()
    {
        _instance = this;
        Application.targetFrameRate = CProj.TimeHelper.FrameRate;
        // Turning vSync off lets targetFrameRate take effect; Unity ignores it while vSync is on.
        QualitySettings.vSyncCount = 0;
        eventManager = gameObject.GetComponent<CommonFlowEventMonitor>();
        if (eventManager == null)
        {
            eventManager = gameObject.AddComponent<CommonFlowEventMonitor>();
        }
    }

    void Start()
    {
        pm = PanelManager.instance;

        StartGame();


        LoadDB();

        audioindex = UnityEngine.Random.Range(0, audioClip.Length);

        PlayAudio();
    }

    void PlayAudio()
    {
        if (audioindex >= 3) audioindex = 0;
        audioCtrl.Pause();
        audioCtrl.PlayOneShot(audioClip[audioindex]);
        // Re-schedules itself after the clip's length, so tracks chain one after another through
        // the scheduler.
        mLogicScheduler.Schedule(() => { PlayAudio(); }, audioClip[audioindex].length, string.Empty);
        audioindex++;
    }

    void Update()
    {
        // The scheduler sees the index before the increment, so the first tick gets 0.
        OnLocalLoop();
        mLogicLoopIndex++;
    }

    void OnLocalLoop()
    {

        mLogicScheduler.OnLogicLoop(mLogicLoopIndex);
    }

 

    void StartGame()
    {
        ui = pm.OpenPanel<UIStartGame>("UIStartGame", "Prefab/UI/UIStartGame");
        ui.InitUIInGame();
        currentView = ui;

        mapRoot.isStarting = ui.HideTotalScore;
    }

    void LoadDB()
    {
        // GetFloat returns 0 for a missing key, so a first launch starts at zero; the key matches
        // the one written on quit.
        mGameData.TotalScore = UnityEngine.PlayerPrefs.GetFloat("TotalScore ");
    }



    private void OnApplicationQuit()
    {
        UnityEngine.PlayerPrefs.SetFloat("TotalScore ",mGameData.TotalScore);
        DBManager.SaveDBData();
    }


    public void OpenBook()
    {

        var book = pm.OpenPanel<UIBookShop>("UIBookShop", "Prefab/UI/UIBookShop");
        book.init();
    }

    public void CloseBook()
    {
        _instance.pm.CloseCurrentPanel();
        _instance.mapRoot.HideMask();
        // Assumes the current view is the start screen; any other view makes this cast null.
        UIStartGame uiStatr = (currentView as UIStartGame);
        uiStatr.CloseBookShop();
    }


    public void OpenStoryShow()
    {
        var story = pm.OpenPanel<UIStoryShow>("UIStoryShow", "Prefab/UI/UIStoryShow");
        story.Showing(mGameData.CurrentStoryIndex);
    }

    public void CloseStoryShow()
    {
        pm.CloseCurrentPanel();
    }
}
