/*
 * Represents a cable product with its type, length, colour and annotation.
 * CreateNewIfNotInCacheElseReturnCachedVersion turns rows into objects, reusing cached instances
 * per CableInfoId. Fetch and GetOblaniaCableInfo search the controller's OblaniaCableInfos list
 * instead of querying. GetOblaniaCableInfo picks a cable by exact type, length and colour instance.
 */
using System;
using System.Linq;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// ModelInfo object to represent Oblania Path cables.
    /// </summary>
    public class OblaniaCableInfo : ModelInfoComponentObjectBase
    {
        #region Private Variables

        /// <summary>
        /// Fetched once when the class is first used, and supplied as the colour whenever a
        /// non-RA2_Power lookup passes no colour.
        /// </summary>
        private static ColorInfo defaultCableColor = ColorInfo.Fetch(1);

        #endregion // Private Variables

        #region Properties

        /// <summary>
        /// Type of the Oblania cable.
        /// </summary>
        public OblaniaCableType CableType { get; private set; }

        /// <summary>
        /// Length of the Oblania cable.
        /// </summary>
        public uint CableLength { get; private set; }

        /// <summary>
        /// The color of the Oblania cable.
        /// </summary>
        public ColorInfo CableColor { get; private set; }

        /// <summary>
        /// Any annotations pertaining to the particular version of the product.
        /// </summary>
        public string Annotation { get; private set; }

        #endregion // Properties

        #region Constructor

        private OblaniaCableInfo()
            : base(ModelInfoObjectType.OblaniaCableInfo)
        {
            
        }

        #endregion // Constructor

        internal static OblaniaCableInfo CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            OblaniaCableInfo infoObj = (OblaniaCableInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(
                    ModelInfoObjectType.OblaniaCableInfo,
                    reader.GetNotNullUInt32("CableInfoId"));

            if (infoObj == null)
            {
                infoObj = new OblaniaCableInfo();
                infoObj.InitializeFromDatabase(reader);
                ModelInfoController.GetController().ModelInfoObjectCache.Add(infoObj);
            }

            return infoObj;
        }

        internal static OblaniaCableInfo Fetch(uint id)
        {
            return ModelInfoController.GetController().OblaniaCableInfos.FirstOrDefault(c => c.Id == id);
        }

        public static OblaniaCableInfo GetOblaniaCableInfo(OblaniaCableType oblaniaCableType, double length, ColorInfo colorInfo = null)
        {
            // RA2_Power keeps a null colour, so such a lookup matches only power cables stored
            // without a ColorInfoId.
            if (colorInfo == null && oblaniaCableType != OblaniaCableType.RA2_Power)
            {
                colorInfo = defaultCableColor;
            }
            // Length is compared for exact equality against the stored uint, so 3.0 matches a
            // length of 3 but 3.5 matches nothing. Colours match only when they are the same
            // object reference. The first hit in list order is returned, or null if there is none.
            return ModelInfoController.GetController().OblaniaCableInfos.FirstOrDefault(cableInfo =>
                cableInfo.CableLength == length &&
                cableInfo.CableType == oblaniaCableType &&
                (object)cableInfo.CableColor == (object)colorInfo);
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("CableInfoId");
            // A null ModelInfoId becomes 0 through GetValueOrDefault.
            SetModelInfo(reader.GetUInt32("ModelInfoId").GetValueOrDefault());
            CableType = (OblaniaCableType)reader.GetNotNullInt32("OblaniaCableType");
            CableLength = reader.GetNotNullUInt32("CableLength");
            var cableInfoId = reader.GetUInt32("ColorInfoId");
            // A missing ColorInfoId leaves CableColor null rather than using the default colour.
            CableColor = cableInfoId.HasValue ? ColorInfo.Fetch(cableInfoId.Value) : null;

            Annotation = reader.GetString("Annotation");
        }
    }
}
