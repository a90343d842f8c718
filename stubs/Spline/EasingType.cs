// Stands in for the spline library's EasingType: the ease of a move along a spline.
public enum EasingType { QUADEASEINOUT }
