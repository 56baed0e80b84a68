/*
 * Written here (not in the first commit): one warning the canvas shows for a device template or
 * smart lamp, written from its implementers and CanvasWarningViewModel, which dismisses them all.
 */
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public interface IDevicePaletteViewWarningViewData
    {
        bool? ShowWarning { get; }

        string WarningMessage { get; }

        void DismissWarning();
    }
}
