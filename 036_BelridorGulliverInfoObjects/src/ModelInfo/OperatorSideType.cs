/*
 * Operator side of an item, with NA = 0 as the default.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum OperatorSideType
    {
        NA = 0,
        Left = 1,
        Right = 2,
        // members named by 007, written here; numbers not in the first commit
        Outside = 3,
        NotApplicable = 4,
        Default = 5,
        // named by 033, written here; numbers not in the first commit
        Any = 6,
        // named by 020 (the floor plan), written here; numbers not in the first commit
        MOTORISED = 7,
        UNDEFINED = 8,
    }
}
