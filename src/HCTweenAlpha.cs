/*
 * Alpha fade on a UI Graphic (the loading screen's slider and overlay).
 */
public class HCTweenAlpha : DoTweener
{
}
