/*
 * Declared nowhere in the first commit; written from its caller: the names of model-view properties that a
 * view model compares a PropertyChanged name with (033's area model views raise "OccupancyGroupModelView").
 * Each member is the property's name. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class ModelPropertyNames
    {
        public const string OccupancyGroupModelView = "OccupancyGroupModelView";
    }
}
