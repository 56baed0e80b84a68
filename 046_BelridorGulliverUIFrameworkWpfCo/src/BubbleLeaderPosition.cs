/*
 * Side on which a bubble's leader sits, or None.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore
{
	public enum BubbleLeaderPosition
	{
		None,
		Top,
		Left,
		Right,
		Bottom
	}
}
