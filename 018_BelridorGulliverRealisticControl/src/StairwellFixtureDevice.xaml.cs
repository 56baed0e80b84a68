/*
 * Stairwell-fixture control whose only setup is passing its resource dictionary path to the base
 * constructor before loading its markup.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls;

public partial class StairwellFixtureDevice : RealisticControlBase
{
    private const string ResourceDictionaryName = "StairwellFixtureDevice/StairwellFixtureDeviceResources.xaml";
    public StairwellFixtureDevice() : base(ResourceDictionaryName)
    {
        InitializeComponent();
    }
}
