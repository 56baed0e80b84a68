/*
 * Defines the entries that a loop layout legend lists: loop links, device model counts,
 * coupler/drive and EDU callout brushes with shade-presence flags, shade fabrics and group styles,
 * annotation entries, headers and separators. Most items are fixed holders filled by their
 * constructors. DeviceLegendItem alone can grow its quantity, and it compares by model number so
 * that repeated devices of one model can merge into one row. The callout and EDU items store
 * nothing; they compute brushes and flags on each read from the shared shape configuration and the
 * current project. An extension sorts shade types into roller and drapery styles, and an export
 * subclass points the legend view model at export-side common data.
 */
using System.ComponentModel;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    #region Loop Name Legend

    /// <summary>
    /// Represents Loops in Legend
    /// </summary>
    public class LoopNameLegendItem
    {
        /// <summary>
        /// Wraps a loop link for the loop name section; the link is set here and this class never
        /// reassigns it.
        /// </summary>
        public LoopNameLegendItem(Link link)
        {
            this.Link = link;
        }

        /// <summary>
        /// Gets Link object
        /// </summary>
        public Link Link { get; private set; }
    }
    #endregion //Loop Name Legend

    #region Device Legend

    /// <summary>
    /// One legend row per device model, holding the model number, its running count, the brush
    /// drawn for it and its sort position.
    /// </summary>
    public class DeviceLegendItem
    {
        public DeviceLegendItem(string modelNumber, uint quantity, Brush image, int itemSortOrder)
        {
            this.ModelNumber = modelNumber;
            this.Quantity = quantity;
            this.Image = image;
            this.ItemSortOrder = itemSortOrder;
        }
        /// <summary>
        /// Gets Modelnumber
        /// </summary>
        public string ModelNumber { get; private set; }
        /// <summary>
        /// Gets quantity
        /// </summary>
        public uint Quantity { get; private set; }
        /// <summary>
        /// Get Simualation graphics
        /// </summary>
        public Brush Image { get; private set; }
        /// <summary>
        /// Gets modelInfo SortOrder
        /// </summary>
        public int ItemSortOrder { get; private set; }

        /// <summary>
        /// Adds to the running count so that repeated devices of one model collect in a single
        /// item; adding 2 to a quantity of 3 gives 5.
        /// </summary>
        public void UpdateQuantityBy(uint quantity)
        {
            Quantity += quantity;
        }

        /// <summary>
        /// Equality looks only at the model number, so two items for the same model with different
        /// counts or images are equal; any object that is not a DeviceLegendItem, including null,
        /// is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            DeviceLegendItem legendItem = obj as DeviceLegendItem;
            if (legendItem != null && ModelNumber == legendItem.ModelNumber)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Hashes the model number to stay consistent with Equals; a null model number throws here.
        /// </summary>
        public override int GetHashCode()
        {
            return ModelNumber.GetHashCode();
        }
    }
    #endregion //Device Legend

    #region Shade Coupler/Drive and EDU callout Legend

    /// <summary>
    /// Supplies brushes and shade-presence flags for the coupler/drive and EDU callout legend
    /// section; every property is computed on read.
    /// </summary>
    public class ShadeCouplerDriveAndEDUCalloutLegendItem
    {
        public Brush CouplerDriveBrush
        {
            get
            {
                // A new brush is built on each read from the shared shape configuration, so a
                // changed coupler fill color appears on the next read.
                return new SolidColorBrush(Singleton<FloorPlanShapeConfigurationManager>.Instance.CouplerConfiguration.ColorName.FillColor);
            }
        }
        public Brush FabricPanelBrush
        {
            get
            {
                // The fabric panel swatch reuses the sheer roller shade fill color from the same
                // configuration.
                return new SolidColorBrush(Singleton<FloorPlanShapeConfigurationManager>.Instance.SheerRollerShadeColorConfiguration.ColorName.FillColor);
            }
        }

        public Brush EDUCalloutBrush
        {
            get
            {
                // The EDU callout swatch is always solid black.
                return new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
            }
        }

        public bool AnyManualShadePresent
        {
            get
            {
                // Asks the current project on every read; no result is cached.
                return Project.Fetch().HasManualShades();
            }
        }

        public bool AnyWiredShadePresent
        {
            get
            {
                return Project.Fetch().HasWiredShades();
            }
        }
    }

    #endregion

    #region EDUDefinition callout

    /// <summary>
    /// Carries only the same two project shade flags as the callout item, for the EDU definition
    /// section.
    /// </summary>
    public class EDUDefinitionLegendItem
    {
        public bool AnyManualShadePresent
        {
            get
            {
                return Project.Fetch().HasManualShades();
            }
        }

        public bool AnyWiredShadePresent
        {
            get
            {
                return Project.Fetch().HasWiredShades();
            }
        }
    }

    #endregion	

    #region Shade Fabric Legend

    /// <summary>
    /// Represents Shade Fabrics in Legend
    /// </summary>
    public class ShadeFabricLegendItem
    {
        /// <summary>
        /// Pairs a fabric with the shade type it is used on.
        /// </summary>
        public ShadeFabricLegendItem(FabricType fabricType, ShadeType shadeType)
        {
            FabricType = fabricType;
            ShadeType = shadeType;
        }

        public FabricType FabricType { get; private set; }

        public ShadeType ShadeType { get; private set; }
    }

    #endregion //Shade Fabric Legend

    #region AnnotationLegend

    /// <summary>
    /// Represents Annotations in Legend
    /// </summary>
    public class CloudAnnotationLegendItem
    {
        /// <summary>
        /// Cloud annotations store their line as a Color value, while line annotations below keep a
        /// Brush together with an icon.
        /// </summary>
        public CloudAnnotationLegendItem(string name, string description, Color lineColor)
        {
            this.Name = name;
            this.Description = description;
            this.LineColor = lineColor;
        }

        /// <summary>
        /// Gets Annotation Name
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets Annotation Description
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Color of the Annotation
        /// </summary>
        public Color LineColor { get; private set; }
    }

    /// <summary>
    /// Represents Annotations in Legend
    /// </summary>
    public class LineAnnotationLegendItem
    {
        public LineAnnotationLegendItem(string name, DrawingBrush icon, string description, Brush lineColor)
        {
            this.Name = name;
            this.Icon = icon;
            this.Description = description;
            this.LineColor = lineColor;
        }

        /// <summary>
        /// Gets Annotation Name
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets Annotation Icon
        /// </summary>
        public DrawingBrush Icon { get; private set; }

        /// <summary>
        /// Gets Annotation Description
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Color of the Annotation
        /// </summary>
        public Brush LineColor { get; private set; }
    }
    #endregion AnnotationLegend

    #region ShadeStyle

    /// <summary>
    /// Maps a shade type to its ShadeGroupStyle
    /// </summary>
    public static class ShadeGroupStyleExtension
    {
        /// <summary>
        /// Sheer variants fall into the same group as their plain type: SheerRoller gives Roller
        /// and SheerDrapery gives Drapery; every other shade type gives Unknown.
        /// </summary>
        public static ShadeGroupStyle GetShadeGroupStyle(this ShadeType shadeType)
        {
            switch (shadeType)
            {
                case ShadeType.RollerShade:
                case ShadeType.SheerRoller:
                    return ShadeGroupStyle.Roller;
                case ShadeType.Drapery:
                case ShadeType.SheerDrapery:
                    return ShadeGroupStyle.Drapery;
                default:
                    return ShadeGroupStyle.Unknown;
            }
        }
    }

    /// <summary>
    /// Represents ShadeGroupStyle in Legend
    /// </summary>
    public class ShadeStyleLegendItem
    {
        public ShadeStyleLegendItem(ShadeGroupStyle shadeGroupStyle)
        {
            this.ShadeGroupStyle = shadeGroupStyle;
        }

        public string StyleName
        {
            get
            {
                // The display name is looked up from the enum value on every read, not stored.
                return BelridorEnum.GetValueString(this.ShadeGroupStyle);
            }
        }

        public ShadeGroupStyle ShadeGroupStyle { get; private set; }
    }
    #endregion ShadeStyle

    #region Shading Coupler/Drive Legend

    /// <summary>
    /// Represents LegendItemHeader in Legend
    /// </summary>
    public class LegendItemHeader
    {
        public LegendItemHeader(string firstColumn)
        {
            this.FirstColumn = firstColumn;
        }

        /// <summary>
        /// Unlike the other legend items, the header text can be changed after construction.
        /// </summary>
        public string FirstColumn { get; set; }
    }

    /// <summary>
    /// Represents CloudAnnotationSeparator in Legend
    /// </summary>
    public class CloudAnnotationSeparator
    {
        #region

        /// <summary>
        /// Default constructor
        /// </summary>
        public CloudAnnotationSeparator()
        {
        }

        #endregion
    }
    #endregion

    #region Loop Layout Legend ViewModels

    /// <summary>
    /// Loop layout Resi Legend ViewModel
    /// </summary>
    public class LoopLayoutLegendViewModelForExport : LoopLayoutLegendViewModel
    {
        /// <summary>
        /// Points the inherited legend logic at the export-side common data singleton instead of
        /// the view-side one.
        /// </summary>
        protected override IGraphicalReportCommonData ReportCommonData
        {
            get 
            {
                return Singleton<LoopLayoutReportCommonDataForExport>.Instance;
            }
        }
    }
    #endregion	//	LoopLayoutLegendViewModelForExport
}
