/*
 * Turns image descriptions into brushes ready to paint on the floor plan. Static icons are looked
 * up by key in a ResourceDictionary that the nested XAMLIconResources loads from two XAML files in
 * the configured icon folder. Missing files are first written out from embedded resources, so
 * files already on disk, edited or not, are what get loaded. Custom icons are drawn on the fly as
 * a coloured shape with centred white text and an invisible frame. In every case the brush is
 * cloned, set to fill uniformly, frozen, and wrapped with its original size.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.Infrastructure.Configuration;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.FloorPlan.Drawing;

[BelridorLogging]
public class XAMLIconProvider : IControlImageProvider
{
    /// <summary>
    /// Key of the fallback icon, used when no parameter is given or when a missing key is allowed
    /// to fall back.
    /// </summary>
    private const string NoIconKey = "No_Icon";

    private class XAMLIconResources
    {
        /// <summary>
        /// The lock is shared across threads, but the instance is ThreadStatic. Each thread that
        /// asks therefore builds and keeps its own copy and reads the files again; the lock only
        /// keeps these constructions from overlapping.
        /// </summary>
        private static object syncLock = new object();
        [ThreadStatic]
        static XAMLIconResources? instance;
        ResourceDictionary? resourceDictionary;

        private XAMLIconResources()
        {

            //if the files do not exist in the configured icon folder, they are extracted from the embedded resources
            UpdateCanvasIconsFile();

            try
            {
                // The first file becomes the root dictionary and the second is merged into it. Any
                // failure is logged and leaves the dictionary null, or holding only the first file
                // if the second one fails.
                foreach (var file in new[]
                             { "XAMLIconResources.xaml", "XAMLCursorIcons.xaml" })
                {
                    using (var reader = new StreamReader(string.Format("{0}\\{1}",
                               GulliverConfiguration.Instance.CanvasDeviceIconFilePath, file)))
                    {
                        var currRD = XamlReader.Load(reader.BaseStream) as ResourceDictionary;
                        foreach (var key in currRD.Keys)
                        {
                            // Freezing makes each resource read-only, so it can be shared and used
                            // off the thread that loaded it.
                            if (currRD[key] is Freezable freezable && freezable.CanFreeze)
                            {
                                freezable.Freeze();
                            }
                        }

                        if (resourceDictionary is null)
                        {
                            resourceDictionary = currRD;
                        }
                        else
                        {
                            resourceDictionary.MergedDictionaries.Add(currRD);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error while loading XAMLIconProvider.ResourceDictionary");
            }
        }

        public static XAMLIconResources Instance
        {
            get
            {
                if (instance is null)
                {
                    lock (syncLock)
                    {
                        if (instance is null)
                        {
                            instance = new XAMLIconResources();
                        }
                    }
                }

                return instance;
            }
        }

        public ResourceDictionary ResourceDictionary => resourceDictionary;

        /// <summary>
        /// Copies each missing file byte by byte from the assembly's embedded resources; a file
        /// already on disk is never overwritten.
        /// </summary>
        private static void UpdateCanvasIconsFile()
        {
            var files = new string[]
                { "XAMLIconResources.xaml", "XAMLCursorIcons.xaml" };
            foreach (var file in files)
            {
                if (!File.Exists(Path.Combine(GulliverConfiguration.Instance.CanvasDeviceIconFilePath, file)))
                {
                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
                               $"Belridor.Gulliver.FloorPlan.Resources.XAMLIconFiles.{file}"))
                    {
                        using (var fileStream = new FileStream(
                                   $"{GulliverConfiguration.Instance.CanvasDeviceIconFilePath}\\{file}",
                                   FileMode.Create))
                        {
                            for (int i = 0; i < stream.Length; i++)
                                fileStream.WriteByte((byte)stream.ReadByte());
                            fileStream.Close();
                        }
                    }

                }
            }
        }
    }


    /// <summary>
    /// Returns null for a null parameter or for an image type other than custom or static. The
    /// parameter is cast to the type that matches its ControlImageType, so the two must agree.
    /// </summary>
    public CanvasImage? GetCanvasImage(IControlImageParam shapeImageParam)
    {
        CanvasImage? result = null;
        if (shapeImageParam != null)
        {
            switch (shapeImageParam.ControlImageType)
            {
                case ControlImageType.Custom:
                {
                    result = GetCustomCanvasImageBrush((IControlCustomImageParam)shapeImageParam);
                }

                    break;
                case ControlImageType.Static:
                {
                    result = GetCanvasImageFromBrush((ControlStaticImageParam)shapeImageParam);
                }

                    break;
            }
        }

        return result;
    }

    private CanvasImage? GetCustomCanvasImageBrush(IControlCustomImageParam customShapeImageParam)
    {
        CanvasImage? canvasImage = null;
        // Any custom type other than circle, rectangle or square gives null.
        switch (customShapeImageParam.ControlCustomImageType)
        {
            case ControlCustomImageType.Circle:
            {
                canvasImage = GetCustomCircleCanvasImageBrush(customShapeImageParam);
            }

                break;
            case ControlCustomImageType.Rectangle:
            {
                canvasImage = GetCustomRectangleCanvasImageBrush(customShapeImageParam);
            }

                break;
            case ControlCustomImageType.Square:
            {
                canvasImage = GetCustomSquareCanvasImageBrush(customShapeImageParam);
            }

                break;
        }

        return canvasImage;
    }

    private CanvasImage GetCustomCircleCanvasImageBrush(IControlCustomImageParam customShapeImageParam)
    {
        // The viewport is set to the bounds so that GetCanvasImageFromDrawingBrush records their
        // width and height as the icon's original size.
        var finalDrawingBrush = new DrawingBrush()
        {
            Viewport = customShapeImageParam.Bounds
        };

        var drawingGroup = new DrawingGroup();
        // Children draw in order: the fill first, the text over it, and the invisible frame last.
        // ColorCode is parsed by WPF's ColorConverter, which accepts colour names or hex codes
        // such as #FF0000.
        drawingGroup.Children.Add(new GeometryDrawing()
        {
            Brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(customShapeImageParam.ColorCode)),
            Geometry = new EllipseGeometry(customShapeImageParam.Bounds)
        });

        drawingGroup.Children.Add(GetCustomIconTextDrawingGroup(customShapeImageParam.Bounds, customShapeImageParam.Text));
        drawingGroup.Children.Add(GetBoundingFrame(customShapeImageParam));

        finalDrawingBrush.Drawing = drawingGroup;
        return GetCanvasImageFromDrawingBrush(finalDrawingBrush, "CustomCircleBrush");
    }

    private CanvasImage GetCustomRectangleCanvasImageBrush(IControlCustomImageParam customShapeImageParam)
    {
        var finalDrawingBrush = new DrawingBrush()
        {
            Viewport = customShapeImageParam.Bounds
        };

        var drawingGroup = new DrawingGroup();
        drawingGroup.Children.Add(new GeometryDrawing()
        {
            Brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(customShapeImageParam.ColorCode)),
            Geometry = new RectangleGeometry(customShapeImageParam.Bounds)
        });

        drawingGroup.Children.Add(GetCustomIconTextDrawingGroup(customShapeImageParam.Bounds, customShapeImageParam.Text));

        drawingGroup.Children.Add(GetBoundingFrame(customShapeImageParam));

        finalDrawingBrush.Drawing = drawingGroup;
        return GetCanvasImageFromDrawingBrush(finalDrawingBrush, "CustomRectangleBrush");
    }

    private CanvasImage GetCustomSquareCanvasImageBrush(IControlCustomImageParam customShapeImageParam)
    {
        var finalDrawingBrush = new DrawingBrush()
        {
            Viewport = customShapeImageParam.Bounds
        };
        var drawingGroup = new DrawingGroup();
        // The drawing is the same as the rectangle's, so the square's sides come entirely from
        // Bounds.
        drawingGroup.Children.Add(new GeometryDrawing()
        {
            Brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(customShapeImageParam.ColorCode)),
            Geometry = new RectangleGeometry(customShapeImageParam.Bounds)
        });
        drawingGroup.Children.Add(GetCustomIconTextDrawingGroup(customShapeImageParam.Bounds, customShapeImageParam.Text));
        drawingGroup.Children.Add(GetBoundingFrame(customShapeImageParam));
        finalDrawingBrush.Drawing = drawingGroup;
        return GetCanvasImageFromDrawingBrush(finalDrawingBrush, "CustomSqaureBrush");
    }

    /// <summary>
    /// Returns an empty group when the text is null or whitespace. The text is centred on a box the
    /// size of the bounds placed at the origin, by taking half the box minus half the text.
    /// Example: bounds of 40 by 20 and text of 16 by 10 start the text at (12, 5). Font and size
    /// come from the fixture rectangle configuration, and pixels per dip is fixed at 1.0.
    /// </summary>
    private DrawingGroup GetCustomIconTextDrawingGroup(Rect iconBounds, string textToDraw)
    {
        var fixtureRectConfiguration =
            Singleton<FloorPlanShapeConfigurationManager>.Instance.FixtureRectangleConfiguration;
        var drawingGroup = new DrawingGroup();
        if (!string.IsNullOrWhiteSpace(textToDraw))
        {
            using (var dc = drawingGroup.Open())
            {
                var formattedText = new FormattedText(
                    textToDraw,
                    System.Globalization.CultureInfo.CurrentUICulture,
                    FlowDirection.LeftToRight,
                    fixtureRectConfiguration.Font.Typeface,
                    fixtureRectConfiguration.Font.FontSize,
                    Brushes.White,
                    1.0);
                var fontSize = new Point(formattedText.Width / 2, formattedText.Height / 2);
                var desiredPosition = new Point(
                    iconBounds.Width / 2,
                    iconBounds.Height / 2);
                var textGeometry = formattedText.BuildGeometry(new Point(
                    desiredPosition.X - fontSize.X,
                    desiredPosition.Y - fontSize.Y));
                // The text is drawn as filled white geometry with no outline.
                dc.DrawGeometry(Brushes.White, null, textGeometry);
            }
        }

        return drawingGroup;
    }

    /// <summary>
    /// Builds a fully transparent rectangle over the bounds. It never shows, but it still counts
    /// toward the drawing's extent, which the uniform stretch later scales to fit. It carries the
    /// automation name BoundingFrame.
    /// </summary>
    private DrawingGroup GetBoundingFrame(IControlCustomImageParam customShapeImageParam)
    {
        DrawingGroup drawingGroup = new DrawingGroup() { Opacity = 0 };
        var geometryDrawing = new GeometryDrawing()
        {
            Brush = new SolidColorBrush(),
            Geometry = new RectangleGeometry(customShapeImageParam.Bounds)
        };
        AutomationProperties.SetName(geometryDrawing, "BoundingFrame");
        drawingGroup.Children.Add(geometryDrawing);
        return drawingGroup;
    }

    /// <summary>
    /// When the dictionary failed to load, returns null and logs it. A null parameter gives the
    /// No_Icon image, and so does a missing key when FallbackToDefaultImage is set. A missing key
    /// without that flag gives null.
    /// </summary>
    private CanvasImage GetCanvasImageFromBrush(ControlStaticImageParam shapeImageParam)
    {
        if (XAMLIconResources.Instance.ResourceDictionary == null)
        {
            Log.LogInformation(
                "XAMLIconProvider | GetCanvasImageFromBrush | ResourceDictionary for XAMLIconResources is null");
            return null;
        }

        if (shapeImageParam == null)
        {
            Log.LogInformation(
                "XAMLIconProvider | GetCanvasImageFromBrush | shapeImageParam is null so returning the undefined icon");
            return GetCanvasImage(NoIconKey);
        }

        var finalBrushKey = shapeImageParam.ResourceKey;
        if (shapeImageParam.FallbackToDefaultImage && !(XAMLIconResources.Instance.ResourceDictionary.Contains(finalBrushKey)))
            finalBrushKey = NoIconKey;

        return GetCanvasImage(finalBrushKey);
    }

    /// <summary>
    /// Only DrawingBrush and VisualBrush resources become images; a missing key, or a key holding
    /// anything else, gives null.
    /// </summary>
    private CanvasImage? GetCanvasImage(string brushKey)
    {
        CanvasImage? canvasImage = null;
        if (XAMLIconResources.Instance.ResourceDictionary.Contains(brushKey))
        {
            if (XAMLIconResources.Instance.ResourceDictionary[brushKey] is DrawingBrush drawingBrushFromDictionary)
                canvasImage = GetCanvasImageFromDrawingBrush(drawingBrushFromDictionary, brushKey);

            if (XAMLIconResources.Instance.ResourceDictionary[brushKey] is VisualBrush visualBrushFromDictionary)
                canvasImage = GetCanvasImageFromVisualBrush(visualBrushFromDictionary, brushKey);
        }

        return canvasImage;
    }

    /// <summary>
    /// Unlike GetCanvasImage, this returns the dictionary's own DrawingBrush object with its
    /// viewport as loaded. It gives null when the key is missing or holds another kind of resource.
    /// </summary>
    public DrawingBrush? GetResource(string brushKey)
    {
        DrawingBrush? canvasImage = null;
        if (XAMLIconResources.Instance.ResourceDictionary?.Contains(brushKey) == true)
        {
            canvasImage = XAMLIconResources.Instance.ResourceDictionary[brushKey] as DrawingBrush;
        }
        return canvasImage;
    }

    /// <summary>
    /// The viewport size is read before it is replaced, so a 40 by 20 viewport yields an original
    /// width of 40 and height of 20. Changes go to a clone because the dictionary's brush may be
    /// frozen and is reused by later lookups. A unit viewport relative to the bounding box, with
    /// uniform stretch, makes the brush fill whatever it paints while keeping its proportions.
    /// </summary>
    private CanvasImage GetCanvasImageFromDrawingBrush(DrawingBrush drawingBrush, string brushKey)
    {
        var originalWidth = drawingBrush.Viewport.Width;
        var originalHeight = drawingBrush.Viewport.Height;
        var brush = drawingBrush.Clone();
        brush.Viewport = new Rect(0, 0, 1, 1);
        brush.ViewportUnits = BrushMappingMode.RelativeToBoundingBox;
        brush.Stretch = Stretch.Uniform;
        if (brush.CanFreeze)
        {
            brush.Freeze();
        }

        return new CanvasImage(brushKey, brush, originalWidth, originalHeight);
    }

    /// <summary>
    /// Applies the same normalisation as for a DrawingBrush.
    /// </summary>
    private CanvasImage GetCanvasImageFromVisualBrush(VisualBrush visualBrush, string brushKey)
    {
        var originalWidth = visualBrush.Viewport.Width;
        var originalHeight = visualBrush.Viewport.Height;

        var brush = visualBrush.Clone();
        brush.Viewport = new Rect(0, 0, 1, 1);
        brush.ViewportUnits = BrushMappingMode.RelativeToBoundingBox;
        brush.Stretch = Stretch.Uniform;
        if (brush.CanFreeze)
        {
            brush.Freeze();
        }

        return new CanvasImage(brushKey, brush, originalWidth, originalHeight);
    }

    static ILogger<XAMLIconProvider> Log => BelridorLogging<XAMLIconProvider>.Log;
}
