/*
 * Hosts a generic third-party device picture: passes its resource dictionary path to the base
 * constructor, then builds the template.
 */
using System.Windows;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticThirdPartyDevice : RealisticControlBase
    {
        private const string ResourceDictionaryName = "ThirdPartyDevice/ThirdPartyDeviceResources.xaml";        
        public RealisticThirdPartyDevice() : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }
    }
}
