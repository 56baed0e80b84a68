/*
 * Lists the states a preset assignment can be in with respect to sharing: shared, not shared, or
 * shared but modified for a complimentary or a superset preset. It is a TypeSafeEnum whose only
 * instances are the four static readonly fields, and Values returns them as an array.
 */
using System.Linq;

using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This enum represents states associated with a preset assignment for shades & timeclock assignable objects
    /// </summary>
    public class PresetModificationInfoType : TypeSafeEnum
    {
        /// <summary>
        /// The private constructor means no instances can exist beyond the four static fields, so
        /// callers can compare them by reference.
        /// </summary>
        private PresetModificationInfoType()
        { }

        /// <summary>
        /// ToArray builds a new array on every read, so a caller that changes the returned array
        /// does not change the set of values.
        /// </summary>
        public static PresetModificationInfoType[] Values => GetValues<PresetModificationInfoType>().ToArray();

        #region Public & Internal Members

        /// <summary>
        /// This represents that the preset is shared
        /// </summary>
        public static readonly PresetModificationInfoType PresetIsShared = new PresetModificationInfoType();

        /// <summary>
        /// This represents that the preset is not shared
        /// </summary>
        public static readonly PresetModificationInfoType PresetIsNotShared = new PresetModificationInfoType();

        /// <summary>
        /// This represents that the preset is shared, but needs to be studious to remove the sharing
        /// </summary>
        public static readonly PresetModificationInfoType PresetModifiedForComplimentary = new PresetModificationInfoType();

        /// <summary>
        /// This represents that the preset is shared, but needs to be studious to remvoe the sharing/ remove the preset association
        /// </summary>
        public static readonly PresetModificationInfoType PresetModifiedForSuperset = new PresetModificationInfoType();

        #endregion
    }
}
