/*
 * Shows one story page at a time from the stories unlocked so far, lets a horizontal drag step
 * forward or back, and marks progress with toggles. Every page change also requests an ad through
 * UnityAdsAndAdmob.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
public class UIBookShop : BaseView, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField]
    private int index;

    Vector2 _StartPos;
    Vector2 _EndPos;

    Text _title;
    Text _Content;
    public Toggle[] _toggles;

    private Button closeBtn;

    private bool initShowing;
    void Awake()
    {
        // index starts at -1 so the first init call lands on page 0.
        index = -1;
        closeBtn = transform.Find("Button").GetComponent<Button>();
        _title = transform.Find("Box/Title").GetComponent<Text>();
        _Content = transform.Find("Box/Content").GetComponent<Text>();

        closeBtn.onClick.AddListener(CloseBookShop);
    }

    void CloseBookShop()
    {
        GameController._instance.CloseBook();
    }

    void Start()
    {


    }

    public void init()
    {
        initTextStorys(false);
    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        _StartPos = eventData.position;
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
    }

    void IEndDragHandler.OnEndDrag(PointerEventData eventData)
    {
        _EndPos = eventData.position;
        CaculateMoving();

    }

    void CaculateMoving()
    {
        // A start-minus-end X of zero or more means a leftward or zero-length drag, which steps
        // forward; a rightward drag steps back.
        if ((_StartPos - _EndPos).x >= 0)
        {
            initTextStorys(true);
        }
        else
        {
            initTextStorys(false);
        }
    }

    void initTextStorys(bool isAdd)
    {

        // CurrentStoryIndex must contain '_' followed by an integer, the unlocked count; otherwise
        // the index lookup or int.Parse throws.
        string[] _temp = mGameData.CurrentStoryIndex.Split('_');

        int totalLevel = int.Parse(_temp[1]);

        if (totalLevel >= index)
        {
            if (totalLevel >= 2)
            {
                // Forward wraps to 0 at totalLevel - 1 and back stops at 0; with totalLevel 4,
                // forward visits 0, 1, 2 and then 0.
                if (isAdd)
                {
                    index += 1;
                    if (index >= totalLevel-1)
                    {
                        index = 0;
                    }
                }
                else
                {
                    index -= 1;
                    if (index <= 0)
                    {
                        index = 0;
                    }
                }
                if (totalLevel != 0)
                {
                    StoryShow();
                }
            }
        }

        UnityAdsAndAdmob._ins.callToShowAd(1);

        // Toggles below totalLevel - 1 are shown and those up to index are on; with totalLevel 4
        // and index 1, toggles 0 to 2 show and 0 and 1 are on.
        for (int i = 0; i < _toggles.Length; i++)
        {
            if(i<(totalLevel-1))
            {
                _toggles[i].gameObject.SetActive(true);
            }
            else
            {
                _toggles[i].gameObject.SetActive(false);
            }

            if (i<=index&&i<(totalLevel+1))
            {
                _toggles[i].isOn = true;
            }
            else
            {
                _toggles[i].isOn = false;
            }
        }
    }

    /// <summary>
    /// Entries are 'title|content' and need a '|'; the content gets two full-width spaces as an
    /// indent.
    /// </summary>
    void StoryShow()
    {
        string[] _temp;

        if (mGameData.language.Equals("EN"))
        {
            _temp = mGameData.StoryListEN[index].Split('|');
        }
        else
        {
            _temp = mGameData.StoryList[index].Split('|');
        }

        _title.text = _temp[0];
        _Content.text = "　　" + _temp[1];

    }
}
