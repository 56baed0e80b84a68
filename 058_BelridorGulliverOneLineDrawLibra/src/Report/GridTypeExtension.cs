/*
 * Returns row and column counts, with -1 marking an unbounded axis; types other than
 * Fixed8RowInfiniteColumn get zero for both.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
	public static class GridTypeExtension
	{
		public static int[] GetDimensionsFromGridType(this GridType gridType)
		{
			int[] dimensions = new int[2];
			if (gridType == GridType.Fixed8RowInfiniteColumn)
			{
				dimensions[0] = 8;
				dimensions[1] = -1;
			}
			return dimensions;
		}
	}
}
