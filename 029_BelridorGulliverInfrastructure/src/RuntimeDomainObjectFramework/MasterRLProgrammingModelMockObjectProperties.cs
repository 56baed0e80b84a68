/*
 * Property ids for the master raise/lower programming model, held as UInt32 constants numbered
 * from 1 upward. Constants are compiled into every assembly that uses them, so changing a number
 * means rebuilding those callers as well.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// Inner class used to hold the Mock Object property ids for the various objects. This should be generated
    /// but until hivemind support is in place this class will have to be manually maintained. The parameter
    /// names are not needed and so are not kept here as part of the core.
    /// <br/>NOTE: Ids that are added here MUST also be added to the corresponding MasterRLProgrammingModelProperties.txt file 
    /// that is used by the designer.
    /// </summary>
    public static class MasterRLProgrammingModelMockObjectProperties
    {
        /// <summary>
        /// Numbering starts at 1 here and has no gaps, so the next id added takes 6.
        /// </summary>
        public const UInt32 ExtendedObjectID = 1;
        public const UInt32 RaiseLowerDirection = 2;
        public const UInt32 LedLogic = 3;
        public const UInt32 UseReverseLedLogic = 4;

        // Added in GUL 1.2 (June 2008)
        public const UInt32 LightingControlType = 5;
    }
}
