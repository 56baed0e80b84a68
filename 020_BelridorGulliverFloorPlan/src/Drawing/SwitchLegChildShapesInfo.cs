/*
 * Two holders group the pieces drawn for one switch leg around its project domain object.
 * SwitchLegChildShapesInfo keeps the interface, ELCD and system type icon as Rectangle shapes,
 * while SwitchLegChildShapeImageInfo keeps the same three as CanvasImage objects. In both, the
 * domain object is fixed by the constructor, and the three visuals start null and are filled later
 * through public setters. Anyone reading these holders has to allow for any visual still being
 * null.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
	using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

    /// <summary>
    /// This class encapsulate childs shapes of switchLeg
    /// </summary>
    public class SwitchLegChildShapesInfo
    {
        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="SwitchLegChildShapesInfo"/> class.
        /// </summary>
        /// <param name="domainObject">domain Object of correspoding Shape</param>
        public SwitchLegChildShapesInfo(ProjectDomainObjectBase domainObject)
        {
            // Only the domain object is set here. The three shape properties are left for the
            // caller to assign.
            this.DomainObject = domainObject;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets underneathDomainObject for which shape is to be created.
        /// </summary>
        public ProjectDomainObjectBase DomainObject
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets switchLeg Interface Shape
        /// </summary>
        public Rectangle InterfaceShape
        {
            get;
            // This stays null until assigned, and nothing here ties it to DomainObject.
            set;
        }

        /// <summary>
        /// Gets or sets switchLeg ELCD Shape
        /// </summary>
        public Rectangle ELCDShape
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets switchLeg SystemIcon Shape
        /// </summary>
        public Rectangle SystemTypeIconShape
        {
            get;
            set;
        }

        #endregion
    }

    /// <summary>
    /// This class encapsulate childs shapes of switchLeg
    /// </summary>
    public class SwitchLegChildShapeImageInfo
    {
        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="SwitchLegChildShapeImageInfo"/> class.
        /// </summary>
        /// <param name="domainObject">domain Object of correspoding Shape</param>
        public SwitchLegChildShapeImageInfo(ProjectDomainObjectBase domainObject)
        {
            // Mirrors the shape holder above, but its three members hold CanvasImage values
            // instead of Rectangle shapes.
            this.DomainObject = domainObject;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets underneathDomainObject for which shape is to be created.
        /// </summary>
        public ProjectDomainObjectBase DomainObject
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets switchLeg Interface CanvasImage
        /// </summary>
        public CanvasImage InterfaceImage
        {
            get;
            // Like the other image members, this stays null until a caller assigns it.
            set;
        }

        /// <summary>
        /// Gets or sets switchLeg ELCD CanvasImage
        /// </summary>
        public CanvasImage ELCDImage
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets switchLeg SystemIcon CanvasImage
        /// </summary>
        public CanvasImage SystemTypeIconImage
        {
            get;
            set;
        }
        #endregion
    }
}
