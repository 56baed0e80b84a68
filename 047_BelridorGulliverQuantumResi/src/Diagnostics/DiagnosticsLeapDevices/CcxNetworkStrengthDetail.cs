/*
 * Defines four fixed network strength levels. Each level ties a theme brush resource key to name
 * and description string ids given by attributes. LegendColor resolves the brush through the
 * replaceable GetLegendColor function on every read, so the colour follows whatever resource the
 * application holds at that moment. It falls back to transparent when the resource is not a
 * SolidColorBrush.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsLeapDevices;

/// <summary>
/// Represents different network strength levels with associated legend colors and localized descriptions.
/// </summary>
/// <remarks>
/// This class implements a Type-Safe Enum pattern providing visual feedback for network connectivity quality.
/// Each strength level has a theme-specific color and a localized label for UI display.
/// </remarks>
public class CcxNetworkStrengthDetail : TypeSafeEnum
{
    #region Private Fields

    /// <summary>
    /// The WPF resource key name for the theme-specific color brush.
    /// </summary>
    private readonly string resourceName;

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets or sets the function that resolves the current theme's legend color.
    /// </summary>
    public Func<string, SolidColorBrush> GetLegendColor { get; set; } = GetLegendColorBasedOnResource;

    /// <summary>
    /// Gets the theme-specific legend color for this strength level.
    /// </summary>
    /// <returns>A <see cref="SolidColorBrush"/> representing the color for this network strength level in the current theme.</returns>
    public SolidColorBrush LegendColor => GetLegendColor(resourceName);

    #endregion    
    #region Private Methods

    /// <summary>
    /// FindResource searches the application resources and throws when the key is absent; a
    /// resource of another type gives null from the as-cast and becomes Transparent.
    /// </summary>
    private static SolidColorBrush GetLegendColorBasedOnResource(string resourceName) => Application.Current.FindResource(resourceName) as SolidColorBrush ?? Brushes.Transparent;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="CcxNetworkStrengthDetail"/> class.
    /// </summary>
    /// <param name="resourceName">The WPF resource key for the theme-specific color brush.</param>
    private CcxNetworkStrengthDetail(string resourceName)
    {
        // The constructor is private, so the four static instances below are the only values of
        // this type.
        this.resourceName = resourceName;
    }

    #endregion

    #region Type Safe Enum Instances

    /// <summary>
    /// The name and information texts come from the numeric string ids in these attributes, not
    /// from the field names.
    /// </summary>
    [I18NName(30560)]
    [I18NInformation(37492)]
    public static readonly CcxNetworkStrengthDetail Strong = new CcxNetworkStrengthDetail("CcxLinkStatusGoodBackgroundBrush");

    [I18NName(37497)]
    [I18NInformation(37493)]
    public static readonly CcxNetworkStrengthDetail Moderate = new CcxNetworkStrengthDetail("CcxLinkStatusOkayBackgroundBrush");

    [I18NName(30559)]
    [I18NInformation(37494)]
    public static readonly CcxNetworkStrengthDetail Weak = new CcxNetworkStrengthDetail("CcxLinkStatusPoorBackgroundBrush");

    /// <summary>
    /// Offlline has its own brush key, separate from the one used for the Weak level.
    /// </summary>
    [I18NName(1799)]
    [I18NInformation(37495)]
    public static readonly CcxNetworkStrengthDetail Offlline = new CcxNetworkStrengthDetail("CcxLinkStatusOfflineBackgroundBrush");

    #endregion
}
