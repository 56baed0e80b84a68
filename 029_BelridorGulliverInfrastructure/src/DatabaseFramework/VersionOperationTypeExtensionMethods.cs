/*
 * Extension methods on the VersionOperationTypes flags enum. They read a value's Description
 * attribute, decide whether a single value counts as a milestone, and split a combined value into
 * the declared values it contains. GetDescription and GetAllVersionOperationTypes work from the
 * enum's declared fields, so a new member is picked up by them automatically, but IsMilestone
 * picks it up only if it is added to the switch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    public static class VersionOperationTypeExtensionMethods
    {
        /// <summary>
        /// Extension method based on the DescriptionAttribute set on the enum value
        /// </summary>        
        /// <returns> Returns Description string, null if the enum is not set with DescriptionAttribute</returns>
        public static string GetDescription(this VersionOperationTypes operationType)
        {
            // Looks up the field named by ToString, so it suits single declared members. It
            // returns the first DescriptionAttribute found.
            DescriptionAttribute[] descpAttributes = operationType.GetType().GetField(operationType.ToString())
                                .GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];

            if (!descpAttributes.Any())
            {
                return null;
            }

            return descpAttributes[0].Description;
        }


        /// <summary>
        /// Gets s consolidated list of storable Versions. We do not store None, All, VersionWithoutMilestone 
        /// because those are just combination of other enums
        /// </summary>
        /// <param name="versionOperationType"></param>
        /// <returns></returns>
        public static bool IsMilestone(this VersionOperationTypes versionOperationType)
        {
            // Only these single values return true. Combined flags and None match no case and
            // return false.
            switch (versionOperationType)
            {
                case VersionOperationTypes.Conversion:
                case VersionOperationTypes.Activated:
                case VersionOperationTypes.Transferred:
                case VersionOperationTypes.MigratedToAthena:
                case VersionOperationTypes.MoveSystemCluster:
                case VersionOperationTypes.ImportLocalFile:
                case VersionOperationTypes.RenamedProject:
                case VersionOperationTypes.PlaceNameConflictMoved:
                case VersionOperationTypes.SaveWithNotes:
                case VersionOperationTypes.SavePlaceXid:
                case VersionOperationTypes.MigrateToBelridorConnect:
                case VersionOperationTypes.MigrateToServerMode:                    
                    return true;
            }

            return false;
        }

        public static List<VersionOperationTypes> GetAllVersionOperationTypes(this VersionOperationTypes versionOperationType)
        {
            List<VersionOperationTypes> retVal = new List<VersionOperationTypes>();
            VersionOperationTypes[] allVersionType = (VersionOperationTypes[])Enum.GetValues(typeof(VersionOperationTypes));
            // Keeps every declared value whose bits are all set in the input. None is removed
            // because HasFlag with a zero value is always true. Example: Conversion | Activated
            // yields Conversion and Activated, plus any declared combination whose bits are all
            // among them, in Enum.GetValues order.
            retVal.AddRange(
                allVersionType.AsEnumerable().Where(flag => versionOperationType.HasFlag(flag))
                .Except(new List<VersionOperationTypes>() { VersionOperationTypes.None })
                .Select(flag => flag)
                );
            return retVal;
        }
    }
}
