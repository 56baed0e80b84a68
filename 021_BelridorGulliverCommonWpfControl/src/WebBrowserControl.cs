/*
 * Written from its caller (declared nowhere in the first commit): 018's MFEPopup.xaml holds one,
 * sized by the popup, beside its heading and close button. The plainest working form: a user
 * control showing WPF's web browser.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class WebBrowserControl : UserControl
    {
        public WebBrowserControl()
        {
            Content = new WebBrowser();
        }
    }
}
