/*
 * Maps a page size type to a two-element dimension pair and to a drawing size taken from
 * Constants.
 */
using System.Windows;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.OneLineDrawLibrary.Interfaces
{
	public static class PageSizeTypeExtension
	{
		/// <summary>
		/// Only Letter and D have entries; any other type returns {0, 0}.
		/// </summary>
		public static int[] GetDimensions(this PageSizeType type)
		{
			int[] dimensions = new int[2];
			switch (type)
			{
				case PageSizeType.Letter:
					dimensions[0] = 8;
					dimensions[1] = 3;
					break;
				case PageSizeType.D:
					dimensions[0] = 24;
					dimensions[1] = 9;
					break;
				default:
					break;
			}
			return dimensions;
		}
		/// <summary>
		/// Only D gets its own size; Letter and every other type fall back to the landscape size.
		/// </summary>
		public static Size GetPageSize(this PageSizeType pageSizeType)
		{
			Size size = new Size();
			if (pageSizeType == PageSizeType.D)
			{
				size = Constants.D_PAGE_SIZE;
			}
			else
			{
				size = Constants.LANDSCAPE_PAGE_SIZE;
			}
			return size;
		}
	}
}
