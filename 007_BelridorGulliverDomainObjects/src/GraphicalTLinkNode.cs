/*
 * Places a T-link node on a drawing sheet as a single-point graphical object tied to its
 * TLinkNode. New instances start with empty SinglePointData. Loaded instances come from the shared
 * graphical-object table through FetchInternal, which checks the delete list and the cache before
 * reading. After loading, the drawing data is passed through GraphicalDeviceShapeDataProvider for
 * the associated node. WriteProperties adds template columns to the base columns, mirroring what
 * InitializeFromDatabase reads.
 */
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
	public class GraphicalTLinkNode: GraphicalDomainObject<TLinkNode, IShapeData>
    {
        #region Constructors
        static GraphicalTLinkNode()
        {
        }

        /// <summary>
        /// Parameterless form used only by FetchGraphicalDomainObject before InitializeFromDatabase
        /// fills it.
        /// </summary>
        private GraphicalTLinkNode()
            : base(GraphicalItemType.TLinkNode)
        {
        }

        private GraphicalTLinkNode(string name,TLinkNode associatedTLinkNode,ProjectDomainObjectBase parentGraphicalitem)
            : base(GraphicalItemType.TLinkNode,associatedTLinkNode, name,parentGraphicalitem) 
        {
            this.DrawingData = new SinglePointData();
        }

        #endregion
        #region Static Creator
        internal static GraphicalTLinkNode Create(string name,TLinkNode associatedTLinkNode,ProjectDomainObjectBase parentGraphicalitem)
        {
            return new GraphicalTLinkNode(name,associatedTLinkNode,parentGraphicalitem);
        }
        #endregion

        #region fetch logic

        /// <summary>
        /// The id comes from the GraphicalObjectId column of the current row.
        /// </summary>
        internal static GraphicalTLinkNode CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(reader.GetNotNullUInt32("GraphicalObjectId"), reader);
        }
        public static GraphicalTLinkNode Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Returns null for ids queued for deletion. Otherwise it returns the cached instance, or
        /// builds one from the given row or from the sel_GraphicalObject query. The cache lookup
        /// uses as, so a cached object of another type counts as not found.
        /// </summary>
        private static GraphicalTLinkNode FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.GraphicalTLinkNode, id))
                return null;

            GraphicalTLinkNode obj = Cache.GetCache().Get(ObjectType.GraphicalTLinkNode, id) as GraphicalTLinkNode;

            if (obj == null)
            {
                if (reader == null)
                {
                    using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_GraphicalObject"))
                    {
                        provider.Add("@InpGraphicalObjectId", id);
                        reader = provider.ExecuteReader();
                        // obj is set only when a row comes back, so a missing id passes null to
                        // ValidateAndReturn.
                        if (reader.Read())
                        {
                            obj = FetchGraphicalDomainObject(reader);
                        }
                    }
                }
                else
                {
                    obj = FetchGraphicalDomainObject(reader);
                }
            }

            return ValidateAndReturn(obj);
        }

        private static GraphicalTLinkNode FetchGraphicalDomainObject(IBelridorDataReader reader)
        {
            GraphicalTLinkNode graphicalTLinkNode = new GraphicalTLinkNode();
            graphicalTLinkNode.InitializeFromDatabase(reader);
            return graphicalTLinkNode;
        }

        /// <summary>
        /// The base class reads the shared graphical columns first. This override then adds the
        /// template fields and the lazy references.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            base.InitializeFromDatabase(reader);
            this.templateID = reader.GetUInt32("TemplateID");
			this.templateUsedID = reader.GetUInt32("TemplateUsedID");
			this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
			this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            // The parent sheet is resolved lazily through GraphicalSheet.Fetch. The associated
            // node is resolved lazily through TLinkNode.Fetch, with
            // HookAssociatedDomainObjectPropertyChange passed along.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), GraphicalSheet.Fetch));
            associatedDomainObject = new ReferenceLazyLoad<uint, ObjectType, TLinkNode>(reader.GetNotNullUInt32("AssociatedDomainObjectID"),TLinkNode.Fetch, HookAssociatedDomainObjectPropertyChange);
            isDefaultGraphicalObject = reader.GetBool("IsDefault");
            MarkOld();
            // The object is cached before its drawing data is updated, so a fetch of this id
            // during that update finds this instance.
            Cache.GetCache().Add(this);
            SuppressEvent = false;
            // Runs after SuppressEvent is cleared, so the drawing-data update is not silenced.
            UpdateDrawingDataAfterFetch();
        }
        #endregion
        
        #region Write

        /// <summary>
        /// The base columns are written even for deleted objects. The template columns are written
        /// only for live ones, after being refreshed from the parent.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            base.WriteProperties(writer);
            if (!IsDeleted)
            {
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
            }
        }
        #endregion

        /// <summary>
        /// Converts the loaded drawing data to single-point data with a provider built for the
        /// associated node, and applies it through UpdateDrawingDataOnFetching.
        /// </summary>
        private void UpdateDrawingDataAfterFetch()
        {
            GraphicalDeviceShapeDataProvider graphicalDeviceShapeDataProvider = new GraphicalDeviceShapeDataProvider(this.AssociatedDomainObject);
            this.UpdateDrawingDataOnFetching(graphicalDeviceShapeDataProvider.UpdateDrawingDataToSinglePointData(this.DrawingData));
        }

        /// <summary>
        /// Replaces the current drawing data with the provider's default shape for the associated
        /// node.
        /// </summary>
        public override void ResetGraphicalData()
        {
            GraphicalDeviceShapeDataProvider graphicalDeviceShapeDataProvider = new GraphicalDeviceShapeDataProvider(this.AssociatedDomainObject);
            this.DrawingData = graphicalDeviceShapeDataProvider.GetDefaultShapeData();
        }

        private IShapeData GetDefaultShapeData(TLinkNode tLinkNode)
        {
            GraphicalDeviceShapeDataProvider graphicalDeviceShapeDataProvider = new GraphicalDeviceShapeDataProvider(tLinkNode);
            return graphicalDeviceShapeDataProvider.GetDefaultShapeData();
        }
    }
}
