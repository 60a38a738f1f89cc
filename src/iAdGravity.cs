/// <summary>
/// Top or bottom placement, numbered 0 and 1.
/// </summary>
public enum iAdGravity {
	TOP    = 0,
	BOTTOM = 1
}
