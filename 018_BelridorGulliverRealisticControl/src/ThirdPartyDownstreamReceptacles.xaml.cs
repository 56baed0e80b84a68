/*
 * Provides the downstream receptacle control, whose template is an empty LayoutRoot grid. The
 * constructor only hands its resource dictionary path to the base class and calls
 * InitializeComponent.
 */
using System.Windows.Controls;
using System.Windows;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
using System.Windows.Media.Effects;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class ThirdPartyDownStreamReceptacles : RealisticControlBase
    {
        private const string ResourceDictionaryName = "ThirdPartyDownStreamReceptacles/ThirdPartyDownStreamReceptacleResources.xaml";
        
       
        #region **Constructor Methods**
        public ThirdPartyDownStreamReceptacles() : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }

        #endregion
    }
}
