/*
 * Describes one floating palette in two roles. Default entries carry layout intent: either a fixed
 * Height, Width, alignment and margin, or a relative height ratio and an expanded flag. Live
 * entries carry ActualTop, ActualLeft, ActualWidth and ActualHeight, which raise change
 * notifications for binding. ContainerRegionName maps the palette type to the region that hosts
 * its content.
 */
using Belridor.Gulliver.UIFramework;
using System.Windows;

namespace Belridor.Gulliver.FloorPlan.Palette;

public class PaletteData : NotifiableDependencyObjectBase
{
    /// <summary>
    /// Palettes start expanded with a full height ratio unless a constructor says otherwise.
    /// </summary>
    private bool isExpanded = true;
    private double relativeHeightRatio = 1d;

    public double Height { get; set; }

    public double Width { get; set; }

    public HorizontalAlignment HorizontalAlignment { get; set; }

    public VerticalAlignment VerticalAlignment { get; set; }

    public Thickness Margin { get; set; }

    public PaletteType PaletteType { get; set; }

    private double actualHeight;

    /// <summary>
    /// Writes are ignored while IsExpanded is false, so a collapsed palette keeps its previous
    /// height (0 if never expanded). This makes the order in which IsExpanded and ActualHeight are
    /// set matter.
    /// </summary>
    public double ActualHeight
    {
        get
        {
            return actualHeight;
        }

        set
        {
            if (actualHeight != value)
            {
                if (this.IsExpanded == true)
                {
                    actualHeight = value;
                    OnPropertyChanged(nameof(ActualHeight));
                }
            }
        }
    }

    private double actualWidth;

    public double ActualWidth
    {
        get
        {
            return actualWidth;
        }

        set
        {
            if (actualWidth != value)
            {
                actualWidth = value;
                OnPropertyChanged(nameof(ActualWidth));
            }
        }
    }

    private double actualTop;

    public double ActualTop
    {
        get
        {
            return actualTop;
        }

        set
        {
            if (actualTop != value)
            {
                actualTop = value;
                OnPropertyChanged(nameof(ActualTop));
            }
        }
    }

    private double actualLeft;

    public double ActualLeft
    {
        get
        {
            return actualLeft;
        }

        set
        {
            if (actualLeft != value)
            {
                actualLeft = value;
                OnPropertyChanged(nameof(ActualLeft));
            }
        }
    }

    public bool IsExpanded
    {
        get
        {
            return isExpanded;
        }

        set
        {
            if (isExpanded != value)
            {
                isExpanded = value;
                OnPropertyChanged(nameof(IsExpanded));
            }
        }
    }

    public double RelativeHeightRatio
    {
        get
        {
            return this.relativeHeightRatio;
        }

        set
        {
            if (value != this.relativeHeightRatio)
            {
                this.relativeHeightRatio = value;
                OnPropertyChanged(nameof(RelativeHeightRatio));
            }
        }
    }
    public string ContainerRegionName
    {
        get
        {
            return GetRegionName();
        }
    }
    /// <summary>
    /// Each listed palette type has its own fixed content region name; any other type yields an
    /// empty string.
    /// </summary>
    private string GetRegionName()
    {
        switch (this.PaletteType)
        {
            case PaletteType.AreaTemplate:
                return "FloorPlanAreaTemplatePanelContentRegion";
            case PaletteType.Device:
                return "CanvasDevicePanelContentRegion";
            case PaletteType.Fixture:
                return "FloorPlanFixturePanelContentRegion";
            case PaletteType.Layers:
                return "FloorPlanLayersPanelContentRegion";
            case PaletteType.Navigation:
                return "FloorPlanNavigationToolbarRegion";
            case PaletteType.Tools:
                return "FloorPlanToolsPanelContentRegion";
            case PaletteType.Shade:
                return "FloorPlanShadePanelContentRegion";
            case PaletteType.Riser:
                return "FloorPlanRiserPanelContentRegion";
            case PaletteType.SmartLights:
                return "FloorPlanSmartLightsPanelContentRegion";
        }
        return string.Empty;
    }

    /// <summary>
    /// Layout form, used for palettes placed by alignment and margin such as Navigation;
    /// RelativeHeightRatio and IsExpanded keep their defaults of 1 and true.
    /// </summary>
    public PaletteData(PaletteType paletteType,double height, double width, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAllignment, Thickness margin)
    {
        this.PaletteType = paletteType;
        this.Height = height;
        this.Width = width;
        this.HorizontalAlignment = horizontalAlignment;
        this.VerticalAlignment = verticalAllignment;
        this.Margin = margin;
    }

    /// <summary>
    /// Ratio form: Height and Width stay 0, the alignments take their enum defaults Left and Top,
    /// and Margin is zero. The placement code still reads these values.
    /// </summary>
    public PaletteData(PaletteType paletteType, double relativeHeightRatio, bool isExpanded)
    {
        this.PaletteType = paletteType;
        this.RelativeHeightRatio = relativeHeightRatio;
        this.IsExpanded = isExpanded;
    }
    /// <summary>
    /// Blank form for live palettes whose Actual values are copied in afterwards.
    /// </summary>
    public PaletteData()
    {

    }
}
