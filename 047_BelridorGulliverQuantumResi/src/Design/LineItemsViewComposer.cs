/*
 * Builds the line-items screen from its view model and a nested partition-walls view. The base
 * composite composer pairs LineItemsView with the given view model. The constructor names the
 * partition-walls sub-composer and attaches it to the region keyed "PartitionWallsRegion".
 */
using Belridor.Gulliver.UIFramework.WpfCore;


namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// composer class for Line Items view 
    /// </summary>
    public class LineItemsViewComposer : CompositeViewComposer<LineItemsView>
    {
        
        /// <summary>
        /// Initializes a new instance of the <see cref="LineItemsViewComposer"/> class.
        /// </summary>
        /// <param name="lineItemViewModel">The line item view model.</param>
        /// <param name="partitionWallsViewComposer">The partition walls view composer.</param>
        public LineItemsViewComposer(LineItemsViewModel lineItemViewModel,
            ViewComposer<PartitionWallsViewModel, PartitionWallsView> partitionWallsViewComposer)
            : base(lineItemViewModel)
        {
            // The sub-composer receives its view name before it is registered with the region.
            partitionWallsViewComposer.ViewName = "PartitionWallsView";
            AddViewComposerToRegion("PartitionWallsRegion", partitionWallsViewComposer);

        }
    }
}
