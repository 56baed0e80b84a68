/*
 * Extends ContextMenu with an OwnerControl property that holds any object a caller assigns.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay;

public class ProgrammingContextMenu : ContextMenu
{
    #region public Properties
    public object OwnerControl { get; set; }
    #endregion
}
