/*
 * The tabs of the equipment properties panel (EquipmentLocationPropertiesViewModel).
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    public enum PropertiesTabTypes
    {
        All,
        DeviceProperties,
        Appearance,
        Notes
    }
}
