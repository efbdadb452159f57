/*
 * Loads the Main scene in the background while stepping a slider one percent per frame. It then
 * fades the slider and an overlay, and lets the scene switch only when the fade ends.
 */
using SimpleJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScene : MonoBehaviour
{
    AsyncOperation asyncOperation;
    private float percentage;
    public Slider mySlider; //进度条
    private Image Image;

    public HCTweenAlpha tweenAlpha;
    public HCTweenAlpha tweenAlphaSilder;

    float loadingSpeed = 1;
    // Use this for initialization
    void Awake()
    {

    }
    void Start()
    {
        LoadButton();
    }

    void LoadButton()
    {
        StartCoroutine(StartLoading());
    }

    // 在这里执行异步  
    IEnumerator StartLoading()
    {
        int displayProgress = 0;
        int toProgress = 0;
        AsyncOperation op = SceneManager.LoadSceneAsync("Main");
        // With activation held, Unity stops reporting progress at 0.9, so the first loop ends
        // there and the last stretch up to 100 is filled in by hand.
        op.allowSceneActivation = false;

        while (op.progress < 0.9f)
        {
            //异步载入的进度是0和0.9所以这里要" * 100 " 不然滑动条不动  
            toProgress = (int)(op.progress * 100);
            // For example, progress 0.45 gives toProgress 45, and the slider then climbs one step
            // per frame up to 0.45.
            while (displayProgress < toProgress)
            {
                ++displayProgress;
                SetLoadingPercentage(displayProgress);
                yield return new WaitForEndOfFrame();
            }
            // Waits a frame when the progress has not moved, so the load can go on.
            yield return null;
        }

        toProgress = 100;
        while (displayProgress < toProgress)
        {
            ++displayProgress;
            SetLoadingPercentage(displayProgress);
            yield return new WaitForEndOfFrame();
        }
        tweenAlphaSilder.PlayForward();
        tweenAlpha.PlayForward();
        // The scene is activated from the overlay fade's completion callback, so the fade plays in
        // full first.
        tweenAlpha.OnComplete = delegate()
        {
            op.allowSceneActivation = true;
        };
      

    }
    private void SetLoadingPercentage(float displayProgress)
    {
        // Maps the 0 to 100 count onto the slider's 0 to 1 range.
        mySlider.value = displayProgress * 0.01f;

    }


}
