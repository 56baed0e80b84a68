/*
 * A realistic-control picture with no code-behind logic. Its drawing comes entirely from XAML and
 * the shared load wiring report resource dictionary.
 */
namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticControlCacharBulbulModule.xaml
    /// </summary>
    public sealed partial class RealisticControlCacharBulbulModule : RealisticControlBase
    {
        private const string ResourceDictionaryName = "LoadWiringConfiguration/RealisticLoadWiringReportResources.xaml";

        public RealisticControlCacharBulbulModule() : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }

    }
}
