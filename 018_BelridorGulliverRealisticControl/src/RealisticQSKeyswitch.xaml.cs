/*
 * Builds the plain key switch picture by passing its resource dictionary path to the base
 * constructor and loading the XAML. Unlike the programmable switch, it has no selectable positions
 * and reports nothing.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticQSKeyswitch.xaml
    /// </summary>
    public partial class RealisticQSKeyswitch
    {
        private const string ResourceDictionaryName = "QSKeyswitches/QSKeyswitchesResources.xaml";

        public RealisticQSKeyswitch() : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }
    }
}
