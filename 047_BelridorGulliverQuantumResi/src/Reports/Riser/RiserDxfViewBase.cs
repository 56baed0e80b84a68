/*
 * Base class for all riser DXF views. Each view creates its own page model at construction, and
 * parent views absorb their children by copying the children's page-model entities into their own.
 * A single static transform, shared by every view, converts riser screen pixels to inches with Y
 * flipped. Helpers convert plain lengths and dash patterns.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    /// <summary>
    /// Base class for riser dxf views.
    /// </summary>
    public class RiserDxfViewBase : IDxfRiserView
    {
        /// <summary>
        /// Static, so one transform instance serves all views. It is created on first access to
        /// RiserTransformationGroup and is never replaced afterwards.
        /// </summary>
        protected static TransformGroup riserTransformationGroup;
        protected const double DefaultDPI = 96.0; 
        protected IDxfDraw dxfDrawUtility = DxfDrawFactory.GetInstance();

        protected IDxfPageModel dxfPageModel; // assign content here
        /// <summary>
        /// Catalog key used as the block source and as the layer SourceCatalogKey by every derived
        /// view.
        /// </summary>
        protected const string catalogKeySource = "ControlIntentSource";

        /// <summary>
        /// Initializes a new instance of the <see cref="RiserDxfViewBase"/> class.
        /// </summary>
        /// <param name="riserData">The riser data.</param>
        public RiserDxfViewBase(IRiserViewData riserData)
        {
            this.ViewData = riserData;
            // The page model exists before any derived constructor body runs, because derived
            // views draw into it from their constructors.
            dxfPageModel = dxfDrawUtility.CreatePageModel();
        }

        /// <summary>
        /// Gets/Sets the riser transformation group. Converts Riser pixel unit to inches.
        /// </summary>
        protected TransformGroup RiserTransformationGroup
        {
            get
            {
                if (riserTransformationGroup == null)
                {
                    riserTransformationGroup = new TransformGroup();
                    // The 1/96 scale is applied first, then Y is negated, so (192,48) becomes
                    // (2,-0.5). Screen Y grows downward, while DXF Y grows upward.
                    riserTransformationGroup.Children.Add(new ScaleTransform(1 / DefaultDPI, 1 / DefaultDPI));
                    riserTransformationGroup.Children.Add(new ScaleTransform(1, -1));
                }
                return riserTransformationGroup;
            }
        }

        /// <summary>
        /// gets the DXF page model.
        /// </summary>
        public IDxfPageModel DxfPageModel
        {
            get { return dxfPageModel; }
        }

        /// <summary>
        /// Adds the child.
        /// </summary>
        /// <param name="childControl">The child control.</param>
        public void AddChild(IRiserView childControl)
        {
            // A direct cast, so a child that is not an IDxfRiserView throws. The child's entities
            // are copied into this view's page model.
            IDxfRiserView childDxfUserControl = (IDxfRiserView)childControl;
            dxfDrawUtility.InsertPageModelEntitiesInPageModel(childDxfUserControl.DxfPageModel, dxfPageModel);
        }

        /// <summary>
        /// Adds the child range.
        /// </summary>
        /// <param name="childControls">The child controls.</param>
        public void AddChildRange(IEnumerable<IRiserView> childControls)
        {
            foreach (var childControl in childControls)
            {
                AddChild(childControl);
            }
        }

        /// <summary>
        /// Gets/Sets the riser view data.
        /// </summary>
        public IRiserViewData ViewData
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets/sets the view name.
        /// </summary>
        public string ViewName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets/sets the minimum width for riser panel view.
        /// </summary>
        public double MinimumWidth
        {
            get
            {
                // Always 0 for DXF views.
                return 0d;
            }
        }

        /// <summary>
        /// Divides by 96 without the Y flip, so it suits lengths and sizes but not points.
        /// </summary>
        protected double GetTransformedLength(double length)
        {
            return length / DefaultDPI;
        }

        /// <summary>
        /// Each length is scaled by the grid X factor and converted to inches, with alternating
        /// signs: dashes positive, gaps negative. At X factor 1, [6,3,2] gives
        /// [0.0625,-0.03125,0.020833…].
        /// </summary>
        protected List<double> GetTransformedDashLengths(ScaleFactor scaleFactor, params double[] lengthArray)
        {
            List<double> dashSpaceArray = new List<double>();
            int factor = 1;
            foreach (var length in lengthArray)
            {
                var riserLength = length * scaleFactor.X * factor; // Get length scaled for grid zoom
                dashSpaceArray.Add(GetTransformedLength(riserLength));
                factor *= -1;
            }
            return dashSpaceArray;
        }
    }
}
