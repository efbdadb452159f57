/*
 * Loads the game's bundled JSON tables from Resources/config into the shared mGameData store when
 * this object wakes, then restores the saved story position from PlayerPrefs. InitDB first
 * replaces every mGameData collection with an empty one, then runs one loader per table. Each
 * loader reads a TextAsset, walks the parsed array or object, builds the game's record types and
 * appends them to those collections or stores them under a key. Difficulty weights, round layouts
 * and four cycle tables make up the gameplay data; languages, proverbs, stories and story weights
 * make up the text data. SaveDBData is the only path that writes progress back to PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJson;
public class DBManager : MonoBehaviour
{
    //配置数据表
    //RoundWeight轮权重索引表
    //RoundIndex轮索引表
    //cycleIndex周期索引表 1，2,3,4 CycleVariety 周期种类1-5
    // Use this for initialization
    void Awake()
    {
        // Running this in Awake fills mGameData before any Start method of objects loaded with the
        // scene runs, so other scripts can read it from Start.
        InitDB();
    }

    /// <summary>
    /// Every collection is recreated here, so a second DBManager waking would throw away everything
    /// loaded before. The loaders only append, so these fresh collections must exist before any of
    /// them runs.
    /// </summary>
    private void InitDB()
    {
        mGameData.AutoRandGroup = new List<InRound>();
        mGameData.AllCycleGroup = new List<InCycle>();
        mGameData.lanuagelist = new List<List<string>>();
        mGameData.Proverbs = new List<List<string>>();
        mGameData.StoryList = new List<string>();
        mGameData.StoryListEN = new List<string>();
        mGameData.allStoryWeight = new Dictionary<string, List<StoryRound>>();
        mGameData.RandCycleGroup = new Dictionary<string, List<InCycle>>();
        mGameData.AllWeightList = new List<RoundWeightList>();

        InitWeight();    //初始化难度等级权重
        InitInRound();
        // The four cycle tables come from config/cycleIndex1 to cycleIndex4 and are keyed by the
        // text plus the index, giving 难度0, 难度1, 难度2 and 休息区3 in RandCycleGroup.
        InitCycleIndex(0, "难度");
        InitCycleIndex(1, "难度");
        InitCycleIndex(2, "难度");
        InitCycleIndex(3, "休息区");
        initlanguage();
        initProverbs();
        initStory();
        initStoryWeight();
        LoadPlayerPrefs();

    }
    /// <summary>
    /// A non-empty saved PlayerStoryIndex means the game has run before, so isFirst is cleared and
    /// the saved id becomes CurrentStoryIndex. With no saved value the player starts at StoryID_1,
    /// and that id is written at once so the next launch takes the first branch.
    /// </summary>
    void LoadPlayerPrefs()
    {
        if(PlayerPrefs.GetString("PlayerStoryIndex") != null && PlayerPrefs.GetString("PlayerStoryIndex") != string.Empty)
        {
            mGameData.isFirst = false;
            PlayerPrefs.GetString("PlayerStoryIndex", mGameData.CurrentStoryIndex);
            mGameData.CurrentStoryIndex = PlayerPrefs.GetString("PlayerStoryIndex");
        }
        else
        {
            mGameData.isFirst = true;
            mGameData.CurrentStoryIndex = "StoryID_1";
            PlayerPrefs.SetString("PlayerStoryIndex", mGameData.CurrentStoryIndex);
        }
    }
    /// <summary>
    /// 初始化故事权重
    /// </summary>
    void initStoryWeight(){
        // Each story entry becomes a list of RoundID and Weight pairs, keyed as StoryID_ plus its
        // StoryID, so StoryID 1 gives StoryID_1, the same form LoadPlayerPrefs stores. If
        // Resources.Load finds no such TextAsset, ta1 is null and reading its text throws.
        TextAsset ta1 = Resources.Load("config/StoryRound") as TextAsset;
        JsonArray storyobjects = SimpleJson.SimpleJson.DeserializeObject<JsonArray>(ta1.text);
        

        for (int i = 0; i < storyobjects.Count; i++)
        {
            JsonObject storyobject = storyobjects[i] as JsonObject;
            List<StoryRound> temp = new List<StoryRound>();

            for (int j = 0; j < storyobject.GetJsonArray("StoryList").Count; j++)
            {
                JsonObject storyroundobject = storyobject.GetJsonArray("StoryList")[j] as JsonObject;
                StoryRound round = new StoryRound();
                round.RoundID = storyroundobject.GetString("RoundID");
                round.Weight = storyroundobject.GetInt("Weight");
                temp.Add(round);
            }
            // Dictionary.Add throws ArgumentException if two entries share a StoryID.
            mGameData.allStoryWeight.Add("StoryID_" + storyobject.GetString("StoryID"), temp);
        }
    }
    /// <summary>
    /// 初始化谚语
    /// </summary>
    void initProverbs()
    {
        // English and Chinese proverbs are collected in two separate lists, which are added to
        // Proverbs as index 0 and index 1.
        TextAsset ta1 = Resources.Load("config/Proverbs") as TextAsset;
        JsonArray proverbsobjects = SimpleJson.SimpleJson.DeserializeObject<JsonArray>(ta1.text);

        List<string> proverbsEn = new List<string>();
        List<string> proverbsZh = new List<string>();

        for (int i = 0; i < proverbsobjects.Count; i++)
        {

            JsonObject proverbsobject = proverbsobjects[i] as JsonObject;
            // An entry that lacks one language is skipped only in that language's list, so the two
            // lists can differ in length and the same position need not hold a matching pair.
            if (proverbsobject.ContainsKey("English"))
            {
                proverbsEn.Add(proverbsobject.GetString("English"));
            }
            if (proverbsobject.ContainsKey("Chinese"))
            {
                proverbsZh.Add(proverbsobject.GetString("Chinese"));
            }

        }

        mGameData.Proverbs.Add(proverbsEn);
        mGameData.Proverbs.Add(proverbsZh);
    }
    /// <summary>
    /// 初始化文章
    /// </summary>
    void initStory()
    {
        // Each story is stored as its title and paragraph joined by |, Chinese in StoryList and
        // English in StoryListEN, so the same index in both lists refers to the same entry.
        TextAsset ta1 = Resources.Load("config/Story") as TextAsset;
        JsonArray storyobjects = SimpleJson.SimpleJson.DeserializeObject<JsonArray>(ta1.text);
        for (int i = 0; i < storyobjects.Count; i++)
        {

            JsonObject storyobject = storyobjects[i] as JsonObject;
            mGameData.StoryList.Add(storyobject.GetString("Title_CN")+"|"+storyobject.GetString("Paragraph_CN"));

            mGameData.StoryListEN.Add(storyobject.GetString("Title_EN")+"|"+storyobject.GetString("Paragraph_EN"));
        }
    }

    void initlanguage()
    {
        // Languages is one object with EN and CN sub-objects. Each sub-object yields a list of
        // interface strings read in a fixed key order, and lanuagelist gets English at index 0 and
        // Chinese at index 1.
        TextAsset ta1 = Resources.Load("config/Languages") as TextAsset;
        JsonObject JsonLanguagesObject = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(ta1.text);

        JsonObject EN_Object = JsonLanguagesObject.GetJsonObject("EN");
        List<string> tempEN_list = new List<string>();

        JsonObject CN_Object = JsonLanguagesObject.GetJsonObject("CN");
        List<string> tempCN_list = new List<string>();
        // Positions in the list follow the order of these appends: besides the ones noted below, 5
        // is WELLDone, 6 is NewRecord and 7 is Continue.
        for (int i = 0; i < EN_Object.Count; i++)
        {
            tempEN_list.Add(EN_Object.GetString("TotalScore"));
            tempEN_list.Add(EN_Object.GetString("Music"));
            tempEN_list.Add(EN_Object.GetString("Language"));
            tempEN_list.Add(EN_Object.GetString("Chinese"));
            tempEN_list.Add(EN_Object.GetString("English"));
            tempEN_list.Add(EN_Object.GetString("WELLDone"));
            tempEN_list.Add(EN_Object.GetString("NewRecord"));
            tempEN_list.Add(EN_Object.GetString("Continue"));
        }
        for (int i = 0; i < CN_Object.Count; i++)
        {
            tempCN_list.Add(CN_Object.GetString("TotalScore"));
            tempCN_list.Add(CN_Object.GetString("Music"));
            tempCN_list.Add(CN_Object.GetString("Language"));
            tempCN_list.Add(CN_Object.GetString("Chinese"));
            tempCN_list.Add(CN_Object.GetString("English"));
            tempCN_list.Add(CN_Object.GetString("WELLDone"));
            tempCN_list.Add(CN_Object.GetString("NewRecord"));
            tempCN_list.Add(CN_Object.GetString("Continue"));
        }
        // 0 totalscore, 1是music，2是 Language 3是 Chinese 4是 English


        mGameData.lanuagelist.Add(tempEN_list);
        mGameData.lanuagelist.Add(tempCN_list);
    }


    //加载难度等级权重
    void InitWeight()
    {
        // Each RoundWeight entry becomes one RoundWeightList holding its 最大 and 最小 bounds, game
        // speed, trail length and a list of named weights. These are appended to AllWeightList in
        // file order, so a list index matches the entry's position in the file.
        TextAsset ta1 = Resources.Load("config/RoundWeight") as TextAsset;
        JsonArray roundArray = SimpleJson.SimpleJson.DeserializeObject<JsonArray>(ta1.text);
        for (int i = 0; i < roundArray.Count; i++)
        {
            JsonObject roundobject = roundArray[i] as JsonObject;
            RoundWeightList RoundList = new RoundWeightList();
            RoundList.Max = roundobject.GetFloat("最大");
            RoundList.Min = roundobject.GetFloat("最小");
            RoundList.RoundSpeed = roundobject.GetFloat("游戏速度");
            RoundList.lineLong = roundobject.GetFloat("拖尾长度");
            JsonArray weightList = roundobject.GetJsonArray("权重");
            for (int j = 0; j < weightList.Count; j++)
            {
                // Each weight entry pairs a 难度 name, kept as text, with its 权重 value.
                JsonObject Weightobject = weightList[j] as JsonObject;
                roundWeight rw = new roundWeight();
                rw.Name = Weightobject.GetString("难度");
                rw.weight = Weightobject.GetFloat("权重");
                RoundList.allWeight.Add(rw);
            }
            mGameData.AllWeightList.Add(RoundList);
        }

    }
    //加载回合索引表
    void InitInRound()
    {

        // Each RoundIndex entry becomes an InRound with the id 回合 and an ordered list of cycles.
        // Each cycle has start and end points, four anchor points, a spacing length and a ball
        // group giving start, end and radius per ball.
        TextAsset ta1 = Resources.Load("config/RoundIndex") as TextAsset;
        JsonArray roundArray = SimpleJson.SimpleJson.DeserializeObject<JsonArray>(ta1.text);

        for (int i = 0; i < roundArray.Count; i++)
        {
            InRound round = new InRound();
            JsonObject jsonobject = roundArray[i] as JsonObject;
            round.randID = jsonobject.GetString("回合");
            JsonArray cycleArray = jsonobject.GetJsonArray("回合配置");
            for (int j = 0; j < cycleArray.Count; j++)
            {
                JsonObject cycleObject = cycleArray[j] as JsonObject;
                InCycle cycle = new InCycle();
                // Unlike InitCycleIndex, this loader reads no weight, score, width or height for
                // these cycles, so those fields keep whatever value InCycle gives them by default.
                cycle.cycleID = cycleObject.GetString("RoundID");
                cycle.startPos = new Vector2(cycleObject.GetJsonObject("周期开始点").GetFloat("X"), cycleObject.GetJsonObject("周期开始点").GetFloat("Y"));
                cycle.endPos = new Vector2(cycleObject.GetJsonObject("周期结束点").GetFloat("X"), cycleObject.GetJsonObject("周期结束点").GetFloat("Y"));
                cycle.anchorStartPos0 = new Vector2(cycleObject.GetJsonObject("Start锚点0").GetFloat("X"), cycleObject.GetJsonObject("Start锚点0").GetFloat("Y"));
                cycle.anchorStartPos1 = new Vector2(cycleObject.GetJsonObject("Start锚点1").GetFloat("X"), cycleObject.GetJsonObject("Start锚点1").GetFloat("Y"));
                cycle.anchorEndPos0 = new Vector2(cycleObject.GetJsonObject("End锚点0").GetFloat("X"), cycleObject.GetJsonObject("End锚点0").GetFloat("Y"));
                cycle.anchorEndPos1 = new Vector2(cycleObject.GetJsonObject("End锚点1").GetFloat("X"), cycleObject.GetJsonObject("End锚点1").GetFloat("Y"));
                cycle.cycleLength = cycleObject.GetFloat("周期相隔长度");
                JsonArray balls = cycleObject.GetJsonArray("球组");
                // Balls keep their file order in ballGroup.
                for (int k = 0; k < balls.Count; k++)
                {
                    JsonObject ballObject = balls[k] as JsonObject;
                    SpriteBall ball = new SpriteBall();
                    ball.ballStart_X = ballObject.GetFloat("球体开始位置X");
                    ball.ballStart_Y = ballObject.GetFloat("球体开始位置Y");
                    ball.ballEnd_X = ballObject.GetFloat("球体结束位置X");
                    ball.ballEnd_Y = ballObject.GetFloat("球体结束位置Y");
                    ball.Radius = ballObject.GetFloat("球体半径");
                    cycle.ballGroup.Add(ball);
                }
                round.cycles.Add(cycle);
            }
            mGameData.AutoRandGroup.Add(round);
        }
    }

    //载入周期索引配置
    void InitCycleIndex(int index, string keyValue)
    {
        // index is zero-based while the file names start at 1. For example, index 3 with 休息区 reads
        // config/cycleIndex4 and stores its cycles under 休息区3.
        TextAsset ta1 = Resources.Load("config/cycleIndex" + (index + 1)) as TextAsset;
        JsonArray cycleArray = SimpleJson.SimpleJson.DeserializeObject<JsonArray>(ta1.text);
        List<InCycle> temp = new List<InCycle>();
        for (int j = 0; j < cycleArray.Count; j++)
        {
            JsonObject cycleObject = cycleArray[j] as JsonObject;
            InCycle cycle = new InCycle();
            cycle.cycleID = cycleObject.GetString("RoundID");
            cycle.startPos = new Vector2(cycleObject.GetJsonObject("周期开始点").GetFloat("X"), cycleObject.GetJsonObject("周期开始点").GetFloat("Y"));
            cycle.endPos = new Vector2(cycleObject.GetJsonObject("周期结束点").GetFloat("X"), cycleObject.GetJsonObject("周期结束点").GetFloat("Y"));
            cycle.anchorStartPos0 = new Vector2(cycleObject.GetJsonObject("Start锚点0").GetFloat("X"), cycleObject.GetJsonObject("Start锚点0").GetFloat("Y"));
            cycle.anchorStartPos1 = new Vector2(cycleObject.GetJsonObject("Start锚点1").GetFloat("X"), cycleObject.GetJsonObject("Start锚点1").GetFloat("Y"));
            cycle.anchorEndPos0 = new Vector2(cycleObject.GetJsonObject("End锚点0").GetFloat("X"), cycleObject.GetJsonObject("End锚点0").GetFloat("Y"));
            cycle.anchorEndPos1 = new Vector2(cycleObject.GetJsonObject("End锚点1").GetFloat("X"), cycleObject.GetJsonObject("End锚点1").GetFloat("Y"));
            cycle.cycleLength = cycleObject.GetFloat("周期相隔长度");
            cycle.cycleWeight = cycleObject.GetFloat("周期权重");
            cycle.cycleScore = cycleObject.GetFloat("周期分数");
            cycle.cycleWidth = cycleObject.GetFloat("周期宽度");
            cycle.cycleHeight = cycleObject.GetFloat("周期长度");

            JsonArray balls = cycleObject.GetJsonArray("球组");
            for (int k = 0; k < balls.Count; k++)
            {
                JsonObject ballObject = balls[k] as JsonObject;
                SpriteBall ball = new SpriteBall();
                ball.ballStart_X = ballObject.GetFloat("球体开始位置X");
                ball.ballStart_Y = ballObject.GetFloat("球体开始位置Y");
                ball.ballEnd_X = ballObject.GetFloat("球体结束位置X");
                ball.ballEnd_Y = ballObject.GetFloat("球体结束位置Y");
                ball.Radius = ballObject.GetFloat("球体半径");
                cycle.ballGroup.Add(ball);
            }
            temp.Add(cycle);
        }
        // A repeated key would make Dictionary.Add throw, so each pair of index and text can load
        // only once per InitDB.
        mGameData.RandCycleGroup.Add(keyValue + index, temp);
    }
    public static void SaveDBData()
    {
        // Because this is static, any script can save progress without a DBManager instance. It
        // writes only CurrentStoryIndex, the value LoadPlayerPrefs reads back on the next launch.
        PlayerPrefs.SetString("PlayerStoryIndex", mGameData.CurrentStoryIndex);
    }
}
