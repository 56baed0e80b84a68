/*
 * Immutable record of a block placed in a drawing: its block name, its bounds, the name shown for
 * it in reports and an optional custom-image parameter. All four are set once through the
 * constructor and exposed with private setters.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    /// <summary>
    /// Represents contents of a block viz., 'Block Name' and 'Bounds' of a block.
    /// Used to make sure that overlapping of blocks is avoided.
    /// </summary>
    public class BlockContent
    {
        /// <summary>
        /// Parameterized constructor to set BlockName and BlockBounds
        /// </summary>
        /// <param name="blockName"> block name</param>
        /// <param name="blockBounds"> block bounds</param>
        public BlockContent(string blockName, Bounds blockBounds, string blockNameInReport, IControlCustomImageParam controlCustomImageParam = null)
        {
            // The block name and the report name are stored separately, so the name shown in a
            // report can differ from the block's own name.
            this.BlockName = blockName;
            this.BlockBounds = blockBounds;
            this.BlockNameInReport = blockNameInReport;
            // Null when no custom-image parameter is given, which is the default.
            this.ControlCustomImageParam = controlCustomImageParam;
        }

        /// <summary>
        /// Gets name of block
        /// </summary>
        public string BlockName { get; private set; }

        /// <summary>
        /// Gets bounds of block
        /// </summary>
        public Bounds BlockBounds { get; private set; }

        /// <summary>
        /// Gets block name used in report
        /// </summary>
        public string BlockNameInReport { get; private set; }

        /// <summary>
        /// Gets custom image param mapped to the block
        /// </summary>
        public IControlCustomImageParam ControlCustomImageParam { get; private set; }
    }
}
