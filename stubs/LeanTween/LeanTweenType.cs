// Stand-in for the LeanTween tweening library (not available here): the ease types the game
// names through setEase, plus linear. Each one computes its real (Penner) curve in LeanTween.Ease.

public enum LeanTweenType
{
	linear,
	easeInQuad,
	easeOutQuad,
	easeInOutQuad,
	easeInOutCubic,
	easeInOutExpo
}
