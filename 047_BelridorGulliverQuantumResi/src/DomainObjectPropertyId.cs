/*
 * The names of domain-object properties that the fixture schedules set through SetProperty by name: each member's
 * text (ToString) is the property's name. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public enum DomainObjectPropertyId
    {
        LoadType
    }
}
