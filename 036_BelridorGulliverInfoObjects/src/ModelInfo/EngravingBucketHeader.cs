/*
 * Looks up the bucket header code for a faceplate from two model tables. Each table is loaded on
 * first use and then kept in a static list. GetBucketHeader first matches face-plate style, finish
 * and gang to get a header and its info id, then lets the color-info table override that header
 * for the same info id and color, and finally adds the engraved suffix when needed. Both lazy
 * properties use double-checked locking on one shared lock object.
 */
using System.Linq;
using System.Collections.Generic;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class EngravingBucketHeader
    {
        /// <summary>
        /// Null until first read. The getter replaces it once with a complete list, and nothing
        /// modifies that list afterwards.
        /// </summary>
        private static List<BucketHeaderParameters> listOfFacePlateStyleToBucketHeaderMap;
        private static List<BucketHeaderParameters> listOfColorInfoToBucketHeaderMap;
        private const string suffixForEngravedFaceplate = "-E";
        private EngravingBucketHeader()
        {
        }

        private static List<BucketHeaderParameters> ListOfFacePlateStyleToBucketHeaderMap
        {
            get
            {
                if (listOfFacePlateStyleToBucketHeaderMap == null)
                {
                    // The second null check inside the lock stops a thread that waited on the lock
                    // from querying the database again after another thread has already filled the
                    // list.
                    lock (syncLock)
                    {
                        if (listOfFacePlateStyleToBucketHeaderMap == null)
                        {
                            var holder = new List<BucketHeaderParameters>();

                            using (var dbProvider = Belridor.Gulliver.Infrastructure.DatabaseFramework.DataAccessManager.NewModelInfoProvider("SEL_BUCKETHEADERINFO", true))
                            {
                                var reader = dbProvider.ExecuteReader();

                                while (reader.Read())
                                {
                                    uint bucketHeaderInfoId = reader.GetNotNullUInt32("BucketHeraderInfoId");
                                    uint facePlateStyleId = reader.GetNotNullUInt32("FacePlateStyleid");
                                    uint colorFinishId = reader.GetNotNullUInt32("ColorFinishid");
                                    uint gang = reader.GetNotNullUInt32("Gang");
                                    string bucketHeader = reader.GetNotNullString("BUCKETHEADER");
                                    holder.Add(GetBucketHeaderParameters(bucketHeaderInfoId, facePlateStyleId, colorFinishId, gang, bucketHeader));
                                }
                            }
                            // Assigned only after the reader is drained, so threads checking
                            // outside the lock never see a half-filled list.
                            listOfFacePlateStyleToBucketHeaderMap = holder;
                        }
                    }
                }
                return listOfFacePlateStyleToBucketHeaderMap;
            }
        }

        private static List<BucketHeaderParameters> ListOfColorInfoToBucketHeaderMap
        {
            get
            {
                if (listOfColorInfoToBucketHeaderMap == null)
                {
                    lock (syncLock)
                    {
                        if (listOfColorInfoToBucketHeaderMap == null)
                        {
                            var holder = new List<BucketHeaderParameters>();

                            using (var dbProvider = Belridor.Gulliver.Infrastructure.DatabaseFramework.DataAccessManager.NewModelInfoProvider("SEL_BUCKETHEADERColorInfoMap", true))
                            {
                                var reader = dbProvider.ExecuteReader();

                                while (reader.Read())
                                {
                                    uint bucketHeaderInfoId = reader.GetNotNullUInt32("BUCKETHEADERINFOID");
                                    uint colorInfoId = reader.GetNotNullUInt32("COLORINFOID");
                                    uint gang = reader.GetNotNullUInt32("Gang");
                                    string bucketHeader = reader.GetNotNullString("BUCKETHEADER");
                                    holder.Add(GetBucketHeaderParameters(bucketHeaderInfoId, colorInfoId, gang, bucketHeader));
                                }
                            }
                            listOfColorInfoToBucketHeaderMap = holder;
                        }
                    }
                }

                return listOfColorInfoToBucketHeaderMap;
            }
        }

        public static string GetBucketHeader(int facePlateStyleId, int colorFinishId, uint colorInfoID, int gang, bool isfaceplateEngraved)
        {
            string bucketheader = string.Empty;
            // A finish id of 1 with no engraving returns an empty string without loading either
            // table. Any other finish id, or an engraved plate, goes on to the lookup.
            if (colorFinishId != 1 || isfaceplateEngraved)
            {
                uint bucketHeaderInfoID;
                // The int arguments are compared with uint fields, so a negative id never matches.
                // If several rows match all three values, the first one in load order wins.
                var bucketHeaderParamValue = ListOfFacePlateStyleToBucketHeaderMap.FirstOrDefault(item => item.FacePlateStyleId == facePlateStyleId && item.ColorFinishId == colorFinishId && item.Gang == gang);
                if (bucketHeaderParamValue != null)
                {
                    bucketHeaderInfoID = bucketHeaderParamValue.BucketHeaderInfoID;
                    bucketheader = bucketHeaderParamValue.BucketHeader;
                    // An empty header from the face-plate table stays empty and is never replaced
                    // by a color-specific header.
                    if (!string.IsNullOrEmpty(bucketheader))
                    {
                        // A color row with the same info id replaces the header, and ?? keeps the
                        // face-plate header when there is none. For example, header H with info id
                        // 7 and no color row for colorInfoID 3 stays H, and becomes H-E when the
                        // plate is engraved.
                        bucketheader = ListOfColorInfoToBucketHeaderMap.Where(item => item.BucketHeaderInfoID == bucketHeaderInfoID && item.colorInfoID == colorInfoID)
                                        .Select(item => item.BucketHeader).FirstOrDefault() ?? bucketheader;
                    }
                    // Runs only when a face-plate row matched, so an engraved plate with no
                    // matching row gets an empty string rather than a bare suffix.
                    bucketheader = string.Format("{0}{1}", bucketheader, isfaceplateEngraved ? suffixForEngravedFaceplate : string.Empty);
                }
            }
            return bucketheader;
        }

        private static BucketHeaderParameters GetBucketHeaderParameters(uint bucketHeaderInfoId, uint facePlateStyleId, uint colorFinishID, uint gang, string bucketHeader)
        {
            return new BucketHeaderParameters
            {
                BucketHeaderInfoID = bucketHeaderInfoId,
                FacePlateStyleId = facePlateStyleId,
                ColorFinishId = colorFinishID,
                Gang = gang,
                BucketHeader = bucketHeader
            };
        }

        /// <summary>
        /// Leaves FacePlateStyleId and ColorFinishId at zero, because color rows are matched only
        /// by info id and color.
        /// </summary>
        private static BucketHeaderParameters GetBucketHeaderParameters(uint bucketHeaderInfoId, uint ColorInfoID, uint gang, string bucketHeader)
        {
            return new BucketHeaderParameters
            {
                BucketHeaderInfoID = bucketHeaderInfoId,
                colorInfoID = ColorInfoID,
                Gang = gang,
                BucketHeader = bucketHeader
            };
        }

        /// <summary>
        /// Shared by both lazy getters, so the first load of one table blocks the first load of the
        /// other.
        /// </summary>
        private static readonly object syncLock = new object();
    }

    /// <summary>
    /// One shape for both kinds of row. Face-plate entries leave colorInfoID at 0, and color
    /// entries leave the style and finish ids at 0.
    /// </summary>
    public class BucketHeaderParameters
    {
        public uint BucketHeaderInfoID;
        public uint FacePlateStyleId;
        public uint ColorFinishId;
        public uint colorInfoID;
        public uint Gang;
        public string BucketHeader;
    }
}
