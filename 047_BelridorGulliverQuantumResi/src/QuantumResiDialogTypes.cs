/*
 * Written from its callers (the floor plan's device palette): the names of the dialogs a view model prepares by
 * name (PrepareDialog(QuantumResiDialogTypes.X.ToString())); each member is the name the dialog is registered under
 * as a popup (CanvasContentViewComposer, the floor-plan compatible content composers, the palette warning view).
 */
namespace Belridor.Gulliver.QuantumResi
{
    public enum QuantumResiDialogTypes
    {
        PalleteWarningView,
        EditToolBoxView,
        DeleteModuleConfirmationPopupView,
    }
}
