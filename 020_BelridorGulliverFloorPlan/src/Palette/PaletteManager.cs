/*
 * Owns the palette layout for the floor plan. It keeps a private list of default palette
 * descriptions, built per product and feature flags, and the observable Palettes collection of
 * live palettes. ResetPaletteData rebuilds both, copying each default into a fresh live palette
 * placed by its alignment relative to the main window. ResetPalettePosition rebuilds only the
 * defaults and moves existing live palettes back to their default top, left and height. Palettes
 * stays empty until ResetPaletteData has run.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.FloorPlan.Palette;

public class PaletteManager:NotifiableDependencyObjectBase
{
    private readonly List<PaletteData> defaultPalettes = new List<PaletteData>();

    private readonly ObservableCollection<PaletteData> palettes = new ObservableCollection<PaletteData>();

    private static PaletteManager instance;

    private static readonly object lockObject = new object();

    private double applicationWidth;

    private double applicationHeight;

    private PaletteManager()
    {
    }

    /// <summary>
    /// Appends to defaultPalettes without clearing it, so callers clear first. Window size falls
    /// back to 100 by 100 when there is no application. The order of the Add calls fixes the order
    /// of Palettes, and which types appear depends on product and configuration.
    /// </summary>
    private void CreateAllPalettes()
    {
        double ApplicationIntialwidth = 100.0;
        this.applicationWidth = Application.Current?.MainWindow.ActualWidth ?? ApplicationIntialwidth;
        this.applicationHeight = Application.Current?.MainWindow.ActualHeight ?? ApplicationIntialwidth;
        // Navigation width is 322 when area templates are enabled, otherwise 224; only Navigation
        // gets an explicit size and placement.
        int paletteWidth = FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.EnableAreaTemplates) ? 322 : 224;
        defaultPalettes.Add(new PaletteData(PaletteType.Navigation,36, paletteWidth, HorizontalAlignment.Center, VerticalAlignment.Top, new Thickness(0, 28 + 0, 0, 0)));
        defaultPalettes.Add(new PaletteData(PaletteType.Device, 1, true));
        if (ProductInfoHelper.AreShadeModelsAvailable())
        {
            defaultPalettes.Add(new PaletteData(PaletteType.Shade, 1, true));
        }
        if (GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures())
        {
            defaultPalettes.Add(new PaletteData(PaletteType.AreaTemplate, 1, true));
        }
        defaultPalettes.Add(new PaletteData(PaletteType.Tools, 1, false));
        if (GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures())
        {
            defaultPalettes.Add(new PaletteData(PaletteType.Riser, 1, true));
        }
        if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
        {
            defaultPalettes.Add(new PaletteData(PaletteType.SmartLights, 1, true));
        }
        else
        {
            defaultPalettes.Add(new PaletteData(PaletteType.Fixture, 1, true));
        }
        defaultPalettes.Add(new PaletteData(PaletteType.Layers, 1, false));
    }

    /// <summary>
    /// Double-checked locking makes concurrent first calls share one instance.
    /// </summary>
    public static PaletteManager Instance
    {
        get
        {
            if (instance == null)
            {
                lock (lockObject)
                {
                    if (instance == null)
                    {
                        instance = new PaletteManager();
                    }
                }

            }
            return instance;
        }
    }

    public ObservableCollection<PaletteData> Palettes
    {
        get
        {
            return this.palettes;
        }
    }

    private void CreateAllPaletteData()
    {
        CreateAllPalettes();
        
        foreach (var palette in this.defaultPalettes)
        {
            PaletteData paletteData = CreatePaletteData(palette.PaletteType);
            if(paletteData != null)
                this.Palettes.Add(paletteData);
        }
    }

    /// <summary>
    /// Copies the first default of the given type into a new palette with its Actual values filled
    /// in. It returns null when that type is not a default, for example Shade without shade models.
    /// IsExpanded is copied before ActualHeight, so a collapsed default keeps height 0.
    /// </summary>
    public PaletteData CreatePaletteData(PaletteType PaletteType)
    {
        PaletteData newPalette = null;
        if (defaultPalettes.Exists(delegate (PaletteData palette) { return palette.PaletteType == PaletteType; }))
        {
            PaletteData floatingPaletteData = defaultPalettes.First(Palette => Palette.PaletteType == PaletteType);
            newPalette = new PaletteData();
            newPalette.PaletteType = floatingPaletteData.PaletteType;
            newPalette.IsExpanded = floatingPaletteData.IsExpanded;
            newPalette.ActualHeight = floatingPaletteData.Height;
            newPalette.ActualWidth = floatingPaletteData.Width;
            newPalette.ActualTop = GetTopValue(floatingPaletteData);
            newPalette.ActualLeft = GetLeftValue(floatingPaletteData);
        }

        return newPalette;
    }
    /// <summary>
    /// The offset is 0 for a maximized window, otherwise the application's top bound, and it is
    /// added only for Top alignment. Bottom example: applicationHeight 800, palette 36 and bottom
    /// margin 0 give 764.
    /// </summary>
    private double GetTopValue(PaletteData floatingPaletteUserData)
    {
        double top = 0;
        double applicationScreenbounds = Application.Current?.MainWindow.WindowState == WindowState.Maximized ? top : UtilityFunctions.GetApplicationBounds().Top;
        if (floatingPaletteUserData.VerticalAlignment == VerticalAlignment.Top)
        {
            top = floatingPaletteUserData.Margin.Top + applicationScreenbounds;
        }
        else if (floatingPaletteUserData.VerticalAlignment == VerticalAlignment.Center)
        {
            top = applicationHeight / 2 + floatingPaletteUserData.Margin.Top;
        }
        else if (floatingPaletteUserData.VerticalAlignment == VerticalAlignment.Bottom)
        {
            top = applicationHeight - floatingPaletteUserData.Height - floatingPaletteUserData.Margin.Bottom;
        }
        return top;
    }

    /// <summary>
    /// The window offset is the main window's screen X when maximized, otherwise the application's
    /// left bound. For Navigation, with applicationWidth 1200 and width 224, left is 600 - 112 =
    /// 488 plus that offset; ratio palettes land at the offset itself.
    /// </summary>
    private double GetLeftValue(PaletteData floatingPaletteUserData)
    {
        double left = 0;
        double applicationScreenbounds = Application.Current?.MainWindow.GetScreenBounds().X ?? left;
        double applicationScreenledtbounds = Application.Current?.MainWindow.WindowState == WindowState.Maximized ? applicationScreenbounds : UtilityFunctions.GetApplicationBounds().Left;
        if (floatingPaletteUserData.HorizontalAlignment == HorizontalAlignment.Left)
        {
            left = floatingPaletteUserData.Margin.Left + applicationScreenledtbounds;
        }
        else if (floatingPaletteUserData.HorizontalAlignment == HorizontalAlignment.Center)
        {
            left = applicationWidth/2 - floatingPaletteUserData.Width/2 + floatingPaletteUserData.Margin.Left + applicationScreenledtbounds;
        }
        else if (floatingPaletteUserData.HorizontalAlignment == HorizontalAlignment.Right)
        {
            left = applicationWidth - floatingPaletteUserData.Width - floatingPaletteUserData.Margin.Right + applicationScreenledtbounds ;
        }
        return left;
    }

    /// <summary>
    /// Clearing defaultPalettes first matters because CreateAllPalettes only appends, and repeated
    /// resets would otherwise pile up duplicates.
    /// </summary>
    public void ResetPaletteData()
    {
        if (this.Palettes != null)
        {
            this.Palettes.Clear();
        }

        if (this.defaultPalettes != null)
        {
            this.defaultPalettes.Clear();
        }

        CreateAllPaletteData();
    }

    /// <summary>
    /// Only height and position are restored; width and expansion state stay as they are. Height
    /// writes are ignored for collapsed palettes, and live palettes whose type is no longer a
    /// default are left untouched.
    /// </summary>
    public void ResetPalettePosition()
    {
        defaultPalettes.Clear();
        CreateAllPalettes();
        foreach (var floatingPaletteData in defaultPalettes)
        {
            PaletteData floatingPalette = Palettes.FirstOrDefault(palette => palette.PaletteType == floatingPaletteData.PaletteType);
            if (floatingPalette != null)
            {
                floatingPalette.ActualHeight = floatingPaletteData.Height;
                floatingPalette.ActualTop = GetTopValue(floatingPaletteData);
                floatingPalette.ActualLeft = GetLeftValue(floatingPaletteData);
            }
        }
    }
}
