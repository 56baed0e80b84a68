/*
 * Orders DALI emergency test groups by how many switch-leg controllers each has assigned, fewest
 * first, and breaks ties by TestGroupNumber. For example, a group with 2 controllers sorts before
 * one with 5, and two groups with 3 fall back to their numbers.
 */
using Belridor.Gulliver.Infrastructure;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Uses the TestGroup comparsion logic to sort the existing testGroups.
    /// </summary>
    internal class DaliEmergencyTestGroupComparer : IComparer<DaliEmergencyTestGroup>
    {
        public int Compare(DaliEmergencyTestGroup x, DaliEmergencyTestGroup y)
        {
            int returnValue = x.GetAssignedSwitchLegControllers().Count.CompareTo(y.GetAssignedSwitchLegControllers().Count);
            if (returnValue == 0)
            {
                return x.TestGroupNumber.CompareTo(y.TestGroupNumber);
            }
            return returnValue;
        }
    }
}
