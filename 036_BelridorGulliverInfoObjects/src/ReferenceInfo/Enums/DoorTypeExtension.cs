/*
 * Lists the door types treated as valid: EntryExit and NonEntry only. Every get returns a new
 * list, so callers may change it freely.
 */
using System.Collections;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums
{
    public static class DoorTypeExtension
    {
        public static IEnumerable<DoorType> AllValidDoorTypes
        {
            get
            {
                return new List<DoorType> { DoorType.EntryExit, DoorType.NonEntry };
            }
        }
    }
}
