/*
 * Runs the start screen, game-over panel, settings and language panels. Awake finds child objects
 * by path. Start reads the PlayerPrefs keys "isFirst" and "language" to choose between the
 * first-run language picker and the start scene, then applies that language's sprites, text table
 * and proverbs to mGameData. Panels appear and disappear by playing DoTweener groups forward or in
 * reverse through SetPlay, and the logic scheduler deactivates their GameObjects after a fixed
 * delay. A game over enters through showNormalRecord or showNewRecord, and Update then counts the
 * relive button down from ten seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

/// <summary>
/// Through "isFirst", the class tracks three launch states. 0 means no language has been chosen
/// yet. 1 is set by either language button. 2 is set by Start on a later launch, or by the first
/// ShowGameOver.
/// </summary>
public class UIStartGame : BaseView {

    private Image PushADSImage;
    private GameObject FirstLanguage;
    private Button ReliveBtn;
    private Button FirstReliveBtn;
    private Text Relivetext;
    private Text FirstRelivetext;
    private Image ReliveImage;
    public Button StartBtn;
    public Button[] Btns;
    public Text[] proverbstext;
    public Sprite[] En_Imgae;
    public Sprite[] Cn_Imgae;
    public Image Title;
    public Toggle[] toggles;
    public Text[] langChangeText;
    private Text CurrentScore;
    private Text TotalScore;
    private Image musicOn;
    private Image musicOff;
    private GameObject StartTips;
    private GameObject FailTips;
    private GameObject newRecord;
    private GameObject NromalRecord;
    private GameObject StartScene;
    private GameObject StartSceneMask;
    private GameObject SettingPlane;
    private GameObject languagePlane;
    private Text CenterTitle0;
    private Text CenterTitle1;
    private Text NormalText;
    /// <summary>
    /// The Image and Text fields below are resolved in Awake from fixed child paths. If any path is
    /// missing, Find returns null and the following GetComponent call throws.
    /// </summary>
    public HCTweenAlpha[] tweenAlphas;
    public bool maskShowing;
    public bool uiClick2Start;
    public DoTweener[] ProverbstweenAlphas;
    public DoTweener[] StartGametweenAlphas;
    public DoTweener[] FailtipsNormaltweenAlphas;
    public DoTweener[] FailtipsNewreCordtweenAlphas;
    public DoTweener[] SettingtweenAlphas;
    public DoTweener[] LanguagetweenAlphas;
    /// <summary>
    /// True when the last game over showed the normal-record panel and false when it showed the
    /// new-record panel. Restart and reset use it to fade out the matching panel.
    /// </summary>
    private bool isNormal;
    /// <summary>
    /// While true, OnReStartGame and OnReSetting do nothing.
    /// </summary>
    public bool isshowScore;
    private Text StoryNum;
    private Text StoryNum_1;
    private GameObject EffectsStory;
    private GameObject EffectsStory_1;
    [SerializeField]
    private bool HasNews;
    private int ResTimes;
    private bool CallTime;
    /// <summary>
    /// Seconds elapsed on the relive countdown. Update advances it only while ShowFailredTip is
    /// true.
    /// </summary>
    private float countTime;
    private bool ShowFailredTip;
    public string currentKey = "StartGame";
    /// <summary>
    /// Score thresholds in ascending order. SendEvent2Umeng scans them from the top down and
    /// depends on this order.
    /// </summary>
    int[] scoreEvent = new int[] { 50, 100, 150, 200, 250, 300, 350, 400, 450, 500, 600, 700, 800, 900, 1000, 1200, 1400, 1600, 1800, 2000, 2500, 3000, 3500, 4000, 4500 };
    void Awake()
    {
        PushADSImage = transform.Find("PushADSImage").GetComponent<Image>();
        StartScene = transform.Find("StartScene").gameObject;
        SettingPlane = transform.Find("SettingPlane/NormalPlane").gameObject;
        languagePlane = transform.Find("SettingPlane/languagePlane").gameObject;
        musicOn = SettingPlane.transform.Find("Music/Image (2)").GetComponent<Image>();
        musicOff = SettingPlane.transform.Find("Music/Image (1)").GetComponent<Image>();
        CurrentScore = transform.Find("CurrentScore").GetComponent<Text>();
        TotalScore = transform.Find("StartScene/TotalScore").GetComponent<Text>();
        FailTips = transform.Find("FailTips").gameObject;
        ReliveBtn = FailTips.transform.Find("ButtonReLive").GetComponent<Button>();
        ReliveBtn.onClick.AddListener(ReLiveGame);
        Relivetext = ReliveBtn.transform.Find("Text").GetComponent<Text>();
        FirstReliveBtn = FailTips.transform.Find("ButtonReLive (1)").GetComponent<Button>();
        FirstReliveBtn.onClick.AddListener(ReliveOnAds);
        FirstRelivetext = FirstReliveBtn.transform.Find("Text").GetComponent<Text>();
        ReliveImage = ReliveBtn.transform.Find("Image (1)").GetComponent<Image>();
        NromalRecord = FailTips.transform.Find("NormalRecord").gameObject;
        newRecord = FailTips.transform.Find("NewReCord").gameObject;
        CenterTitle0 = newRecord.transform.Find("CenterTitle").GetComponent<Text>();
        CenterTitle1 = NromalRecord.transform.Find("CenterTitle").GetComponent<Text>();
        NormalText = NromalRecord.transform.Find("Text").GetComponent<Text>();
        StoryNum = StartScene.transform.Find("BtnGroup/Button (2)/Text").GetComponent<Text>();
        StoryNum_1 = FailTips.transform.Find("BtnGroup/Button (2)/Text").GetComponent<Text>();
        EffectsStory = StartScene.transform.Find("BtnGroup/Button (2)/ui01_effects_glow").gameObject;
        EffectsStory_1 = FailTips.transform.Find("BtnGroup/Button (2)/ui01_effects_glow").gameObject;
        // Both story-button glow effects start hidden until ShowStoryNumEffect turns them on.
        EffectsStory.SetActive(false);
        EffectsStory_1.SetActive(false);
        FirstLanguage = transform.Find("FirstLanguage").gameObject;
    }
    /// <summary>
    /// 刷新谚语
    /// </summary>
    public void RandProverbs()
    {
        // The integer form of Random.Range excludes its upper bound, so the index lies in [0,
        // Count). An empty proverb list still yields 0 and the indexing throws.
        int randnum = UnityEngine.Random.Range(0, mGameData.CurrentProverbs.Count);
        // Each proverb entry must hold at least two '|'-separated parts, which fill the two
        // proverb labels.
        string[] randstr = mGameData.CurrentProverbs[randnum].Split('|');
        proverbstext[0].text = randstr[0];
        proverbstext[1].text = randstr[1];
    }
    /// <summary>
    /// Bound to FirstReliveBtn, which only the first game over shows. It inserts a random ball,
    /// resets the countdown, hides the fail panel, and lets mapRoot.ReLiveGame run 0.8 s later.
    /// </summary>
    private void ReliveOnAds() {
        GameController._instance.mapRoot.InsertRandomBall();
        ReliveBtn.gameObject.SetActive(false);
        ShowFailredTip = false;
        countTime = 0;
        Time.timeScale = 1;
        HideOnRelive();
        CurrentScore.GetComponent<HCTweenTextAlpha>().PlayForward();
        GameController._instance.mLogicScheduler.Schedule(delegate
        {
            GameController._instance.mapRoot.ReLiveGame();
        }, .8f);
    }
    /// <summary>
    /// Bound to the timed ReliveBtn. It only requests ad type 2 and does not resume play itself.
    /// </summary>
    private void ReLiveGame() {
        UnityAdsAndAdmob._ins.callToShowAd(2); 
    }
    /// <summary>
    /// Performs the same resume as ReliveOnAds, but inserts no ball and calls mapRoot.ReLiveGame
    /// immediately instead of after a delay.
    /// </summary>
    public void LifeGame()
    {
        Time.timeScale = 1;
        ReliveBtn.gameObject.SetActive(false);
        ShowFailredTip = false;
        countTime = 0;
        HideOnRelive();
        CurrentScore.GetComponent<HCTweenTextAlpha>().PlayForward();
        GameController._instance.mapRoot.ReLiveGame();
    }
    void Start()
    {
        if (PlayerPrefs.GetInt("isFirst").Equals(0) || PlayerPrefs.GetInt("isFirst") == 0)
        {
            // On first launch the start scene stays hidden behind the mask until ChangeLanguageEN
            // or ChangeLanguageCN is pressed.
            GameController._instance.mapRoot.ShowMask();
            FirstLanguage.SetActive(true);
            StartScene.SetActive(false);
        }
        else
        {
            // Reaching this branch means a language was already chosen, so the state moves to 2.
            // From then on, game overs show the timed relive button.
            PlayerPrefs.SetInt("isFirst", 2);
            FirstLanguage.SetActive(false);
            StartScene.SetActive(true);
            // 语言判断
            if (PlayerPrefs.GetString("language") != null && !PlayerPrefs.GetString("language").Equals(String.Empty))
            {
                mGameData.language = PlayerPrefs.GetString("language");
                if (mGameData.language.Equals("EN"))
                {
                    Title.sprite = En_Imgae[2];
                    Title.SetNativeSize();
                    toggles[0].isOn = false;
                    toggles[1].isOn = true;
                    // Replace[0] takes the language's sprite 1 and Replace[1] takes sprite 0,
                    // while Title takes sprite 2. The CN branch and the language methods use the
                    // same mapping.
                    GameController._instance.mapRoot.Replace[0].sprite = En_Imgae[1];
                    GameController._instance.mapRoot.Replace[1].sprite = En_Imgae[0];
                    // Index 0 of lanuagelist and Proverbs holds English and index 1 holds Chinese.
                    mGameData.Currentlanuagelist = mGameData.lanuagelist[0];
                    mGameData.CurrentProverbs = mGameData.Proverbs[0];
                    TextChange();
                }
                else {
                    Title.sprite = Cn_Imgae[2];
                    toggles[0].isOn = true;
                    toggles[1].isOn = false;
                    GameController._instance.mapRoot.Replace[0].sprite = Cn_Imgae[1];
                    GameController._instance.mapRoot.Replace[1].sprite = Cn_Imgae[0];
                    mGameData.Currentlanuagelist = mGameData.lanuagelist[1];
                    mGameData.CurrentProverbs = mGameData.Proverbs[1];
                    TextChange();
                }
            }
            else
            {
                // A missing or empty saved language falls back to EN and stores it.
                PlayerPrefs.SetString("language", "EN");
                Title.sprite = En_Imgae[2];
                Title.SetNativeSize();
                toggles[0].isOn = false;
                toggles[1].isOn = true;
                GameController._instance.mapRoot.Replace[0].sprite = En_Imgae[1];
                GameController._instance.mapRoot.Replace[1].sprite = En_Imgae[0];
                mGameData.Currentlanuagelist = mGameData.lanuagelist[0];
                mGameData.CurrentProverbs = mGameData.Proverbs[0];
            }
            TotalScore.text = mGameData.Currentlanuagelist[0] + ": " + mGameData.TotalScore;
        }
        ShowingStoryNum();
    }
    public void ShowingStoryNum()
    {
        // The story id is split on '_' and its second part is parsed as a number. For example,
        // "s_5" with 20 English stories displays "4/20". The id must contain a '_' followed by an
        // integer, or Parse throws.
        string[] StoryIndex = mGameData.CurrentStoryIndex.Split('_');
        StoryNum.text = (System.Int32.Parse(StoryIndex[1]) - 1) + "/" +  mGameData.StoryListEN.Count;
        StoryNum_1.text = StoryNum.text;
    }
    void TextChange()
    {
        // Slots 1 to 5 of the current language table feed the five labels, slot 0 prefixes the
        // total score, and slot 7 labels both relive buttons. Slot 6 is used by showNewRecord, so
        // the table needs at least eight entries.
        langChangeText[0].text = mGameData.Currentlanuagelist[1];
        langChangeText[1].text = mGameData.Currentlanuagelist[2];
        langChangeText[2].text = mGameData.Currentlanuagelist[3];
        langChangeText[3].text = mGameData.Currentlanuagelist[4];
        langChangeText[4].text = mGameData.Currentlanuagelist[5];
        TotalScore.text = mGameData.Currentlanuagelist[0] + ": " + mGameData.TotalScore;
        Relivetext.text = mGameData.Currentlanuagelist[7];
        FirstRelivetext.text = mGameData.Currentlanuagelist[7];
    }
    public void ShowStoryNumEffect() {
        EffectsStory.SetActive(true);
        EffectsStory_1.SetActive(true);
        // The flag keeps the glow so CloseSetting can restore it after the settings panel hides
        // it.
        HasNews = true;
    }
    public void ChangeLanguageEN() {
        mGameData.language = "EN";
        PlayerPrefs.SetString("language", mGameData.language);
        Title.sprite = En_Imgae[2];
        Title.SetNativeSize();
        GameController._instance.mapRoot.Replace[0].sprite = En_Imgae[1];
        GameController._instance.mapRoot.Replace[1].sprite = En_Imgae[0];
        mGameData.Currentlanuagelist = mGameData.lanuagelist[0];
        mGameData.CurrentProverbs = mGameData.Proverbs[0];
        TextChange();
        FirstLanguage.SetActive(false);
        StartScene.SetActive(true);
        GameController._instance.mapRoot.HideMask();
        // Records that a language has been chosen. The next Start then moves the state to 2.
        PlayerPrefs.SetInt("isFirst",1);
    }
    public void ChangeLanguageCN()
    {
        mGameData.language = "CN";
        PlayerPrefs.SetString("language", mGameData.language);
        Title.sprite = Cn_Imgae[2];
        Title.SetNativeSize();
        GameController._instance.mapRoot.Replace[0].sprite = Cn_Imgae[1];
        GameController._instance.mapRoot.Replace[1].sprite = Cn_Imgae[0];
        mGameData.Currentlanuagelist = mGameData.lanuagelist[1];
        mGameData.CurrentProverbs = mGameData.Proverbs[1];
        TextChange();
        FirstLanguage.SetActive(false);
        StartScene.SetActive(true);
        GameController._instance.mapRoot.HideMask();
        PlayerPrefs.SetInt("isFirst", 1);
    }
    /// <summary>
    /// 改变语言
    /// </summary>
    public void ChangeLanguage1()
    {
        // The first toggle is treated as Chinese and any other state as English. This matches how
        // Start sets the toggles.
        if (toggles[0].isOn)
        {
            mGameData.language = "CN";
            PlayerPrefs.SetString("language", mGameData.language);
            Title.sprite = Cn_Imgae[2];
            Title.SetNativeSize();
            GameController._instance.mapRoot.Replace[0].sprite = Cn_Imgae[1];
            GameController._instance.mapRoot.Replace[1].sprite = Cn_Imgae[0];
            mGameData.Currentlanuagelist = mGameData.lanuagelist[1];
            mGameData.CurrentProverbs = mGameData.Proverbs[1];
            TextChange();
        }
        else {
            mGameData.language = "EN";
            PlayerPrefs.SetString("language", mGameData.language);
            Title.sprite = En_Imgae[2];
            Title.SetNativeSize();
            GameController._instance.mapRoot.Replace[0].sprite = En_Imgae[1];
            GameController._instance.mapRoot.Replace[1].sprite = En_Imgae[0];
            mGameData.Currentlanuagelist = mGameData.lanuagelist[0];
            mGameData.CurrentProverbs = mGameData.Proverbs[0];
            TextChange();
        }
        // Fades the language panel out and the settings panel in, then CloseSetting fades settings
        // out and returns to the start scene.
        Closelanguage();
        CloseSetting();
    }
    public void InitUIInGame()
    {
        FailTips.SetActive(false);
        musicOn.enabled = true;
        musicOff.enabled = false;
        StartListener();
    }
    public void StartListener()
    {
        // All listeners are cleared first, so repeated calls never bind a handler twice. Btns must
        // hold at least seven buttons.
        StartBtn.onClick.RemoveAllListeners();
        for (int i = 0; i < Btns.Length; i++)
        {
            Btns[i].onClick.RemoveAllListeners();
        }
        StartBtn.onClick.AddListener(StartGame);
        Btns[0].onClick.AddListener(OnReStartGame);
        Btns[1].onClick.AddListener(CloseSetting);
        Btns[2].onClick.AddListener(Closelanguage);
        Btns[3].onClick.AddListener(OnSetting);
        Btns[4].onClick.AddListener(OnReSetting);
        Btns[5].onClick.AddListener(OnBooskStore);
        Btns[6].onClick.AddListener(OnBooskStore);

    }
    public void removeAllLister()
    {
        // Only StartGame is removed from StartBtn, but every handler is stripped from Btns. They
        // stay inert until StartListener runs again.
        StartBtn.onClick.RemoveListener(StartGame);
        for (int i = 0; i < Btns.Length; i++)
        {
            Btns[i].onClick.RemoveAllListeners();
        }
    }
    /// <summary>
    /// 打开图鉴
    /// </summary>
    private void OnBooskStore()
    {
        ReliveBtn.gameObject.SetActive(false);
        ShowFailredTip = false;
        countTime = 0;
        // Clears the relive state before the book opens, so the countdown cannot run behind it.
        GameController._instance.mapRoot.ResetInCtrl();
        GameController._instance.mapRoot.ShowMask();
        SetPlay(StartGametweenAlphas, false);
        GameController._instance.OpenBook();
        EffectsStory.SetActive(false);
        EffectsStory_1.SetActive(false);
        HasNews = false;
    }
    /// <summary>
    ///  关闭图鉴打开开始UI
    /// </summary>
    public void CloseBookShop()
    {
        SetPlay(StartGametweenAlphas, true);
    }
    /// <summary>
    /// 开始游戏
    /// </summary>
    public void StartGame()
    {
        // Guarded by HasStartGame, so a second press during play does nothing.
        if (!mGameData.HasStartGame)
        {
            CurrentScore.GetComponent<HCTweenTextAlpha>().PlayForward();
            EffectsStory.SetActive(false);
            EffectsStory_1.SetActive(false);
            SetPlay(this.StartGametweenAlphas, false);
            uiClick2Start = true;
            GameController._instance.mapRoot.StartGame();
            // Unbinds the start and menu buttons during play, so stray taps cannot restart or open
            // panels.
            removeAllLister();
            GameController._instance.mLogicScheduler.Schedule(delegate
            {
                // The start scene is deactivated 0.6 s later, after its fade-out has started.
                StartScene.SetActive(false);
            }, .6f);
        }
    }
    public void HideOnRelive() {
        GameController._instance.mapRoot.HideMask();
        FailTips.SetActive(false);
    }
    /// <summary>
    /// 重新开始游戏
    /// </summary>
    public void OnReStartGame()
    {
        if(!isshowScore){
            // Range(0, 2) returns 0 or 1, so every restart requests an ad, picking type 1 or type
            // 2 with equal chance.
            int adChoice = UnityEngine.Random.Range(0, 2);
            if (adChoice==0) {
                UnityAdsAndAdmob._ins.callToShowAd(1);
            } else if(adChoice == 1) {
                UnityAdsAndAdmob._ins.callToShowAd(2);
            }
            ReliveBtn.gameObject.SetActive(false);
            ShowFailredTip = false;
            countTime = 0;
            GameController._instance.mapRoot.ResetInCtrl();
            if (!CallTime) {
                CallTime = true;
            }
            // After the first game over, ResTimes alternates 0, 1, 0 on each restart.
            if (PlayerPrefs.GetInt("isFirst") == 2)
            {
                if (ResTimes < 1)
                {
                    ResTimes++;
                }
                else {
                    ResTimes = 0;
                }
            }
            StartScene.SetActive(true);
            GameController._instance.mapRoot.HideMask();
            // Only the record panel that ShowGameOver opened is faded out, and FailTips is
            // deactivated 1 s later.
            if (isNormal)
            {
                SetPlay(FailtipsNormaltweenAlphas, false);
            }
            else
            {
                SetPlay(FailtipsNewreCordtweenAlphas, false);
            }
            SetPlay(ProverbstweenAlphas, false);
            SetPlay(StartGametweenAlphas, true);
            GameController._instance.mLogicScheduler.Schedule(delegate
            {
                FailTips.SetActive(false);
            }, 1.0f);
        }
    }
    /// <summary>
    /// 重新开始游戏设置界面
    /// </summary>
    public void OnReSetting()
    {
        if (!isshowScore)
        {
            ReliveBtn.gameObject.SetActive(false);
            ShowFailredTip = false;
            countTime = 0;
            GameController._instance.mapRoot.ResetInCtrl();
            EffectsStory.SetActive(false);
            EffectsStory_1.SetActive(false);
            // Goes from the game-over panel straight to settings without showing the start scene
            // first.
            SettingPlane.SetActive(true);
            if (isNormal)
            {
                SetPlay(FailtipsNormaltweenAlphas, false);
            }
            else
            {
                SetPlay(FailtipsNewreCordtweenAlphas, false);
            }
            SetPlay(ProverbstweenAlphas, false);
            SetPlay(SettingtweenAlphas, true);
        }
    }
    /// <summary>
    /// 打开设置界面
    /// </summary>
    public void OnSetting()
    {
        // Opening settings from the start scene always requests ad type 1 first.
        UnityAdsAndAdmob._ins.callToShowAd(1);
        EffectsStory.SetActive(false);
        EffectsStory_1.SetActive(false);
        // Paired with the RemoveListener in CloseSetting.
        Btns[1].onClick.AddListener(CloseSetting);
        GameController._instance.mapRoot.ShowMask();
        SettingPlane.SetActive(true);
        SetPlay(StartGametweenAlphas, false);
        SetPlay(SettingtweenAlphas, true);
    }
    /// <summary>
    /// 关闭设置界面
    /// </summary>
    public void CloseSetting()
    {
        // The glow comes back only if new story content is still pending.
        if (HasNews)
        {
            EffectsStory.SetActive(true);
            EffectsStory_1.SetActive(true);
        }
        Btns[1].onClick.RemoveListener(CloseSetting);
        StartScene.SetActive(true);
        GameController._instance.mapRoot.HideMask();
        SetPlay(StartGametweenAlphas, true);
        SetPlay(SettingtweenAlphas, false);
        GameController._instance.mLogicScheduler.Schedule(delegate{
            SettingPlane.SetActive(false);
        }, 0.4f);
    }
    public void OnLanguage()
    {
        languagePlane.SetActive(true);
        SetPlay(SettingtweenAlphas, false);
        SetPlay(LanguagetweenAlphas, true);
    }
    public void Closelanguage()
    {
        SetPlay(SettingtweenAlphas, true);
        SetPlay(LanguagetweenAlphas, false);
        GameController._instance.mLogicScheduler.Schedule(delegate
        {
            languagePlane.SetActive(false);
        }, 0.4f);
    }
    /// <summary>
    /// 音乐开关
    /// </summary>
    public void ChangeMusic()
    {
        // Only exactly 0 counts as muted. Any other volume is treated as on and muted, and
        // unmuting always sets the volume to 1.
        if (GameController._instance.audioCtrl.volume == 0)
        {
            musicOn.enabled = true;
            musicOff.enabled = false;
            GameController._instance.audioCtrl.volume = 1;
        }
        else
        {
            musicOn.enabled = false;
            musicOff.enabled = true;
            GameController._instance.audioCtrl.volume = 0;
        }
    }
    /// <summary>
    /// 设置play
    /// </summary>
    /// <param name="tweener"></param>
    /// <param name="isForward"></param>
    private void SetPlay(DoTweener[] tweener, bool isForward)
    {
        for (int i = 0; i < tweener.Length; i++)
        {
            if (isForward)
            {
                tweener[i].PlayForward();
            }
            else
            {
                tweener[i].PlayReverse();
            }
        }
        // Arrays compare by reference here, so only the StartGametweenAlphas array itself makes
        // the ad image follow the direction. It shows on forward and hides on reverse.
        if (tweener.Equals(this.StartGametweenAlphas))
        {
            PushADSImage.gameObject.SetActive(isForward);
        }
    }
    /// <summary>
    /// 展示普通记录
    /// </summary>
    public void showNormalRecord()
    {
        isNormal = true;
        ShowGameOver();
        // The normal panel shows the current score alone and repeats "label: total" in its title
        // from table slot 0.
        TotalScore.text = mGameData.Currentlanuagelist[0] + ": " + mGameData.TotalScore + "";
        NromalRecord.SetActive(true);
        newRecord.SetActive(false);
        NormalText.text = "" + mGameData.CurrentScore + "";
        CenterTitle1.text = mGameData.Currentlanuagelist[0] + ": " + mGameData.TotalScore + "";
        SetPlay(FailtipsNormaltweenAlphas, true);
        GameController._instance.mLogicScheduler.Schedule(delegate
        {
            // The proverbs fade in 1 s after the record panel starts its fade.
            SetPlay(ProverbstweenAlphas, true);
        }, 1.0f);
    }
    /// <summary>
    /// 展示新纪录
    /// </summary>
    public void showNewRecord()
    {
        isNormal = false;
        ShowGameOver();
        TotalScore.text = mGameData.Currentlanuagelist[0] + ": " + mGameData.TotalScore + "";
        NromalRecord.SetActive(false);
        newRecord.SetActive(true);
        // The new-record title joins table slot 6 and the total score on two lines.
        CenterTitle0.text = mGameData.Currentlanuagelist[6] + "\n" + mGameData.TotalScore + "";
        SetPlay(FailtipsNewreCordtweenAlphas, true);
        GameController._instance.mLogicScheduler.Schedule(delegate
        {
            SetPlay(ProverbstweenAlphas, true);
        }, 1.0f);
    }
    public void HideTotalScore()
    {
    }
    public void ShowGameOver()
    {
        GameController._instance.mapRoot.ShowMask();
        CurrentScore.GetComponent<HCTweenTextAlpha>().PlayReverse();
        FailTips.SetActive(true);
        // In state 2 the restart, reset and book buttons appear along with the timed ReliveBtn. On
        // the very first game over these are hidden and only the untimed FirstReliveBtn is
        // offered, after which the state becomes 2.
        if (PlayerPrefs.GetInt("isFirst") == 2)
        {
            ShowFailredTip = true;
            Btns[0].gameObject.SetActive(true);
            Btns[4].gameObject.SetActive(true);
            Btns[6].gameObject.SetActive(true);
            FirstReliveBtn.gameObject.SetActive(false);
            ReliveBtn.gameObject.SetActive(true);
        }
        else
        {
            PlayerPrefs.SetInt("isFirst", 2);
            ShowFailredTip = false;
            Btns[0].gameObject.SetActive(false);
            Btns[4].gameObject.SetActive(false);
            Btns[6].gameObject.SetActive(false);
            FirstReliveBtn.gameObject.SetActive(true);
            ReliveBtn.gameObject.SetActive(false);
        }
        countTime = 0;
    }
    void Update()
    {
        if (mGameData.HasStartGame)
        {
            // The in-game score label is refreshed every frame, but only while a game is running.
            CurrentScore.text = "" + mGameData.CurrentScore + "";
        }
        if (ShowFailredTip)
        {
            // The relive button expires after 10 s of deltaTime. The fill shrinks linearly; for
            // example, at 2.5 s the fill is 1 - 0.25 = 0.75.
            if (countTime >= 10)
            {
                countTime = 0;
                ReliveBtn.gameObject.SetActive(false);
                ShowFailredTip = false;
            }
            else
            {
                countTime += Time.deltaTime;
            }
            ReliveImage.fillAmount = 1 - countTime / 10;
        }
    }
    public void SendEvent2Umeng(float value) {
        // Scores of 5000 and above report "Score_5000", and anything below 100 (scoreEvent[1])
        // reports "Score_50", including scores under 50.
        if (value >= 5000)
        {
            Umeng.Analytics.Event("Score_5000");
            return;
        }
        if (value < scoreEvent[1])
        {
            Umeng.Analytics.Event("Score_50");
            return;
        }
        else {
            // Scanning down from the top finds the highest threshold not above the value. For
            // example, 730 passes 4500 down to 800 and stops at 700, sending "Score_700". Because
            // value is at least 100 here, index 1 always matches before the loop ends.
            for (int i = scoreEvent.Length - 1; i > 0; i--)
            {
                if (value >= scoreEvent[i])
                {
                    Umeng.Analytics.Event("Score_" + scoreEvent[i]);
                    return;
                } 
            }
        }
    }
    public void StopGame()
    {
        // Each call flips HasStartGame, so one call pauses the per-frame score updates and the
        // next resumes them.
        if (mGameData.HasStartGame)
        {
            mGameData.HasStartGame = false;
        }
        else
        {
            mGameData.HasStartGame = true;
        }
    }
    void OnApplicationPause(bool pauseStatus)
    {
        // Runs on both pause and resume and clears mGameData.isFirst each time.
        mGameData.isFirst = false;
    }
}
