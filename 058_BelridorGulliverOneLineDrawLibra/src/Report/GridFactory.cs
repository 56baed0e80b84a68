/*
 * Builds a report grid only for Fixed8RowInfiniteColumn, using the dynamic maker when separators
 * are requested and the fixed maker otherwise; any other type yields null.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
	static class GridFactory
	{
		public static IGrid CreateGrid(GridType gridType, bool placeSeperators)
		{
			IGrid grid = null;
			if (gridType == GridType.Fixed8RowInfiniteColumn)
			{
				if (placeSeperators)
				{
					grid = Dynamic8RowGridMaker.CreateGrid();
				}
				else
				{
					grid = Fixed8RowGridMaker.CreateGrid();
				}
			}
			return grid;
		}
	}
}
