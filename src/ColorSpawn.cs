/*
 * Fades the scene's palette to one of eight colour sets. Set2ChangeColor steps through the sets in
 * order, and RandomColor picks OneColor, ThreeColor, FiveColor or SevenColor. Both share
 * ColorIndex as the cycle position and pass the chosen array to OnChange, which tweens planes,
 * borders, line sprites and trails over ChangeSpeed seconds and recolours the text, slider and
 * ball.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class ColorSpawn : MonoBehaviour
{
 
    public enum ColorStyle
    {
        SingleColor,
      
        DoubleColor,

        TripleColor
    }
 
 
    public ColorStyle colorStyle;
    /// <summary>
    /// OnChange reads indices 0 to 3 of each set, so each set needs at least four colours: 0 for
    /// PlaneObj[2], the borders, text and slider; 1 and 2 for the other planes; 3 for the line
    /// sprites, trails and ball.
    /// </summary>
    public Color[] OneColor;
    public Color[] TwoColor;
    public Color[] ThreeColor;
    public Color[] FourColor;
    public Color[] FiveColor;
    public Color[] SixColor;
    public Color[] SevenColor;
    public Color[] EightColor;
    /// <summary>
    /// OnChange indexes brodlines 0 to 1, PlaneObj 0 to 4, LineSp 0 to 1 and LineList 0 to 9, so
    /// these arrays need at least 2, 5, 2 and 10 entries.
    /// </summary>
    public Renderer[] brodlines;
    public SpriteRenderer[] PlaneObj;
    public TrailRenderer[] LineList;
    public SpriteRenderer[] LineSp;
    public Text SignText;
    public Renderer SignSidler;
    /// <summary>
    /// Index of the set last shown, from 0 for OneColor to 7 for EightColor. Set2ChangeColor
    /// increments before it chooses, so with the default of 1 the first call shows ThreeColor.
    /// </summary>
    public int ColorIndex = 1;
    /// <summary>
    /// Length in seconds of every colour tween in OnChange.
    /// </summary>
    float ChangeSpeed=2.0f;

    void Awake()
    {
       
    }

    // Use this for initialization
    void Start()
    {
    }

    public void Set2ChangeColor()
    {
        ColorIndex++;
        switch (ColorIndex)
        {
            case 0:
                {
                    OnChange(OneColor);
                }
                break;
            case 1:
                {
                    OnChange(TwoColor);
                }
                break;
            case 2:
                {
                    OnChange(ThreeColor);
                }
                break;
            case 3:
                {
                    OnChange(FourColor);
                }
                break;
            case 4:
                {
                    OnChange(FiveColor);
                }
                break;
            case 5:
                {
                    OnChange(SixColor);
                }
                break;
            case 6:
                {
                    OnChange(SevenColor);
                }
                break;
            case 7:
                {
                    OnChange(EightColor);
                }
                break;
        }
        // This check runs after the switch, so EightColor still shows at 7. Resetting to -1 lets
        // the next increment land on 0, and an index above 7 shows nothing and is reset as well.
        if (ColorIndex >= 7)
            ColorIndex = -1;
    }


    public void RandomColor()
    {
        // The int overload excludes the upper bound, so this yields 0 to 3.
        int RandomIndex = Random.Range(0, 4);
        switch (RandomIndex)
        {
            case 0:
                {
                    // Storing the set's cycle index keeps the two pickers in step: after this, the
                    // next Set2ChangeColor shows TwoColor.
                    ColorIndex = 0;
                    OnChange(OneColor);
                }
                break;
            case 1:
                {
                    ColorIndex = 2;
                    OnChange(ThreeColor);
                }
                break;
            case 2:
                {
                    ColorIndex = 4;
                    OnChange(FiveColor);
                }
                break;
            case 3:
                {
                    ColorIndex = 6;
                    OnChange(SevenColor);
                }
                break;
        }
       

    }

    public void OnChange(Color[] _color)
    {
      
        // Each DOTween.To returns at once and the tweens run in parallel, each driving its colour
        // through the setter over ChangeSpeed seconds. The OutSine ease slows the change as it
        // nears the target.
        DOTween.To(() => PlaneObj[2].color, x => PlaneObj[2].color = x, _color[0], ChangeSpeed).SetEase(Ease.OutSine);
        // Renderer.material gives this renderer its own material instance, so other objects that
        // share the asset keep their colour.
        DOTween.To(() => brodlines[0].material.color, x => brodlines[0].material.color = x, _color[0], ChangeSpeed).SetEase(Ease.OutSine);
        DOTween.To(() => brodlines[1].material.color, x => brodlines[1].material.color = x, _color[0], ChangeSpeed).SetEase(Ease.OutSine);
        DOTween.To(() => PlaneObj[1].color, x => PlaneObj[1].color = x, _color[1], ChangeSpeed).SetEase(Ease.OutSine);
        DOTween.To(() => PlaneObj[0].color, x => PlaneObj[0].color = x, _color[2], ChangeSpeed).SetEase(Ease.OutSine);
        PlaneObj[3].color = _color[1];
        PlaneObj[4].color = _color[2];
        

        DOTween.To(() => PlaneObj[3].color, x => PlaneObj[3].color = x, _color[1], ChangeSpeed);
        DOTween.To(() => PlaneObj[4].color, x => PlaneObj[4].color = x, _color[2], ChangeSpeed);

        DOTween.To(() => LineSp[0].color, x => LineSp[0].color = x, _color[3], ChangeSpeed).SetEase(Ease.OutSine);
        DOTween.To(() => LineSp[1].color, x => LineSp[1].color = x, _color[3], ChangeSpeed).SetEase(Ease.OutSine);
        
        
        DOTween.To(() => LineList[0].startColor, x => LineList[0].startColor = x, _color[3], ChangeSpeed).SetEase(Ease.OutSine);
        // A transparent end colour fades each trail out along its length, so only its start colour
        // follows the set.
        LineList[0].endColor = new Color(0, 0, 0, 0);

        DOTween.To(() => LineList[1].startColor, x => LineList[1].startColor = x, _color[3], ChangeSpeed).SetEase(Ease.OutSine);
        LineList[1].endColor = new Color(0, 0, 0, 0);

        DOTween.To(() => LineList[2].startColor, x => LineList[2].startColor = x, _color[3], ChangeSpeed).SetEase(Ease.OutSine);
        LineList[2].endColor = new Color(0, 0, 0, 0);

        DOTween.To(() => LineList[3].startColor, x => LineList[3].startColor = x, _color[3], ChangeSpeed).SetEase(Ease.OutSine);
        LineList[3].endColor = new Color(0, 0, 0, 0);

        DOTween.To(() => LineList[4].startColor, x => LineList[4].startColor = x, _color[3], ChangeSpeed).SetEase(Ease.OutSine);
        LineList[4].endColor = new Color(0, 0, 0, 0);

        DOTween.To(() => LineList[5].startColor, x => LineList[5].startColor = x, _color[3], ChangeSpeed).SetEase(Ease.OutSine);
        LineList[5].endColor = new Color(0, 0, 0, 0);

        DOTween.To(() => LineList[6].startColor, x => LineList[6].startColor = x, _color[3], ChangeSpeed).SetEase(Ease.OutSine);
        LineList[6].endColor = new Color(0, 0, 0, 0);

        DOTween.To(() => LineList[7].startColor, x => LineList[7].startColor = x, _color[3], ChangeSpeed).SetEase(Ease.OutSine);
        LineList[7].endColor = new Color(0, 0, 0, 0);

        DOTween.To(() => LineList[8].startColor, x => LineList[8].startColor = x, _color[3], ChangeSpeed).SetEase(Ease.OutSine);

        LineList[8].endColor = new Color(0, 0, 0, 0);
        
        DOTween.To(() => LineList[9].startColor, x => LineList[9].startColor = x, _color[3], ChangeSpeed).SetEase(Ease.OutSine);
        LineList[9].endColor = new Color(0, 0, 0, 0);
   
        SignText.color = _color[0];
        SignSidler.material.color = _color[0];
        // The ball takes the set's fourth colour, like the lines. This needs
        // GameController._instance and its map root to exist.
        GameController._instance.mapRoot.spawnBallNode.ColorBall(_color[3]);//触发球的颜色
        
    }

    void TweenColor(Color sColor,Color eColor)
    {
        Tweener PlaneColor = DOTween.To(() => sColor, x => sColor = x, eColor, 1);

    }
}
