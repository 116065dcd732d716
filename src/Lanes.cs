/// <summary>
/// Four lanes: the right pair is listed first, top before bottom.
/// </summary>
public enum Lanes
{
	TopRight,
	BottomRight,
	TopLeft,
	BottomLeft
}
