/*
 * Draws a plain in-line device from a resource dictionary named for the base class. The markup
 * adds selection states and a highlight over the device rectangle.
 */
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.ModelViews;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticInLineDevice.xaml
    /// </summary>
    public partial class RealisticInLineDevice : RealisticControlBase
    {
        /// <summary>
        /// This is the same dictionary the programmable in-line device uses.
        /// </summary>
        private const string ResourceDictionaryName = "InLineDevice/InLineDeviceResource.xaml";
        public RealisticInLineDevice() : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }
    }
}
