/*
 * Represents one dimming curve attached to a project by linking a curve definition from the model
 * info to a persisted project object. Instances come from Create, which takes the definition
 * directly, or from FetchInternal, which returns a cached object, loads one row through
 * sel_DimCurve, or reads the current row of a caller's reader. InitializeFromDatabase fills the
 * fields and adds the object to the shared cache, so later fetches of the same id return that
 * instance. A loaded curve resolves its definition lazily from its stored curve id, and
 * WriteProperties persists the definition id with the parent, sort order and where-used id.
 */
using Belridor.Gulliver.Infrastructure;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public class DimCurve : ProjectDomainObjectBase
    {
        #region Protected variables

        /// <summary>
        /// Set by the constructor for curves built in code; it stays null for curves loaded from
        /// the database until DimCurveInfo resolves it.
        /// </summary>
        protected DimCurveDefinitionInfo dimCurveInfo = null;
        #endregion

        #region Private variables

        /// <summary>
        /// Definition id read from the WarmDimCurveId column. Only loaded curves set it, so a
        /// created curve keeps 0 and relies on dimCurveInfo instead.
        /// </summary>
        private uint dimCurveId;
        #endregion

        #region Constructor/Destructor
        private DimCurve()
        {
            ObjectType = ObjectType.WarmDimCurve;
        }

        protected DimCurve(DimCurveDefinitionInfo curveInfo, Project belridorParent) : base(ObjectType.WarmDimCurve, NameFromCurveId(curveInfo.Id), belridorParent)
        {
            this.dimCurveInfo = curveInfo;
        }
        #endregion

        #region Public Properties

        public DimCurveDefinitionInfo DimCurveInfo
        {
        	get
            {
                if (dimCurveInfo == null)
                {
                    // First throws InvalidOperationException when no definition has this id, so a
                    // stored id that is missing from the model info fails here on first access.
                    dimCurveInfo = ModelInfoController.GetController().DimCurveDefinitionInfos.First(x => x.Id == dimCurveId);
                }

                return dimCurveInfo;
            }
        }

        #endregion

        internal static DimCurve Create(DimCurveDefinitionInfo curveInfo, Project belridorParent)
        {
            if (belridorParent == null) throw new BelridorInvalidArgumentException(I18NStringKey.DomainObjects_Integration_Parent_Cannot_Be_Null);

            return new DimCurve(curveInfo, belridorParent);
        }

        internal static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.DomainObjects_Invalid_Reader_Argument, "reader");

            while (true)
            {
                // Reads every row of every result set, and each row is cached or reused by its
                // DimCurveObjectID.
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }

                if (!reader.NextResult())
                    break;
            }
        }

        public static DimCurve Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        internal static DimCurve CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetDimCurveObjectIdFromReader(reader), reader);
        }

        public static uint GetDimCurveObjectIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetNotNullUInt32("DimCurveObjectID");
        }

        private static DimCurve FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Ids registered with DeleteManager yield null even if the object is still cached or
            // stored.
            if (DeleteManager.IsContained(ObjectType.WarmDimCurve, id))
                return null;

            var dimCurve = Cache.GetCache().Get(ObjectType.WarmDimCurve, id) as DimCurve;

            if (dimCurve == null)
            {
                dimCurve = new DimCurve();

                // Without a caller's reader, one row is queried by id. A caller's reader must
                // already be positioned on the row to use.
                if (reader == null)
                {
                    using (IDBProvider dataManager = DataAccessManager.NewProjectProvider("sel_DimCurve"))
                    {
                        dataManager.Add("@InpDimCurveObjectID", id);
                        reader = dataManager.ExecuteReader();

                        if (reader.Read())
                        {
                            dimCurve.InitializeFromDatabase(reader);
                        }
                    }
                }
                else
                {
                    dimCurve.InitializeFromDatabase(reader);
                }

            }

            return ValidateAndReturn(dimCurve);
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // The caller's SuppressEvent value is saved and restored, so loading the fields raises
            // no change events and an outer suppression stays in force.
            bool priorSuppressEventValue = SuppressEvent;

            SuppressEvent = true;
            id = reader.GetNotNullUInt32("DimCurveObjectID");
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), Project.Fetch));
            sortOrder = reader.GetNotNullInt32("SortOrder");
            dimCurveId = reader.GetNotNullUInt32("WarmDimCurveId");
            name = NameFromCurveId(dimCurveId);
            uint whereUsedId =reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);
            MarkOld();
            xid = reader.GetString("Xid");

            // A row with a null Xid gets a newly generated Xid instead.
            if (xid == null)
            {
                generateXID(true);
            }
            SuppressEvent = priorSuppressEventValue;
            // The curve is added to the cache only after all fields are set, so a later cache hit
            // returns a filled curve.
            Cache.GetCache().Add(this);
        }

        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("DimCurveObjectID", Id);

            if (!IsDeleted)
            {
                writer.Write("ParentID", BelridorParent.Id);
                writer.Write("SortOrder", SortOrder);
                // Reading DimCurveInfo here resolves the definition if it is not loaded yet. A
                // deleted curve writes only its id.
                writer.Write("WarmDimCurveId", DimCurveInfo.Id);
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write("Xid", Xid);
            }
        }

        public override bool CanBeDeletedExternally()
        {
            // Reports false for every curve.
            return false;
        }

        protected override void DeleteDescendants() { }

        public static IEnumerable<DimCurve> FilterOutWarmDimCurve(IEnumerable<DimCurve> dimCurves)
        {
            // Filtering is lazy through Where, and DimCurveInfo is read again for each item when
            // the result is enumerated. Example: curves with definition ids {1, 4, 5} give {1, 5}.
            if (dimCurves?.Any(curve => curve.DimCurveInfo.Id == 4u) == true)
            {
                return dimCurves.Where(curve => curve.DimCurveInfo.Id != 4u);
            }
            return dimCurves ?? Array.Empty<DimCurve>();
        }

        private static string NameFromCurveId(uint warmDimCurveId)
        {
            // Ids that are not defined in WarmDimCurveName fall back to the member with value 0,
            // so a name is always produced.
            var curveIdEnum = (WarmDimCurveName) warmDimCurveId;

            if (!Enum.IsDefined(typeof(WarmDimCurveName), curveIdEnum))
                curveIdEnum = (WarmDimCurveName) 0;

            return BelridorEnum.GetValueString(curveIdEnum);
        }
    }
}
