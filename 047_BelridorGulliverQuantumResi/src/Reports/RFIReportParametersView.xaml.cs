/*
 * Code-behind for the RFI report parameters view: it stores the UIContext given at construction in
 * the control's resources under the key "UIContext", where the markup can reach it, and makes the
 * first click on a text box only give it focus.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Interaction logic for RFIReportParametersView.xaml
/// </summary>
public partial class RFIReportParametersView : UserControl, IView
{
    #region Constructor

    public RFIReportParametersView(UIContext uiContext)
    {
        InitializeComponent();

        UIContext = uiContext;
    }

    #endregion

    #region Public Properties

    public UIContext UIContext
    {
        get => Resources["UIContext"] as UIContext;
        private set => Resources["UIContext"] = value;
    }

    #endregion

    #region Private Methodss
    private void PART_TextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        var textBox = (TextBox)sender;

        // Setting Handled after taking focus stops this click from travelling on to the text box,
        // so the first click only focuses it and later clicks reach it as usual.
        if (!textBox.IsFocused)
        {
            textBox.Focus();
            e.Handled = true;
        }
    }
    #endregion
}
