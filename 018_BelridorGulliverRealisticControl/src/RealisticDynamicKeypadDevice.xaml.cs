/*
 * Non-programmable dynamic keypad picture: it passes the shared keypad resource dictionary path to
 * RealisticControlBase and then builds its XAML tree, adding no logic of its own.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls;

/// <summary>
/// Realistic Dynamic Keypad Non-Programmable
/// </summary>
public partial class RealisticDynamicKeypadDevice : RealisticControlBase
{
    /// <summary>
    /// Relative resource path handed to the base constructor; the programmable keypad uses the same
    /// one.
    /// </summary>
    private const string ResourceDictionaryName = "DynamicKeypad/DynamicKeypadResources.xaml";

    /// <summary>
    /// Initializes a new instance of the <see cref="RealisticDynamicKeypadDevice"/> class.
    /// </summary>
    public RealisticDynamicKeypadDevice() : base(ResourceDictionaryName)
    {
        InitializeComponent();
    }
}
