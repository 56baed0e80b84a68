/*
 * Helpers for Windows Forms controls: one picks right-to-left message box options by walking up
 * the parent chain, and the other widens a combo box drop-down to fit its longest item text.
 */
using System.Windows.Forms;
using Microsoft.Win32;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
	public static class ControlUtilities
	{
		public static MessageBoxOptions GetRightToLeftMessageBoxOptions(Control control)
		{
			if (control == null)
			{
				return default(MessageBoxOptions);
			}
			// Inherit defers to the parent control, and reaching a null parent ends the walk with
			// no options set.
			switch (control.RightToLeft)
			{
				case RightToLeft.No:
					return default(MessageBoxOptions);
				case RightToLeft.Yes:
					return MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign;
				case RightToLeft.Inherit:
					return GetRightToLeftMessageBoxOptions(control.Parent);
				default:
					return default(MessageBoxOptions);
			}
		}

        public static void UpdateDropDownWidth(ComboBox comboBox)
        {
            string s = string.Empty;
            int MaxLength = 0;
            int tempLen = 0;
            MaxLength = comboBox.Width;
            System.Drawing.Graphics ss = comboBox.CreateGraphics();
            System.Drawing.Font fs = comboBox.Font;
            foreach (var items in comboBox.Items)
            {
                s = comboBox.GetItemText(items); ;
                tempLen = (int)ss.MeasureString(s, fs).Width;
                // The stored width already includes the 5-pixel margin: with a width of 100 and
                // items measuring 120 and 123, the first item gives 125, and 123 does not exceed
                // that.
                if (tempLen > MaxLength)
                    MaxLength = tempLen + 5;
            }
            ss.Dispose();
            comboBox.DropDownWidth = MaxLength;
        }
    }
}
