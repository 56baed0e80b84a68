/*
 * Represents one compass-facing side of a building, owned by a Domain, with direct-sun start and
 * end offsets. Instances are created new through Create, or loaded through FetchInternal.
 * FetchInternal returns null for ids pending deletion, reuses cached objects, and otherwise reads
 * one row via sel_Facade or takes the current row of a caller's reader. Assigned shade switch legs
 * load lazily from sel_SwitchLegAllForFacade on first access. They are kept in an AssociationList
 * that the assign and unassign overrides add to and remove from. Deleting a facade unassigns all
 * its legs and deletes fade-fighter programming that refers to it.
 */
using System.Collections.ObjectModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class Facade : ProjectDomainObjectBase
    {

        #region Fields

        /// <summary>
        /// Has no setter. It is set only by the creating constructor or, on load, by matching the
        /// stored angle against FacadeType's values.
        /// </summary>
        private FacadeType facadeType;
        /// <summary>
        /// OnTime for both offsets is the state that HasDefaultDirectSunAdjustments treats as
        /// default.
        /// </summary>
        private NaturalLightOptimizerStartWedgeOffset directSunStartAdjustment = NaturalLightOptimizerStartWedgeOffset.OnTime;
        private NaturalLightOptimizerEndWedgeOffset directSunEndAdjustment = NaturalLightOptimizerEndWedgeOffset.OnTime;

        /// <summary>
        /// Stays null until AssignedShadeSwitchLeg is first read, which triggers the database load.
        /// </summary>
        AssociationList<ShadeSwitchLeg, Facade> shadeSwitchLegs = null;

        #endregion Fields

        #region properties

        internal FacadeType FacadeType
        {
            get { return facadeType; }
        }


        /// <summary>
        /// Determines if this Facade has default Direct Sun Adjustments
        /// </summary>
        /// <returns>True if DS Adjustments are default, False otherwise.</returns>
        internal bool HasDefaultDirectSunAdjustments
        {
            // True only when both offsets are OnTime. A facade with either offset shifted reports
            // false.
            get { return this.DirectSunStartAdjustment == NaturalLightOptimizerStartWedgeOffset.OnTime && this.DirectSunEndAdjustment == NaturalLightOptimizerEndWedgeOffset.OnTime; }
        }

        public string Description
        {
            get { return facadeType.Description; }
        }

        public int AngleInDegrees
        {
            get { return facadeType.AngleInDegrees; }
        }

        public NaturalLightOptimizerStartWedgeOffset DirectSunStartAdjustment
        {
            get { return directSunStartAdjustment; }
            // The field is written only in SetPropertyInternal's matching case or during load, so
            // this name string must match that case label exactly.
            set { this.SetProperty("DirectSunStartAdjustment", value); }
        }

        public NaturalLightOptimizerEndWedgeOffset DirectSunEndAdjustment
        {
            get { return directSunEndAdjustment; }
            set { this.SetProperty("DirectSunEndAdjustment", value); }
        }

        private AssociationList<ShadeSwitchLeg, Facade> AssignedShadeSwitchLeg
        {
            get
            {
                // Lazy load on first access. For a facade that is still new, this produces an
                // empty list without querying the database.
                if (shadeSwitchLegs == null)
                    FetchShadeSwitchLegForFacade();

                return shadeSwitchLegs;
            }
        }

        #endregion properties

        #region Constructors
        /// <summary>
        /// Used only when loading, before InitializeFromDatabase fills the object. It sets
        /// ObjectType itself because the base constructor here receives none.
        /// </summary>
        private Facade()
            : base()
        {
            ObjectType = Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Facade;
        }

        private Facade(ProjectDomainObjectBase belridorParent, string name, FacadeType facadeType)
            : base(ObjectType.Facade, name, belridorParent)
        {
            this.facadeType = facadeType;
        }
        #endregion 

        #region Factory Methods

        internal static Facade Create(ProjectDomainObjectBase belridorParent, string name, FacadeType facadeType)
        {
            return new Facade(belridorParent, name, facadeType);
        }

        /// <summary>
        /// Returns null when the id is pending deletion.
        /// </summary>
        public static Facade Fetch(uint id)
        {
            return FetchInternal(id);
        }

        /// <summary>
        /// If facade does not exists in cache return the new FacadeFromReader
        /// </summary>
        internal static Facade CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The reader must already be positioned on a facade row. A cached facade is returned
            // as is and is not refreshed from that row.
            return FetchInternal(GetFacadeIdFromReader(reader), reader);
        }

        /// <summary>
        /// Get Facade Id From Reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public static uint GetFacadeIdFromReader(IBelridorDataReader reader)
        {
            // Value throws if the FacadeID column is null, so every facade row must carry an id.
            var id = reader.GetUInt32("FacadeID").Value;
            return id;
        }

        private static Facade FetchInternal(uint id, IBelridorDataReader reader = null)
        {
            // Checked before the cache, so a facade pending deletion is never handed out even
            // while it is still cached.
            if (DeleteManager.IsContained(ObjectType.Facade, id))
            {
                return null;
            }

            Facade facade = Cache.GetCache().Get(ObjectType.Facade, id) as Facade;

            if (facade == null)
            {
                // Both branches end in InitializeFromDatabase, which adds the new object to the
                // cache. Later fetches of the same id therefore return this instance.
                facade = new Facade();
                if (reader == null)
                    facade.DBFetch(id);
                else
                    facade.InitializeFromDatabase(reader);
            }

            return ValidateAndReturn(facade);
        }

        protected void DBFetch(uint id)
        {
            using (var db = DataAccessManager.NewProjectProvider("sel_Facade"))
            {
                db.Add("@FacadeID", id);

                var projectDataReader = db.ExecuteReader();

                // When no row matches, nothing is initialized and the object is not cached.
                if (projectDataReader.Read())
                {
                    InitializeFromDatabase(projectDataReader);
                }
            }
        }

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ParameterCannotBeNull_0, "reader");

            }

            // Walks every row of every result set. Rows for facades already in the cache leave
            // those objects untouched.
            do
            {

                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());

        }

        #endregion Factory Methods

        #region Methods
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while fields are filled. The object is marked old before it
            // is added to the cache, so a freshly loaded facade is not treated as new.
            SuppressEvent = true;
            this.id = GetFacadeIdFromReader(reader);
            this.name = reader.GetNotNullString("Name");
            // Throws unless ParentType is Domain; see SetParent.
            this.SetParent((ObjectType)reader.GetByte("ParentType"), reader.GetUInt32("ParentID"));

            var angle = reader.GetInt32("AngleInDegrees").Value;
            // Stored angle 135 resolves to Southeast. An angle matching none of the eight types
            // yields null from FirstOrDefault.
            facadeType = FacadeType.GetAllFacadeTypes().FirstOrDefault(l => l.AngleInDegrees == angle);
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            // The stored integers are cast to the offset enums without a range check.
            this.directSunStartAdjustment = (NaturalLightOptimizerStartWedgeOffset)reader.GetNotNullInt32("DirectSunStartAdjustment");
            this.directSunEndAdjustment = (NaturalLightOptimizerEndWedgeOffset)reader.GetNotNullInt32("DirectSunEndAdjustment");
            MarkOld();
            SuppressEvent = false;
            Cache.GetCache().Add(this);
        }

        internal override void WriteProperties(IWriter writer)
        {

            writer.Write("Id", this.Id);

            // A deleted facade writes only its Id.
            if (!IsDeleted)
            {
                writer.Write("Name", this.Name);
                writer.Write("SortOrder", this.SortOrder);
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
                writer.Write("AngleInDegrees", this.AngleInDegrees);
                writer.Write("DirectSunStartAdjustment", Convert.ToInt32(this.DirectSunStartAdjustment));
                writer.Write("DirectSunEndAdjustment", Convert.ToInt32(this.DirectSunEndAdjustment));
            }
        }

        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            if (parentObjectType == ObjectType.Domain)
            {
                // The parent is held as a lazy reference resolved through Domain.Fetch when first
                // needed.
                base.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Domain.Fetch));
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.AttemptToSetAnUnexpectedParentForAnObject_2, parentObjectType, this.ObjectType);
            }
        }

        /// <summary>
        /// Returns the value held before the call. Names other than the two offsets go to the base
        /// implementation.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            object oldValue = null;
            switch (propertyName)
            {
                case "DirectSunStartAdjustment":
                    oldValue = this.DirectSunStartAdjustment;
                    NaturalLightOptimizerStartWedgeOffset directSunStartAdjustmentNewValue = (NaturalLightOptimizerStartWedgeOffset)propertyValue;

                    // An equal value leaves the field untouched, but the old value is still
                    // returned.
                    if (this.directSunStartAdjustment != directSunStartAdjustmentNewValue)
                    {
                        this.directSunStartAdjustment = directSunStartAdjustmentNewValue;
                    }

                    break;
                case "DirectSunEndAdjustment":
                    oldValue = this.DirectSunEndAdjustment;
                    NaturalLightOptimizerEndWedgeOffset directSunEndAdjustmentNewValue = (NaturalLightOptimizerEndWedgeOffset)propertyValue;

                    if (this.directSunEndAdjustment != directSunEndAdjustmentNewValue)
                    {
                        this.directSunEndAdjustment = directSunEndAdjustmentNewValue;
                    }
                    break;
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return oldValue;
        }

        protected override void DeleteDescendants()
        {
            // Searches only the project's first domain, across all its natural light optimizers.
            // ToList takes a snapshot before deleting, so deletions cannot disturb the
            // enumeration.
            List<NaturalLightOptimizerFadeFighterProgramming> allChildRelatedToFacade = Project.Instance.GetDomains()[0].ObservableNaturalLightOptimizers.SelectMany(nlo => nlo.ChildNaturalLightOptimizerFadeFighterProgramming.Where(programming => programming.AssociatedFacade == this)).ToList();

            allChildRelatedToFacade.ForEach(programmingModel => programmingModel.Delete());
        }

        protected override void DeleteInternal()
        {
            // This read triggers the lazy load if needed. The snapshot is taken because
            // unassigning removes items from the same association list.
            var assignedShadeSwitchLeg = GetAssignedShadeSwitchLeg().ToList();
            // Calls UnassignItemInternal directly rather than going through UnassignItemCommand.
            assignedShadeSwitchLeg.ForEach(swlgAssociation => UnassignItemInternal(swlgAssociation));
            base.DeleteInternal();
        }

        #endregion

        public void AssignShadeSwitchLeg(ShadeSwitchLeg shadeSwitchLeg)
        {
            // Goes through a command object rather than calling AssignItemInternal directly.
            AssignItemCommand assignShadeSwitchLegCommand = new AssignItemCommand(this, shadeSwitchLeg);
            assignShadeSwitchLegCommand.Execute();
        }

        public void UnassignShadeSwitchLeg(ShadeSwitchLeg shadeSwitchLeg)
        {
            UnassignItemCommand unassignShadeSwitchLegCommand = new UnassignItemCommand(this, shadeSwitchLeg);
            unassignShadeSwitchLegCommand.Execute();
        }

        public ReadOnlyCollection<ShadeSwitchLeg> GetAssignedShadeSwitchLeg()
        {
            return this.AssignedShadeSwitchLeg.GetContents();
        }

        private void FetchShadeSwitchLegForFacade()
        {
            // Records the dirty state before loading, so that building the list and loading
            // existing associations does not leave a clean facade marked dirty.
            bool contWasDirty = false;
            contWasDirty = this.IsDirty;
            shadeSwitchLegs = new AssociationList<ShadeSwitchLeg, Facade>(this, "AssociatedChildFacades");

            // A new facade has no stored associations, so the query is skipped.
            if (!this.IsNew)
            {
                using (IDBProvider db = DataAccessManager.NewProjectProvider("sel_SwitchLegAllForFacade"))
                {
                    db.Add("@FacadeID", this.Id);
                    IBelridorDataReader projectDataReader = db.ExecuteReader();

                    while (projectDataReader.Read())
                    {
                        bool isNew;

                        // Legs already cached are reused. A null result is skipped rather than
                        // loaded.
                        ShadeSwitchLeg switchLeg = (ShadeSwitchLeg)SwitchLeg.CreateNewIfNotInCacheElseReturnCachedVersion(projectDataReader, false, out isNew);
                        if (switchLeg != null)
                            shadeSwitchLegs.LoadItem(switchLeg);

                    }
                }
            }
            if (!contWasDirty)
                this.MarkClean();
        }

        public override string ToString()
        {
            // Uses the invariant culture, so the text does not depend on the user's locale.
            return this.Description.ToString(I18NManager.InvariantCulture);
        }

        /// <summary>
        /// Only BACnet and cloud shade switch legs can be assigned. Any other object type throws.
        /// </summary>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.BacnetShadeSwitchLeg:
                case ObjectType.BelridorCloudShadeSwitchLeg:
                    AssignedShadeSwitchLeg.AddItem(child as ShadeSwitchLeg);
                    break;

                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ObjectsCannotBeAssignedToObject_1, typeof(Facade).ToString());
            }
        }


        /// <summary>
        /// Accepts the same two leg types as AssignItemInternal; anything else throws.
        /// </summary>
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.BacnetShadeSwitchLeg:
                case ObjectType.BelridorCloudShadeSwitchLeg:
                    AssignedShadeSwitchLeg.RemoveItem(child as ShadeSwitchLeg);
                    break;

                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ObjectsCannotBeAssignedToObject_1, typeof(Facade).ToString());
            }
        }
    }
}
