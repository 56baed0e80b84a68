/*
 * Code-behind for two WPF help panels about venetian blind tilt. VenetianCustomLimitsHelp only
 * loads its XAML. VenetianHorizontalReferenceHelp exposes dependency properties its XAML can bind
 * to, plus a help text chosen by shade type. HelpText is a plain getter recomputed on every read;
 * nothing here raises a change notification for it when SelectedShadeType changes.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Common
{
    using System.Windows;
    using System.Windows.Controls;

    
    public partial class VenetianCustomLimitsHelp : UserControl
    {
        public VenetianCustomLimitsHelp()
        {
            InitializeComponent();
        }
    }

    public partial class VenetianHorizontalReferenceHelp : UserControl
    {
        public string BlindMaximumText
        {
            get { return (string)GetValue(BlindMaximumTextProperty); }
            set { SetValue(BlindMaximumTextProperty, value); }
        }

        public Visibility CustomLimitTextBlockVisiblity
        {
            get { return (Visibility)GetValue(CustomLimitTextBlockVisiblityProperty); }
            set { SetValue(CustomLimitTextBlockVisiblityProperty, value); }
        }

        public ShadeType SelectedShadeType 
        {
            get { return (ShadeType)GetValue(SelectedShadeTypeProperty); }
            set { SetValue(SelectedShadeTypeProperty, value); }
        }

        public string HelpText
        {
            get
            {
                // DualVenetianShade gets the complete-tilt help, and every other shade type gets
                // the horizontal-tilt help.
                return SelectedShadeType == ShadeType.DualVenetianShade ?
                 VisualIdManager.GetManager().GetString(I18NStringKey.GL_VENETIAN_COMPLETE_TILT_HELP)
                    : VisualIdManager.GetManager().GetString(I18NStringKey.GL_VENETIAN_HORIZONTAL_TILT_HELP);
            }
        }

        public VenetianHorizontalReferenceHelp()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The English sentence is only the default, used until a binding or caller sets another
        /// value.
        /// </summary>
        public static readonly DependencyProperty BlindMaximumTextProperty =
            DependencyProperty.Register("BlindMaximumText", typeof(string), 
            typeof(VenetianHorizontalReferenceHelp), 
            new FrameworkPropertyMetadata("The blinds will automatically determine 0% and 100% tilt limits offering maximum tilt range while maintaining alignment."));

        /// <summary>
        /// Visible by default, so the custom-limit text shows unless a caller hides it.
        /// </summary>
        public static readonly DependencyProperty CustomLimitTextBlockVisiblityProperty =
            DependencyProperty.Register("CustomLimitTextBlockVisiblity", typeof(Visibility), typeof(VenetianHorizontalReferenceHelp), new FrameworkPropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Defaults to VenetianShade, so HelpText returns the horizontal-tilt help until another
        /// type is set.
        /// </summary>
        public static readonly DependencyProperty SelectedShadeTypeProperty =
            DependencyProperty.Register("SelectedShadeType", typeof(ShadeType), 
                typeof(VenetianHorizontalReferenceHelp), 
                new FrameworkPropertyMetadata(ShadeType.VenetianShade));
    }
}
