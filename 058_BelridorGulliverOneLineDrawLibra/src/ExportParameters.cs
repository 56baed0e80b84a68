/*
 * Carries the layout settings an export uses: how items flow, page limits per row or column, page
 * grouping and whole-number margins. The constructor fixes every value, and the private setters
 * keep other code from changing them.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary
{
    public class ExportParameters
    {
        /// <summary>
        /// Arguments are stored exactly as given, with no range checks.
        /// </summary>
        public ExportParameters(ItemsLayoutOrientation itemsLayoutOrientation, int maxPagesPerRowOrColumn, int numberOfPagesToGroup, int horizontalMargin, int verticalMargin)
        {
            this.ItemsLayoutOrientation = itemsLayoutOrientation;
            this.MaxPagesPerRowOrColumn = maxPagesPerRowOrColumn;
            NumberOfPagesToGroup = numberOfPagesToGroup;
            HorizontalMargin = horizontalMargin;
            VerticalMargin = verticalMargin;
        }
        public ItemsLayoutOrientation ItemsLayoutOrientation { get; private set; }

        public int MaxPagesPerRowOrColumn { get; private set; }

        public int NumberOfPagesToGroup { get; private set; }

        public int HorizontalMargin { get; private set; }

        public int VerticalMargin { get; private set; }
    }
}
