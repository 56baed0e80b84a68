/*
 * Returns true only for the IR raise, stop and lower button types.
 */
namespace Belridor.Gulliver.DomainObjects
{
	public static class ButtonTypeExtensionMethods
	{
		public static bool IsNonPhysicalButtonType(this ButtonType buttonType)
		{
			bool returnValue = false;
			switch (buttonType)
			{
				case ButtonType.IrRaiseButton:
				case ButtonType.IrStopButton:
				case ButtonType.IrLowerButton:
					returnValue = true;
					break;
			}
			return returnValue;
		}
	}
}
