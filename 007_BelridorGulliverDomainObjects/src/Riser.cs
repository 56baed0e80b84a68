/*
 * Models a riser, a named project object that groups graphical areas and shows a label of at most
 * two characters in a colour from the model's riser colour list. A new riser takes its label from
 * the first letters of its first two name words. It takes the colour used by the fewest specified
 * risers in the project. Loading goes through FetchInternal, which checks the delete list and then
 * the cache before reading a row; InitializeFromDatabase then caches the result. Assigned areas
 * live in an association list that fills itself from the database, and label or colour changes
 * redraw every assigned area.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class Riser : ProjectDomainObjectBase
    {
        /// <summary>
        /// Stores a boolean value to know whether Riser is Unspecified or not.
        /// </summary>
        private bool isUnspecifiedRiser;

        /// <summary>
        /// Stores reference to assigned Graphical Areas.
        /// </summary>
        private AssociationList<GraphicalArea, Riser> assignedGraphicalAreas;

        /// <summary>
        /// Stores a value of 2-letter label.
        /// </summary>
        private string label;

        /// <summary>
        /// Stores a value of Riser ColorInfo.
        /// </summary>
        private RiserColorInfo colorInfo;

        #region Properties

        /// <summary>
        /// Only this class can change the flag: it is set at construction, on load or through this
        /// private setter. Unspecified risers are left out of the colour counting in
        /// UpdateColorInfo.
        /// </summary>
        public bool IsUnspecifiedRiser
        {
            get { return this.isUnspecifiedRiser; }
            private set { this.SetProperty("IsUnspecifiedRiser", value); }
        }

        /// <summary>
        /// Gets the assigned Graphical Areas.
        /// </summary>
        /// <value>The assigned Graphical Areas.</value>
        private AssociationList<GraphicalArea, Riser> AssignedGraphicalAreas
        {
            get
            {
                // Creates the list on first access, so callers never see null;
                // InitializeFromDatabase creates it eagerly for loaded risers.
                if (this.assignedGraphicalAreas == null)
                {
                    this.CreateAssociatedGraphicalAreaList();
                }

                return this.assignedGraphicalAreas;
            }
        }

        /// <summary>
        /// Gets or sets the Label.
        /// </summary>
        public string Label
        {
            get
            {
                return this.label;
            }

            set
            {
                // The rules registered in the static constructor limit labels to one or two
                // characters with no edge whitespace.
                this.SetProperty("Label", value);
                this.RaisePropertyChangeAndMarkDirty("Label");
            }
        }

        /// <summary>
        /// Gets or sets the RiserColorInfo Info Object.
        /// </summary>
        public RiserColorInfo ColorInfo
        {
            get { return this.colorInfo; }
            set
            {
                // Stores the colour directly, without SetProperty, then redraws the assigned areas
                // and marks the riser dirty through OnRiserColorChanged.
                this.colorInfo = value;
                this.OnRiserColorChanged();
            }
        }

        #endregion

        #region Construction and Factory Methods

        /// <summary>
        /// Initializes the <see cref="Riser"/> class.
        /// </summary>
        static Riser()
        {
            // Name rules: unique among risers, non-empty, made only of word characters,
            // punctuation, whitespace and symbols, no leading or trailing whitespace, no
            // backslash, and at most 50 characters. For example, " Core" breaks the
            // edge-whitespace rule and "A\B" breaks the backslash rule.
            UniqueName.Create(typeof(Riser), "Name", I18NStringKey.UniqueRiserName);
            StringValidationRules.Create(typeof(Riser), "Name", I18NStringKey.NotEmpty, "^.+$");
            StringValidationRules.Create(typeof(Riser), "Name", I18NStringKey.NotContainInvalidCharacters, @"^[\w\p{P}\s\p{S}]*$");
            // Accepts either a single non-space character or a string whose first and last
            // characters are non-space: "A" and "AB" pass, "A " fails.
            StringValidationRules.Create(typeof(Riser), "Name", I18NStringKey.NotContainSpaceAtBeginningOrEnd, @"^\S.*\S$|^\S$");
            StringValidationRules.Create(typeof(Riser), "Name", I18NStringKey.MustNotContainCharacter, @"^[^\\]*$");
            StringValidationRules.Create(typeof(Riser), "Name", I18NStringKey.MaxLengthOfRiserName, @"^.{0,50}$");

            // Labels get the same character rules as names but a two-character limit, so "NT"
            // passes and "NTX" fails.
            StringValidationRules.Create(typeof(Riser), "Label", I18NStringKey.NotEmpty, "^.+$");
            StringValidationRules.Create(typeof(Riser), "Label", I18NStringKey.NotContainInvalidCharacters, @"^[\w\p{P}\s\p{S}]*$");
            StringValidationRules.Create(typeof(Riser), "Label", I18NStringKey.NotContainSpaceAtBeginningOrEnd, @"^\S.*\S$|^\S$");
            StringValidationRules.Create(typeof(Riser), "Label", I18NStringKey.MustNotContainCharacter, @"^[^\\]*$");
            StringValidationRules.Create(typeof(Riser), "Label", I18NStringKey.MaxLengthOfRiserLabel, @"^.{0,2}$");

            // Ties the template-instance rule to AssignItemCommand on risers, the command
            // AssignGraphicalArea issues.
            CannotModifyTemplateInstanceRule.Create(typeof(AssignItemCommand), typeof(Riser), I18NStringKey.TemplateInstanceModifyItemAssociatedCommand);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Riser"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="belridorParent">The Belridor parent.</param>
        /// <param name="isUnspecifiedRiser">If set to true, a unspecified riser will be created.</param>
        private Riser(string name, ProjectDomainObjectBase belridorParent, bool isUnspecifiedRiser)
            : base(ObjectType.Riser, name, belridorParent)
        {
            // Label and colour are derived here, once. A later name change through
            // SetPropertyInternal goes to the base class and does not recompute them.
            this.isUnspecifiedRiser = isUnspecifiedRiser;
            this.UpdateLabel(name);
            this.UpdateColorInfo();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Riser"/> class.
        /// </summary>
        protected Riser()
        {
            // Used by the loading path in FetchInternal; every other field stays unset until
            // DBFetch or InitializeFromDatabase fills it.
            this.ObjectType = ObjectType.Riser;
        }

        /// <summary>
        /// Defines a Fetch routine.
        /// </summary>
        /// <param name="id">The object id.</param>
        /// <returns>Riser object.</returns>
        public static Riser Fetch(uint id)
        {
            // Passes no reader, so a riser that is not cached is read by id through DBFetch.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Fetches the internal.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        private static Riser FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An id queued for deletion resolves to null instead of being reloaded, so callers
            // must handle a null result.
            if (DeleteManager.IsContained(ObjectType.Riser, id))
            {
                return null;
            }

            // A cache hit returns the existing instance, keeping one object per id; a supplied
            // reader is then not read for this row.
            Riser project = Cache.GetCache().Get(ObjectType.Riser, id) as Riser;

            // Create and Load the Riser
            if (project == null)
            {
                project = new Riser();
                // With no reader, the row is queried by id. With a reader, its current row is
                // used, which lets list loaders avoid one query per riser.
                if (reader == null)
                {
                    project.DBFetch(id);
                }
                else
                {
                    project.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn<Riser>(project);
        }

        /// <summary>
        /// Creates the new if not in cache else return cached version.
        /// </summary>
        /// <param name="reader">The objectId.</param>
        /// <returns>Riser.</returns>
        internal static Riser CreateNewIfNotInCacheElseReturnCachedVersion(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            // The reader must sit on a row with a non-null RiserId; .Value on an empty nullable
            // throws InvalidOperationException.
            return FetchInternal(reader.GetUInt32("RiserId").Value, reader);
        }

        /// <summary>
        /// Provides a Create routine to be used internally by the framework.
        /// </summary>
        /// <param name="name">The Riser name.</param>
        /// <param name="parent">The Project or its descendent.</param>
        /// <param name="isUnspecifiedRiser">If set to true, a unspecified riser will be created.</param>
        /// <returns>Riser.</returns>
        internal static Riser Create(string name, ProjectDomainObjectBase parent, bool isUnspecifiedRiser = false)
        {
            return new Riser(name, parent, isUnspecifiedRiser);
        }

        /// <summary>
        /// Fetches this Riser object with the Id provided.
        /// </summary>
        /// <param name="id">Object Id to fetch the Riser object.</param>  
        protected void DBFetch(uint id)
        {
            // Runs sel_Riser for one id. When no row comes back, the riser stays uninitialised and
            // is never added to the cache.
            using (var riserProvider = DataAccessManager.NewProjectProvider("sel_Riser"))
            {
                // Add Parameters
                riserProvider.Add("@InpRiserID", id);

                // Create reader
                IBelridorDataReader projectReader = riserProvider.ExecuteReader();

                if (projectReader.Read())
                {
                    this.InitializeFromDatabase(projectReader);
                }
            }
        }

        /// <summary>
        /// Loads all objects from the database.
        /// </summary>
        /// <param name="reader">Data Reader object.</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader is rejected with an invalid-argument exception rather than treated as
            // empty.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ThereIsNoItemInCollection, "reader");
            }

            // The do-while reads the first result set before calling NextResult. Every row of
            // every result set becomes a cached riser, and instances already in the cache are
            // kept, not replaced.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        #endregion

        /// <summary>
        /// Sets a property without performing validation or history processing.
        /// </summary>
        /// <param name="propertyName">Name of the property to be updated.</param>
        /// <param name="propertyValue">Value to be set.</param>
        /// <returns>Obsolete property value.</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Runs before any field changes, receiving the proposed value.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object returnValue;
            // Each branch captures the previous value before overwriting it and returns that
            // value.
            switch (propertyName)
            {
                case "IsUnspecifiedRiser":
                    returnValue = this.IsUnspecifiedRiser;
                    this.isUnspecifiedRiser = (bool)propertyValue;
                    break;

                case "Name":
                    // Name has no riser-specific handling; in particular, the label is not
                    // re-derived from the new name.
                    returnValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;

                case "Label":
                    // A label change also redraws every assigned area and marks the riser dirty
                    // through OnRiserLabelChanged.
                    returnValue = this.label;
                    this.label = (string)propertyValue;
                    this.OnRiserLabelChanged();
                    break;

                default:
                    returnValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Called when Riser Label Changed.
        /// </summary>
        private void OnRiserLabelChanged()
        {
            // Assigned areas are redrawn before the change notification is raised, so listeners
            // see updated graphics.
            this.AssignedGraphicalAreas.ForEach(area => area.UpdateGraphicalData(true));
            this.RaisePropertyChangeAndMarkDirty("Label");
        }

        /// <summary>
        /// Called when RiserColor property changed.
        /// </summary>
        private void OnRiserColorChanged()
        {
            this.AssignedGraphicalAreas.ForEach(area => area.UpdateGraphicalData(true));
            this.RaisePropertyChangeAndMarkDirty("ColorInfo");
        }

        /// <summary>
        /// Updates the Label on create by using 2 first letters of the name.
        /// </summary>
        /// <param name="name">User given riser name.</param>
        private void UpdateLabel(string name)
        {
            // Examples: "North Tower" gives "NT", "Main  Shaft" (two spaces) gives "MS" once empty
            // pieces are dropped, and "Lobby" gives "L". Only the space character splits words, so
            // a tab stays inside a word, and words after the second are ignored. The name must
            // contain at least one non-space character, because the first word is always indexed.
            this.label = string.Empty;
            var wordsInRiserName = name.Split(' ');
            wordsInRiserName = wordsInRiserName.Where(word => !string.IsNullOrEmpty(word)).ToArray();
            this.label += wordsInRiserName[0].Substring(0, 1);
            if (wordsInRiserName.Length > 1)
            {
                this.label += wordsInRiserName[1].Substring(0, 1);
            }
        }

        /// <summary>
        /// Update ColorInfo of Letter Icon.
        /// </summary>
        private void UpdateColorInfo()
        {
            // Orders the model's colour list by how many specified risers in the project already
            // use each colour, then takes the first. OrderBy is stable, so ties keep the model's
            // order: with colours A, B, C used 2, 0 and 0 times, B is picked. If the model lists
            // no colours, FirstOrDefault yields null. Assigning through ColorInfo also redraws
            // assigned areas and marks the riser dirty.
            var availableColourInfosStrictlyOrderedByCount = ModelInfoController.GetController().Instance.RiserColorInfos.OrderBy(info => Project.Fetch().ObservableRisers.Where(riser => !riser.IsUnspecifiedRiser).Count(item => item.colorInfo != null && item.colorInfo.Equals(info)));
            this.ColorInfo = availableColourInfosStrictlyOrderedByCount.FirstOrDefault();
        }

        /// <summary>
        /// Delete all children of the taxonomy node and itself.
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Riser is not a immediate parent of any object.
        }

        /// <summary>
        /// Initializes the values of this object instance.
        /// </summary>
        /// <param name="reader">DataReader object with required values.</param>
        protected override void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            // Fields are assigned directly with events suppressed, so loading raises no change
            // notifications and runs no validation.
            SuppressEvent = true;
            this.id = reader.GetUInt32("RiserId").Value;
            this.SetWhereUsed(reader.GetNotNullUInt32("WhereUsedId"));
            this.name = reader.GetNotNullString("Name");
            // The parent is stored as a reference that holds the parent id and Project.Fetch as
            // its loader.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID").Value, Project.Fetch));
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            this.isUnspecifiedRiser = reader.GetBool("IsUnspecifiedRiser");
            ushort? colorInfoId = reader.GetUInt16("ColorInfoID");
            // The ColorInfoID column must hold a value; .Value on an empty nullable throws
            // InvalidOperationException.
            this.colorInfo = RiserColorInfo.Fetch(colorInfoId.Value);
            this.label = reader.GetString("Label");
            // Created eagerly here; its contents come from
            // FetchAssignedGraphicalAreasForThisRiser.
            this.CreateAssociatedGraphicalAreaList();

            this.MarkOld();
            SuppressEvent = false;
            // Cached only after every field is set, so later FetchInternal calls for this id
            // return this complete instance.
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Writes the properties to writer.
        /// </summary>
        /// <param name="writer">The writer object.</param>
        internal override void WriteProperties(IWriter writer)
        {
            // A deleted riser writes only its id; every other column is written only for a live
            // riser.
            writer.Write("Id", this.Id);

            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                writer.Write("Name", this.Name);
                writer.Write("ParentId", this.BelridorParent.Id);
                writer.Write("SortOrder", this.SortOrder);
                writer.Write("IsUnspecifiedRiser", this.IsUnspecifiedRiser);
                // DesignRevision is always written as 1.
                const uint designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("Label", this.Label);
                // The colour is stored by its id, cast to short.
                writer.Write("ColorInfoID", (short)this.ColorInfo.Id);
            }
        }

        #region CompositePattern

        /// <summary>
        /// Inserts child into this object's Children list.
        /// </summary>
        /// <param name="itemToAssign">Object to be assigned.</param>
        internal override void LoadItemInternal(DomainObjectBase itemToAssign)
        {
            // Loading path: adds through LoadItem directly, with no command. Both the object type
            // tag and the runtime type must be GraphicalArea, or the call throws.
            if (itemToAssign.ObjectType == ObjectType.GraphicalArea)
            {
                if (itemToAssign is GraphicalArea)
                {
                    this.AssignedGraphicalAreas.LoadItem((GraphicalArea)itemToAssign);
                }
                else
                {
                    throw new BelridorInvalidArgumentException(I18NStringKey.FailedToAssignObject, typeof(Riser).ToString());
                }
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.FailedToAssignObject, typeof(Riser).ToString());
            }
        }

        /// <summary>
        /// Remove child object from this object's children collection via Command Pattern.
        /// </summary>
        /// <param name="child">Specific child to remove.</param>
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            // Removes the area and every other graphical object of the same associated domain
            // object, so all graphics of one item leave the riser together.
            if (child.ObjectType == ObjectType.GraphicalArea)
            {
                if (child is GraphicalArea)
                {
                    GraphicalArea graphicalArea = (GraphicalArea)child;
                    this.AssignedGraphicalAreas.RemoveItem(graphicalArea);
                    if (graphicalArea.AssociatedDomainObject != null)
                    {
                        foreach (GraphicalArea domainObjectGraphicalLight in graphicalArea.AssociatedDomainObject.GetAssociatedGraphicalObjects().Where(gArea => gArea != graphicalArea))
                        {
                            this.AssignedGraphicalAreas.RemoveItem(domainObjectGraphicalLight);
                        }
                    }
                }
                else
                {
                    throw new BelridorInvalidArgumentException(I18NStringKey.FailedToAssignObject, typeof(Riser).ToString());
                }
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.FailedToAssignObject, typeof(Riser).ToString());
            }
        }

        /// <summary>
        /// Assigns child object to this object, via Command Pattern.
        /// </summary>
        /// <param name="itemToAssign">Specific child to assign.</param>
        internal override void AssignItemInternal(ProjectDomainObjectBase itemToAssign)
        {
            if (itemToAssign.ObjectType == ObjectType.GraphicalArea)
            {
                if (itemToAssign is GraphicalArea)
                {
                    GraphicalArea graphicalArea = (GraphicalArea)itemToAssign;
                    // Adds the area plus the other graphical objects of its associated domain
                    // object, keeping all graphics of one item on the same riser. The area itself
                    // is excluded from the loop because it was just added.
                    this.AssignedGraphicalAreas.AddItem(graphicalArea);
                    if (graphicalArea.AssociatedDomainObject != null)
                    {
                        foreach (GraphicalArea domainObjectGraphicalLight in graphicalArea.AssociatedDomainObject.GetAssociatedGraphicalObjects().Where(gArea => gArea != graphicalArea))
                        {
                            this.AssignedGraphicalAreas.AddItem(domainObjectGraphicalLight);
                        }
                    }
                }
                else
                {
                    throw new BelridorInvalidArgumentException(I18NStringKey.FailedToAssignObject, typeof(Riser).ToString());
                }
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.FailedToAssignObject, typeof(Riser).ToString());
            }
        } 
        #endregion

        #region Associations

        /// <summary>
        /// Assigns a given GraphicalArea to this riser.
        /// </summary>
        /// <param name="graphicalArea">Graphical Area.</param>
        public void AssignGraphicalArea(GraphicalArea graphicalArea)
        {
            // Goes through AssignItemCommand, so business rules registered for that command on
            // risers, such as the template-instance rule, apply.
            AssignItemCommand cmd = new AssignItemCommand(this, graphicalArea);
            cmd.Execute();
        }

        /// <summary>
        /// Removes the assignment of a given graphical area from this riser.
        /// </summary>
        /// <param name="graphicalArea">Graphical Area.</param>
        internal void UnassignGraphicalArea(GraphicalArea graphicalArea)
        {
            // Unassignment counterpart, using UnassignItemCommand.
            UnassignItemCommand cmd = new UnassignItemCommand(this, graphicalArea);
            cmd.Execute();
        }

        /// <summary>
        /// Creates the associated Graphical area list.
        /// </summary>
        private void CreateAssociatedGraphicalAreaList()
        {
            // The list receives this riser, its property name and the fetch method it calls to
            // fill itself from the database.
            this.assignedGraphicalAreas = new AssociationList<GraphicalArea, Riser>(
                        this,
                        "AssignedGraphicalAreas",
                        this.FetchAssignedGraphicalAreasForThisRiser);
        }

        /// <summary>
        /// Gets the assigned graphical areas for the given Riser.
        /// </summary>
        private void FetchAssignedGraphicalAreasForThisRiser()
        {
            // Saves the dirty and event-suppression states so loading is invisible from outside: a
            // clean riser stays clean, and the caller's suppression setting is restored, even if
            // it was already on.
            bool wasDirty = false;
            bool wasEventSuppressed = SuppressEvent;
            SuppressEvent = true;
            wasDirty = this.IsDirty;

            // A new riser has no stored rows, so nothing is queried for it.
            if (!this.IsNew)
            {
                using (var graphicalAreaProvider = DataAccessManager.NewProjectProvider("sel_GraphicalAreasAssignedToRiser"))
                {
                    // Add Parameters
                    graphicalAreaProvider.Add("@InpRiserID", this.Id);

                    // Create reader
                    IBelridorDataReader reader = graphicalAreaProvider.ExecuteReader();

                    while (reader.Read())
                    {
                        // Areas already in the cache are reused, and a null result is skipped.
                        GraphicalArea graphicalArea = GraphicalArea.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                        if (graphicalArea != null)
                        {
                            // LoadItemInternal adds directly, without a command.
                            this.LoadItemInternal(graphicalArea);
                        }
                    }
                }
            }

            // Loading may mark the riser dirty, so a riser that was clean before is marked clean
            // again.
            if (!wasDirty)
            {
                this.MarkClean();
            }

            SuppressEvent = wasEventSuppressed;
        }

        /// <summary>
        /// Gets the assigned graphical areas as read only collection.
        /// </summary>
        /// <returns>Collection of assigned graphical areas as readonly collection.</returns>
        public ReadOnlyCollection<GraphicalArea> GetAssignedGraphicalAreas()
        {
            // Reads through AssignedGraphicalAreas, so the first call creates the list if needed.
            return this.AssignedGraphicalAreas.GetContents();
        }

        /// <summary>
        /// Gets the observable list of assigned graphical areas.
        /// </summary>
        public BelridorObservableReadOnlyCollection<GraphicalArea> ObservableAssignedGraphicalAreas
        {
            get
            {
                // Same lazy creation as GetAssignedGraphicalAreas, returning a view that reports
                // later changes.
                return this.AssignedGraphicalAreas.GetObservableContents();
            }
        }
        #endregion
    }
}
