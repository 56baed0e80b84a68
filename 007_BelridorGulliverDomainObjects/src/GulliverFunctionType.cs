/*
 * Written here from its one caller, AreaTemplate.SequenceOfOperation's summary of the secured-access functions: the ids of
 * the standalone QS template button group infos (036's catalogue rows) of the functions it names. The catalogue is not
 * in the first commit, so the numbers are inferred: they follow the highest id 036 names (167, the "other" function).
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Catalogue ids of the secured-access functions a keypad can be set to run.
    /// </summary>
    public enum GulliverFunctionType
    {
        Occupancy = 168,
        RaiseAll = 169,
        Release = 170,
        Vacancy = 171,
        Raise = 172,
        Lower = 173,
        LowerAll = 174,
        Partition0 = 175,
        Partition1 = 176,
        Partition2 = 177,
        PartitionToggle = 178,
    }
}
