/*
 * Base for every DXF view in the report. Each instance owns its own DXF page model, and parent
 * views merge child models into theirs with AddChild. Positions come from layout done in WPF
 * units, 96 per inch. A single transform shared by all views scales them to inches and negates Y,
 * because DXF counts Y upward while WPF counts it downward. A point at (192, 96) becomes (2, -1).
 */
using System.Collections.Generic;
using System.Windows.Media;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEDxfViews
{
    /// <summary>
    /// Base class for Dxf views for POE Report
    /// </summary>
    public class PoEDxfViewBase : IPoEDxfView
    {
        #region Protected Fields
        /// <summary>
        /// The _poe transformation group
        /// </summary>
        protected static TransformGroup poETransformationGroup;
        /// <summary>
        /// This is the inverse value of 96(1/96)
        /// </summary>
        private const double InverseDPI = 0.010416666666666666;
        /// <summary>
        /// The _inverse x
        /// </summary>
        private const double InverseX = 1;
        /// <summary>
        /// The _inverse y
        /// </summary>
        private const double InverseY = -1;
        #endregion
        #region Protected Properties
        /// <summary>
        /// Gets the POEs the transformation group.
        /// </summary>
        /// <value>The POEs the transformation group.</value>
        protected TransformGroup PoETransformationGroup
        {
            // The transform group is static and created on first use. Every view in the process
            // then shares one instance, which is never rebuilt once it exists.
            get
            {
                if (poETransformationGroup == null)
                {
                    poETransformationGroup = new TransformGroup();
                    // The DPI scale is added before the Y flip. Both are pure scales, so the order
                    // does not change the result.
                    poETransformationGroup.Children.Add(new ScaleTransform(InverseDPI, InverseDPI));
                    poETransformationGroup.Children.Add(new ScaleTransform(InverseX, InverseY));
                }

                return poETransformationGroup;
            }
        }
        /// <summary>
        /// Gets the dxf page model.
        /// </summary>
        /// <value>The dxf page model.</value>
        public IDxfPageModel DxfPageModel { get; private set; }

        /// <summary>
        /// _dxfDrawUtility
        /// </summary>
        protected IDxfDraw dxfDrawUtility = DxfDrawFactory.GetInstance();
        #endregion
        #region Constructors

        /// <summary>
        /// Create instance for Dxfview and dxf attributes as required.
        /// </summary>
        public PoEDxfViewBase()
        {
             // The field initializer has already supplied dxfDrawUtility when this runs. A
             // subclass constructor body runs after this one, so its CreateContent can draw into a
             // page model that already exists.
             DxfPageModel = dxfDrawUtility.CreatePageModel();
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Use this method to add dxf views which are child to a view. You can used this function recursively in inheritance.
        /// This will build the parent child dxf views.
        /// </summary>
        /// <param name="childView">Child Dxf view.</param>
        public void AddChild(IPoEDxfView childView)
        {
            IPoEDxfView poeChildView = childView;
            // The child's entities are copied into this page model. The child must be fully drawn
            // before it is added, or later drawing on it is not carried over.
            dxfDrawUtility.InsertPageModelEntitiesInPageModel(poeChildView.DxfPageModel, DxfPageModel);
        }

        /// <summary>
        /// This method will recursively add dxf views from the enumerable
        /// </summary>
        /// <param name="childViews">Child Views</param>
        public void AddChildRange(IEnumerable<IPoEDxfView> childViews)
        {
            // Children are merged one at a time in the order the sequence gives them.
            foreach (IPoEDxfView childView in childViews)
            {
                AddChild(childView);
            }
        }
        #endregion

        #region Protected/Private Methods
        /// <summary>
        /// Gets the transformed length.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <returns>
        /// The length of the transformed.
        /// </returns>
        protected double GetTransformedLength(double length)
        {
            // Uses the same 1/96 scale as the transform but with no Y flip, since a length has no
            // direction. For example, 48 becomes 0.5.
            double dxfLength = length/96;
            return dxfLength;
        }
        #endregion
    }
}
