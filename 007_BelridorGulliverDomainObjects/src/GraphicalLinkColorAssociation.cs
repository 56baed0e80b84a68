/*
 * Gives a link its display colour and saves that choice in the project database. When the
 * association is built for a link, SetLinkColorInfo picks the colour. Ballast links take the
 * colour least used among all ballast links. SmartLink, ClearConnect and LumaCrestGateway links
 * take the least used colour among links of the same type, except that a ClearConnect link with a
 * channel takes the colour its channel maps to. Loading goes through FetchInternal, which checks
 * the delete list and the shared cache before reading a row. WriteProperties writes the same
 * columns that InitializeFromDatabase reads.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public class GraphicalLinkColorAssociation : ProjectDomainObjectBase
    {
        private LinkColorInfo linkColorInfo;
        /// <summary>
        /// The setter routes through SetPropertyInternal, so business-rule prevalidation and change
        /// notification apply. Loading from the database assigns the backing field directly, so no
        /// change is raised and nothing is marked dirty.
        /// </summary>
        public LinkColorInfo LinkColorInfo
        {
            get
            {
                return linkColorInfo;
            }
            set
            {
                this.SetPropertyInternal("LinkColorInfo", value);
            }
        }
        #region Constructors

        /// <summary>
        /// Parameterless form used only by FetchInternal, whose InitializeFromDatabase call then
        /// fills every field.
        /// </summary>
        private GraphicalLinkColorAssociation()
        {
            ObjectType = ObjectType.GraphicalLinkColorAssociation;
        }

        /// <summary>
        /// The base constructor must run first, because SetLinkColorInfo reads BelridorParent as a
        /// Link.
        /// </summary>
        private GraphicalLinkColorAssociation(string name, Link belridorParent)
            : base(ObjectType.GraphicalLinkColorAssociation, name, belridorParent)
        {
            SetLinkColorInfo();
        }

        internal static GraphicalLinkColorAssociation Create(string name, Link belridorParent)
        {
            return new GraphicalLinkColorAssociation(name, belridorParent);
        }
        #endregion

        /// <summary>
        /// Does nothing when a colour is already set. A link type outside the four branches leaves
        /// the colour null.
        /// </summary>
        private void SetLinkColorInfo()
        {
            if (LinkColorInfo == null)
            {
                Link link = (Link)this.BelridorParent;
               LinkColorInfo linkColorInfo = null;

                if (link.LinkInfo.LinkType.IsLinkTypeBallast())
                {
                    // This query is deferred, so the Count inside OrderBy walks every project link
                    // again for each candidate colour.
                    IEnumerable<GraphicalLinkColorAssociation> allGraphicalLinkColorAssociations =
                        Project.Fetch()
                        .GetRootAreaParent().GetLinks()
                        .Where(lnk => lnk.LinkInfo.LinkType.IsLinkTypeBallast() && lnk.AssociatedGraphicalLinkColorAssociation != null)
                        .Select(link => link.AssociatedGraphicalLinkColorAssociation);

                    // Counts how many ballast associations use each colour, and First takes the
                    // lowest count. OrderBy is stable, so ties go to the colour that comes first
                    // in LinkColorInfos. Example: counts of 2, 0, 0 for colours c1, c2, c3 give
                    // c2.
                    linkColorInfo = ModelInfoController.GetController()
                        .LinkColorInfos.OrderBy(gColorInfo => allGraphicalLinkColorAssociations.Count(glca => glca.LinkColorInfo.Equals(gColorInfo)))
                        .First();
                }
                else if (link.LinkInfo.LinkType == LinkType.SmartLink)
                {
                    linkColorInfo = GetColorInfoForGivenLinkType(LinkType.SmartLink);
                }
                else if (link.LinkInfo.LinkType == LinkType.ClearConnect)
                {
                    if (((PegasusLink)link).Channel.HasValue)
                    {
                        // ClearConnectTypeX
                        uint linkColorInfoId = RFChannelInfoDataProvider.GetProvider().GetClearConnectTypeXChannelColorInfoId(((PegasusLink)link).Channel.Value);
                        // The colour comes from the channel, not from usage counts. First throws
                        // if no colour has the id that the provider returned.
                        linkColorInfo = ModelInfoController.GetController().LinkColorInfos.First(gColorInfo => gColorInfo.Id == linkColorInfoId);
                    }
                    else
                    {
                        //ClearConnect
                        linkColorInfo = GetColorInfoForGivenLinkType(LinkType.ClearConnect);
                    }
                }
                else if (link.LinkInfo.LinkType == LinkType.LumaCrestGateway)
                {
                    linkColorInfo = GetColorInfoForGivenLinkType(LinkType.LumaCrestGateway);
                }
                LinkColorInfo = linkColorInfo;
            }
        }

        /// <summary>
        /// Same least-used rule as the ballast branch, but it counts only links of the given type.
        /// The list is reversed before the stable sort, so ties go to the last colour in
        /// LinkColorInfos. Example: counts of 0, 1, 0 for c1, c2, c3 give c3.
        /// </summary>
        private LinkColorInfo GetColorInfoForGivenLinkType(LinkType linkType)
        {
            IEnumerable<GraphicalLinkColorAssociation> allGraphicalLinkColorAssociations =
                            Project.Fetch()
                            .GetRootAreaParent().GetLinks()
                            .Where(lnk => ((Link)lnk).LinkInfo.LinkType == linkType && ((Link)lnk).AssociatedGraphicalLinkColorAssociation != null)
                            .Select(link => link.AssociatedGraphicalLinkColorAssociation);

            return ModelInfoController.GetController()
            .LinkColorInfos.Reverse().OrderBy(gColorInfo => allGraphicalLinkColorAssociations.Count(glca => glca.LinkColorInfo.Equals(gColorInfo)))
            .First();
        }

        /// <summary>
        /// Clears the backing field directly, without a change event, so that the null check in
        /// SetLinkColorInfo passes. Any non-null colour it then picks differs from null, so it is
        /// raised and marked dirty.
        /// </summary>
        internal void ResetLinkColorInfo()
        {
            linkColorInfo = null;
            SetLinkColorInfo();
        }

        #region When Constructing From DB

        /// <summary>
        /// Drains every row of every result set. Each row goes through the cache, so objects that
        /// are already loaded are not built again.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.INV_ARG_EXCEPTION_MSG, "reader");

            // NextResult moves to the next result set. The loop ends when there are no more.
            while (true)
            {
                while (reader.Read())
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                if (!reader.NextResult()) break;
            }
        }

        #endregion

        #region override methods

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Prevalidation runs before the switch, so it also covers properties handled by the
            // base class.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            switch (propertyName)
            {
                case "LinkColorInfo":
                    object previousLinkColorInfo = linkColorInfo;
                    var newLinkColorInfo = ((LinkColorInfo)propertyValue);
                    // Change notification and the dirty mark happen only when the value differs.
                    // The previous value is returned either way.
                    if (linkColorInfo != newLinkColorInfo)
                    {
                        linkColorInfo = newLinkColorInfo;
                        RaisePropertyChangeAndMarkDirty("LinkColorInfo");
                    }
                    return previousLinkColorInfo;

                default:
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }
        }
        #endregion

        #region fetch logic
        internal static GraphicalLinkColorAssociation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetGraphicalLinkColorAssociationIdFromReader(reader), reader);
        }

        internal static GraphicalLinkColorAssociation Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// A deleted object writes only its Id. Every other column is written only while the object
        /// is live.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", Id);
            if (!IsDeleted)
            {
                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("ParentID", BelridorParent.Id);
                const ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", SortOrder);
                writer.Write("Name", Name);
                // The colour id is stored as one byte, and InitializeFromDatabase reads it back
                // with GetByte.
                writer.Write("LinkColorInfoID", (byte)LinkColorInfo.Id);
                writer.Write("WhereUsedId", GetWhereUsedId());
                // Template values are refreshed from the parent just before they are written, so
                // the saved row matches the current parent.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
            }
        }

        private static uint GetGraphicalLinkColorAssociationIdFromReader(IBelridorDataReader reader)
        {
            return (uint)reader.GetUInt32("GraphicalLinkColorAssociationID");
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while the fields are filled, so loading raises no property
            // changes.
            SuppressEvent = true;

            this.id = GetGraphicalLinkColorAssociationIdFromReader(reader);
            var desginRevision = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(desginRevision);
            name = reader.GetString("Name");
            // The parent link is loaded lazily, through Link.Fetch, only when it is first used.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentId"), Link.Fetch));
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetInt32("SortOrder").Value;
            // MarkOld marks the object as already persisted. The object is cached before its
            // colour is resolved, so later fetches of this id get this instance.
            MarkOld();
            Cache.GetCache().Add(this);
            linkColorInfo = LinkColorInfo.Fetch((uint)reader.GetByte("LinkColorInfoID"));
            SuppressEvent = false;
        }

        /// <summary>
        /// Returns null for ids queued for deletion. Otherwise it prefers the cached instance, then
        /// initialises a new one either from the given reader row or, when reader is null, by
        /// querying the database by id.
        /// </summary>
        private static GraphicalLinkColorAssociation FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.GraphicalLinkColorAssociation, id))
                return null;

            GraphicalLinkColorAssociation obj =
                (GraphicalLinkColorAssociation)Cache.GetCache().Get(ObjectType.GraphicalLinkColorAssociation, id);

            if (obj == null)
            {
                {
                    obj = new GraphicalLinkColorAssociation();
                    if (reader == null) obj.DBFetch(id);
                    else obj.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(obj);
        }

        /// <summary>
        /// Loads one association by id through the sel_GraphicalLinkColorAssoc procedure. It
        /// initialises only when a row is returned.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_GraphicalLinkColorAssoc"))
            {
                provider.Add("@InpGraphicalLinkColorAssocID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                    InitializeFromDatabase(reader);
            }
        }
        #endregion

        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// Registers this object's Id in ObjectToProcessorMap.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            ObjectToProcessorMap.Add(Id);
        }
    }
}
