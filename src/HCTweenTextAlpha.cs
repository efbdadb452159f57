/*
 * Alpha fade on a UI Text (the score and the story text).
 */
public class HCTweenTextAlpha : DoTweener
{
}
