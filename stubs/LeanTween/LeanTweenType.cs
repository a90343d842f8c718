// Stands in for LeanTween's LeanTweenType: the ease curves.
public enum LeanTweenType { linear, easeOutBounce }
