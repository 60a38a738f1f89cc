/// <summary>
/// Web view orientations: portrait as 0 and landscape as 1.
/// </summary>
public enum UniWebViewOrientation
{
    Portrait = 0,
    LandScape = 1
}
