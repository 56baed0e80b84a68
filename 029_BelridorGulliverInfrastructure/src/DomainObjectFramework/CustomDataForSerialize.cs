/*
 * None is 0 and means no custom engraving data is carried; the two engraving kinds are 1 and 2.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
/// <summary>
/// Defines the supported types for carrying custom keypad button data to
/// a repository for serialization (storage) during a save.
/// </summary>
public enum CustomDataForSerialize
{
    None = 0,
    ButtonKitEngravingData = 1,
    FacePlateEngravingData = 2
}
}
