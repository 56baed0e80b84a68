/*
 * Written for the build (FadingWindowBehavior is partial and calls it; the first commit lacks it):
 * when the window has faded out it is closed, as nothing can be seen of it any more.
 */
using System.Windows;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public partial class FadingWindowBehavior
    {
        private void OnFadingOutAnimationCompleted(object sender, EventArgs e)
        {
            AssociatedObject?.Close();
        }
    }
}
