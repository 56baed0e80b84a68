/*
 * Builds the Oblania power supply control by passing its resource dictionary path to the base
 * constructor and then loading its XAML.
 */
#nullable disable
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticKitKatPowerSupply.xaml
    /// </summary>
    public partial class RealisticKitKatPowerSupply : RealisticControlBase
    {
        private const string ResourceDictionaryName = "Oblania/OblaniaResources.xaml";

        /// <summary>
        /// C# runs the base constructor first, so the base class already has the path when
        /// InitializeComponent builds the element tree.
        /// </summary>
        public RealisticKitKatPowerSupply() : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }
    }
}
