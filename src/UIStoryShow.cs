/*
 * Shows one story's first '|'-separated segment from the EN or CN list, chosen by
 * mGameData.language. The number after '_' in the id is a 1-based index. The text fades in, holds
 * 0.8 s, fades out, then the view closes.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class UIStoryShow : BaseView {

    private Text Content;
    private HCTweenTextAlpha Textaplha;
    void Awake () {
        Content = transform.Find("Text").GetComponent<Text>();
        Textaplha = Content.GetComponent<HCTweenTextAlpha>();
    }
	/// <summary>
    /// 展示故事
    /// </summary>
    /// <param name="str"></param>
	public void Showing(string str)
	{
        
        string[] indexarr = str.Split('_');
	    if(mGameData.language.Equals("EN"))
	    {
	        string[] singlestorytext = mGameData.StoryListEN[Int32.Parse(indexarr[1]) - 1].Split('|');
	        Content.text = singlestorytext[0];
	    }
	    else if(mGameData.language.Equals("CN"))
	    {
            string[] singlestorytext = mGameData.StoryList[Int32.Parse(indexarr[1]) - 1].Split('|');
	        Content.text = singlestorytext[0];
	    }

	    Textaplha.PlayForward();
        // The reverse fade installs a new OnComplete, so the second completion closes the story
        // view instead of repeating.
        Textaplha.OnComplete = () => {
            GameController._instance.mLogicScheduler.Schedule(delegate
            {
                Textaplha.PlayReverse();
                Textaplha.OnComplete = () =>
                {
                    GameController._instance.CloseStoryShow();
                };
            }, 0.8f);
        };
    }
}
