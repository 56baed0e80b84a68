using System.Windows.Input;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    ///     Open the context menu for the sender.
    /// </summary>
    public delegate bool OpenContextMenuDelegate(object sender, MouseButtonEventArgs e);
}
