/*
 * Adds a graphical shade switch leg to a sheet from a ShadeParameters bundle and deletes it on
 * undo. The bundle is held by reference and passed whole to the sheet's
 * AddNewGraphicalShadeSwitchLegInternal. AssociatedDOParent and WindowWidths read straight through
 * to the bundle, so later changes to its fields show up there. ShadeParameters compares equal
 * field by field, with the window widths compared element by element.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class AddNewGraphicalShadeSwitchLegCommand : CommandBase
    {
        private ShadeParameters addNewGraphicalShadeParameters;
        private GraphicalShadeSwitchLeg child;
        internal Area AssociatedDOParent
        {
            get { return addNewGraphicalShadeParameters.ParentArea; }
        }

        /// <summary>
        /// Returns the bundle's own list, so changing it changes the bundle.
        /// </summary>
        internal List<double> WindowWidths { get { return addNewGraphicalShadeParameters.WindowWidths; } }

        public GraphicalShadeSwitchLeg Child
        {
            get { return child; }
        }

        public AddNewGraphicalShadeSwitchLegCommand(
            GraphicalSheet parent,
            ShadeParameters addNewGraphicalShadeParameters)
            : base(parent)
        {
            this.addNewGraphicalShadeParameters = addNewGraphicalShadeParameters;
        }

        protected override void ExecuteDo()
        {
            GraphicalSheet target = (GraphicalSheet)Target;
            child = target.AddNewGraphicalShadeSwitchLegInternal(addNewGraphicalShadeParameters);
        }

        protected override void UndoDo()
        {
            child.Delete();
        }

        protected override string GetName()
        {
            return "AddNewGraphicalShadeSwitchLegCommand";
        }

        /// <summary>
        /// child is null in this array until ExecuteDo has run.
        /// </summary>
        public override object[] CommandParameters => new object[] { Target, addNewGraphicalShadeParameters, child };
    }

    /// <summary>
    /// A plain bundle of public fields with no checks; any reference field may be null.
    /// </summary>
    public class ShadeParameters
    {
        public Area ParentArea;
        public ShadeFixture ShadeFixture;
        public IShapeData ShapeData;
        public List<double> WindowWidths;
        public ShadeType ShadeType;
        public FabricType Fabric;
        /// <summary>
        /// Two bundles are equal only under these conditions. Fabric and ShadeType must match, and
        /// the three reference fields must each be equal or both null. WindowWidths must hold the
        /// same values in the same order, or both be null. Example: widths {36.0, 48.0} in two
        /// separate lists compare equal, but {48.0, 36.0} does not.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ShadeParameters)
            {
                ShadeParameters other = (ShadeParameters) obj;
                if (other.Fabric == Fabric && other.ShadeType == ShadeType)
                {
                    if ((other.ParentArea == null) ? (ParentArea == null) : other.ParentArea.Equals(ParentArea))
                    {
                        if ((other.ShadeFixture == null) ? (ShadeFixture == null) : other.ShadeFixture.Equals(ShadeFixture))
                        {
                            if ((other.ShapeData == null) ? (ShapeData == null) : other.ShapeData.Equals(ShapeData))
                            {
                                if (other.WindowWidths != null)
                                {
                                    // SequenceEqual compares the elements, not list identity.
                                    return WindowWidths != null && System.Linq.Enumerable.SequenceEqual(other.WindowWidths, WindowWidths);
                                }
                                else
                                {
                                    return WindowWidths == null;
                                }
                            }
                        }
                    }
                }
                
                return false;
            }
            return false;
        }

        /// <summary>
        /// Combines the fields' hash codes with XOR, using 0 for any null field. The window widths
        /// are hashed by their values, so bundles that Equals matches hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return Fabric.GetHashCode() ^ 
                ShadeType.GetHashCode() ^ 
                (ParentArea == null?0:ParentArea.GetHashCode()) ^ 
                (ShadeFixture == null? 0 : ShadeFixture.GetHashCode()) ^ 
                (ShapeData == null ? 0 : ShapeData.GetHashCode()) ^ 
                (WindowWidths == null ? 0 : System.Linq.Enumerable.Aggregate(WindowWidths, 0, (h, w) => unchecked(h * 31 + w.GetHashCode())));
        }
    }
}
