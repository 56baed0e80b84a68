/*
 * Replaces a power panel's legacy interface with a QS interface on the given enclosure.
 */
namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This interface provides the replacement of legacy panel interfaces.
    /// </summary>
    public interface ILegacyPanelInterfaceStrategy
    {
        void ReplacePowerPanelInterfaceWithQSInterface(EnclosureModelView panel);
    }
}
