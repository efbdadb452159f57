/*
 * Fetches a JSON array from an ad server, where each entry gives an image URL under "a" and a
 * store URL under "b", and queues the image URLs. Update takes at most one queued URL per frame
 * and starts a download coroutine for it. Each finished download becomes a sprite that is shown at
 * once and added to SpriteList, its store URL to SpriteStoreUrls. While isLoopShow is set and
 * sprites exist, Update cycles the shown sprite, and a tap opens the shown sprite's store URL. A
 * failed list request is scheduled again with a delay of 3, while a failed image download is only
 * logged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class ImageWWWTest : MonoBehaviour {

    #region ImageADS
    private Button btn;
    Text _text;
    private Image mimage;
    private int ImageCount = 0;
    private int CurrentImageDown = 0;
    UnityWebRequest www;
    List<Sprite> SpriteList = new List<Sprite>();
    List<string> appstreUrls = new List<string>();
    List<string> ImagesUrls = new List<string>();
    List<string> SpriteStoreUrls = new List<string>();
    Queue < string > ImageQueue = new Queue<string>();
    private bool requestSuccess = false;
    private bool isLoopShow = false;

    void Awake()
    {
        // Needs a child named "Text" with a Text component, because Find returns null when there
        // is no such child.
        _text = this.transform.Find("Text").GetComponent<Text>();
        
        btn = this.GetComponent<Button>();
        mimage = this.GetComponent<Image>();
        // The URL is read when the tap happens, so it follows the sprite shown at that moment; a
        // tap before any ad image is shown opens nothing.
        btn.onClick.AddListener(() =>
        {
            int shown = SpriteList.IndexOf(mimage.sprite);
            if (shown >= 0)
                Application.OpenURL(SpriteStoreUrls[shown]);
        });
    }

    void Start()
    {

        StartCoroutine(LoadReques());
    }

    void Update()
    {
        // With five URLs queued, the five downloads start over five frames.
        if(ImageQueue.Count>0)
        {
            StartCoroutine(LoadImg(ImageQueue.Dequeue()));
        }
        if(isLoopShow&&SpriteList.Count>0)
        {
            // Count gathers frame time and is reset on each switch, so each sprite stays for about
            // 2 seconds; with 3 sprites the index goes 0, 1, 2, 0.
            Count += Time.deltaTime;
            if (Count >= 2)
            {
                Count = 0;
                mimage.sprite = SpriteList[CurrentLoopIndex];
                CurrentLoopIndex += 1;
                 if (CurrentLoopIndex >= SpriteList.Count)
                    CurrentLoopIndex = 0;
            }
        }
    }
    float Count = 0;
    private void OnEnable()
    {
        // Acts only when every finished download has a sprite and at least one exists; it leaves
        // the flag alone if all ImageCount images are in.
        if(SpriteList.Count == CurrentImageDown && SpriteList.Count != 0)
        {
            if (CurrentImageDown == ImageCount)
            {
                return;
            }
            isLoopShow = false;
        }

    }
    public void ShowPushADS()
    {
    }
    IEnumerator LoadReques()
    {
        // Resets lists and counters so that a retried request starts from empty.
        appstreUrls.Clear();
        ImagesUrls.Clear();
        SpriteList.Clear();
        SpriteStoreUrls.Clear();
        ImageCount = 0;
        CurrentImageDown = 0;
        www = UnityWebRequest.Get("https://ads.example/ad_info?gameId=GAME_ID");
        yield return www.Send();
        if (www.isError)
        {
            Debug.LogError("网络请求失败 " + www.error);
            GameController._instance.mLogicScheduler.Schedule(() =>
            {
                StartCoroutine(LoadReques());
            }, 3);
        }
        else
        {
            if (www.downloadHandler.text != null)
            {
                // "a" and "b" are added in the same pass, so ImagesUrls and appstreUrls stay
                // aligned by index.
                var jsonArray = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonArray>(www.downloadHandler.text);
                for (int i = 0; i < jsonArray.Count; i++)
                {
                    var jsonObj = jsonArray[i] as SimpleJson.JsonObject;
                    appstreUrls.Add(jsonObj.GetString("b"));
                    ImagesUrls.Add(jsonObj.GetString("a"));
                    ImageQueue.Enqueue(jsonObj.GetString("a"));
                }
                // LoadImg and OnEnable compare CurrentImageDown against this to tell when every
                // image has arrived.
                ImageCount = jsonArray.Count;
            }
        }
    }


    IEnumerator LoadImg(string Url)
    {
        // This local www hides the field, so downloads running at the same time each keep their
        // own request.
        UnityWebRequest www = UnityWebRequest.Get(Url);
        yield return www.Send();

        if (www.isError)
        {
            Debug.Log("ImageERROR " + www.error);
        }
        else
        {
            var bytes = www.downloadHandler.data;
            // LoadImage resizes the texture to the decoded image, so these starting dimensions are
            // replaced.
            var texture = new Texture2D(128, 128);         //这里的图片大小没有太大影响
            texture.LoadImage(bytes);
            LoopImageADS(texture);
            // Downloads may finish out of order or fail, so each sprite keeps its own store URL.
            SpriteStoreUrls.Add(appstreUrls[ImagesUrls.IndexOf(Url)]);
            // Only successful downloads are counted; once the count reaches ImageCount the images
            // start cycling and the coroutine ends early.
            CurrentImageDown += 1;
            if (CurrentImageDown == ImageCount)
            {
                isLoopShow = true;
                yield break;
            }
            isLoopShow = false;
        }
    }
    int CurrentLoopIndex = 0;
    private void LoopImageADS(Texture2D texture2D)
    {
        // The whole image is used, with a bottom-left pivot and 0.01 pixels per unit.
        Sprite spr = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), Vector2.zero, 0.01f);
        mimage.sprite = spr;
        SpriteList.Add(spr);
    }
    #endregion
}
