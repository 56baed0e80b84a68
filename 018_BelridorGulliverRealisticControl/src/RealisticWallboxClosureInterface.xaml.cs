/*
 * Gives the wallbox closure interface its picture by handing one resource dictionary path to the
 * base class. The markup adds a Selected/NotSelected state group and a highlight rectangle, and
 * there is no logic here.
 */
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticWallboxClosureInterface.xaml
    /// </summary>
    public partial class RealisticWallboxClosureInterface : RealisticControlBase
    {
        /// <summary>
        /// Relative path, passed unchanged to the base constructor.
        /// </summary>
        private const string ResourceDictionaryName = "HWQ-WCI/HWQ-WCIResources.xaml";

        public RealisticWallboxClosureInterface() : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }
    }
}
