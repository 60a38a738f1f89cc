/// <summary>
/// Mouse inputs to choose from: none, scroll wheel, or the X or Y axis.
/// </summary>
public enum MouseCodeEnum
{
    None = 0,
    ScrollWheel,
    X,
    Y
}
