/*
 * Always creates a Fixed8RowInfiniteColumn grid, and requests separators only when pageSize equals
 * 1.
 */
using Belridor.Gulliver.DomainObjects.OneLine;

namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
	class OneLineReport
	{
		public IGrid GenerateReport(int pageSize)
		{
			bool placeSeperators = pageSize == 1;
			IGrid grid = GridFactory.CreateGrid(GridType.Fixed8RowInfiniteColumn, placeSeperators);
			return grid;
		}
	}
}
