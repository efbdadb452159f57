/*
 * Bridges the game to the Android host activity through UnityPlayer.currentActivity. Awake stores
 * the instance in _ins and asks the activity to run InitGamekeyValue, and Start requests an ad of
 * type 0. InitGamekeyValue parses a JSON string into the static ad ID fields and starts analytics.
 * AdReward resumes play when it receives "1". Shared enums and a spawn struct follow.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJson;


public class UnityAdsAndAdmob : MonoBehaviour
{
    private static string AdmobGameID;          // AdmobGameID
    private static string AdmobBannerID;        // AdmobBannerID
    private static string SingleVideo;          //Admob插屏id(暂时无用)
    private static string RewardedVideo;        //Admob激励视频id
    private static string gameId;               // UnityAD ID 


    private static bool enableTestMode = false; // TestMode

    private static Action _handleFinished;
    private static Action _handleSkipped;
    private static Action _handleFailed;
    // 继续游戏
    private static Action _onContinue;
    public static UnityAdsAndAdmob _ins = null;

    void Awake()
    {
        // Set before the Java call so the static instance already exists when RequFunc runs.
        _ins = this;
        RequFunc("InitGamekeyValue");
    }
    void Start()
    {
        callToShowAd(0);
    }
    //播放广告
    public void callToShowAd(int type)  
    {
        // No ad is requested while mGameData.isFirst is true.
        if (!mGameData.isFirst)
        {
            Debug.LogError("Banner");
            AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
            // The int type is boxed into the object array that AndroidJavaObject.Call passes to
            // the Java method of the same name.
            jo.Call("callToShowAd", new object[] { type });
        }
    }
    public void AdReward(string index)
    {
        // Only the exact string "1" counts as success and calls LifeGame on the UI; any other
        // value, null included, just logs the failure message.
        if (index == "1")
        {
            GameController._instance.ui.LifeGame();
            UnityEngine.Debug.LogError("播放成功");
        }
        else
        {
            UnityEngine.Debug.LogError("播放失败");
        }
    }
    #region android调用U3D

    /// <summary>
    /// Looks up the current activity on each call and invokes the Java method named Funcname with
    /// args.
    /// </summary>
    private static void RequFunc(string Funcname, params object[] args)
    {
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call(Funcname, args);

    }
    private void InitGamekeyValue(string msg)
    {
        JsonObject jsonObject = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(msg);
        Umeng.Analytics.StartWithAppKeyAndChannelId(jsonObject.GetString("UmengID"), jsonObject.GetString("UmengChannel"));
        Umeng.Analytics.SetLogEnabled(false);

        // These static IDs stay null until InitGamekeyValue has parsed a message.
        gameId = jsonObject.GetString("UnityAdID");

        AdmobGameID = jsonObject.GetString("AdmobGameID");
        AdmobBannerID = jsonObject.GetString("AdmobBannerID");
        SingleVideo = jsonObject.GetString("SingleVideo");
        RewardedVideo = jsonObject.GetString("RewardedVideo");

    }



    #endregion


}
public enum ColorStyle
{
    One, Two, Three, Four, Five, Six,
}
public enum BallType
{
    Normal, Moveing
}
public enum ViewItemType
{
    All, ImageAndPic, PicAndnNum
}
public enum OpenPanelType
{
    Open_Mul, Open_Single, Open_Single_WithFunction,Open_NotDisable
}
public enum DialogPanelType
{
    Consume, Normal
}
public enum ResolutionType
{
    Screen_Notscale, Screen_Large, Screen_Small, Screen_Large_Ipad, Screen_Small_Ipad
}
public enum mAnimationStatue
{
    PlayForward, PlayBack, Stop
}
public struct SpawnDB
{
    public float Offset_X;
    public int cycleNum;
}
