/*
 * Links one switch leg group to one switch leg, and handles loading, saving, copying and
 * reassigning that link. Instances come from FetchInternal, which returns null for Ids queued for
 * deletion and reuses the object cache when it can. On a cache miss it builds the object from a
 * supplied reader row or from a stored procedure query, and InitializeFromDatabase adds the result
 * to the cache. WriteProperties writes the object back through a writer, with the parent and
 * switch leg saved as Ids, and the switch leg is a lazy reference resolved by Id.
 * SetAssociationCallback gives the association framework its get, set, unassign and load methods;
 * setting a new switch leg can move it to a ballast link, redraw the group and change the group's
 * emergency flag.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System.Linq;
    using Belridor.Gulliver.DomainObjects.BusinessRules;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.GuiFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.PCDesigner.DatabaseAccessServices;

    public class SwitchLegGroupSwitchLegAssociation :
        ProjectDomainObjectBase,
        IAssociationObject<SwitchLegGroupSwitchLegAssociation, SwitchLeg>
    {
        /// <summary>
        /// Runs once per type and registers a uniqueness rule on the Name property, which is
        /// reported with the not-unique-within-parent message.
        /// </summary>
        static SwitchLegGroupSwitchLegAssociation()
        {
            UniqueName.Create(typeof(SwitchLegGroupSwitchLegAssociation), BelridorStringsKeysDomainObjects.PropertyNameName, I18NStringKey.MsgNameNotUniqueWithinParent);
        }

        /// <summary>
        /// Used only on the load paths; DBFetch or InitializeFromDatabase fills the fields
        /// afterwards.
        /// </summary>
        protected SwitchLegGroupSwitchLegAssociation()
        {
            ObjectType = ObjectType.SwitchLegGroupSwitchLegAssociation;
        }

        /// <summary>
        /// Used by Create, so every new association has a group as its parent from the start.
        /// </summary>
        protected SwitchLegGroupSwitchLegAssociation(string name, SwitchLegGroup belridorParent)
            : base(ObjectType.SwitchLegGroupSwitchLegAssociation, name, belridorParent)
        {
        }

        /// <summary>
        /// Create association belonging to <paramref name="belridorParent"/>, uses <paramref name="name"/> as data
        /// </summary>
        /// <param name="name"></param>
        /// <param name="belridorParent"></param>
        /// <returns></returns>
        internal static SwitchLegGroupSwitchLegAssociation Create(string name, SwitchLegGroup belridorParent)
        {
            return new SwitchLegGroupSwitchLegAssociation(name, belridorParent);
        }

        /// <summary>
        /// Method to fetch instance of class SwitchLegGroupSwitchLegAssociation , if already in cache , read from cahce
        /// otherwise from passed dataset and store in cache
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        internal static SwitchLegGroupSwitchLegAssociation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The Id is read from the current row first, so the cache can be checked before the
            // rest of the row is used.
            return FetchInternal(SwitchLegGroupSwitchLegAssociation.GetSwitchLegGroupAssociationIdFromReader(reader), reader);
        }

        private static uint GetSwitchLegGroupAssociationIdFromReader(IBelridorDataReader reader)
        {
            // Calling Value on a null Id column throws, so every row passed in must carry an
            // association Id.
            return reader.GetUInt32(BelridorStringsKeysDomainObjects.FieldSwitchLegGroupAssociationId).Value;
        }

        /// <summary>
        /// Method to fetch instance of class SwitchLegGroupSwitchLegAssociation , if already in cache , read from cahce
        /// otherwise from database
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        internal static SwitchLegGroupSwitchLegAssociation Fetch( uint id)
        {
            // With no reader, FetchInternal queries the database by Id when the object is not
            // cached.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Method to fetch instance of class SwitchLegGroupSwitchLegAssociation , if already in cache , read from cahce
        /// otherwise from dataset / database
        /// </summary>
        /// <param name="id"></param>
        /// <param name="reader"></param>
        /// <returns></returns>
        private static SwitchLegGroupSwitchLegAssociation FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An association already marked for deletion is never rebuilt or returned from the
            // cache, and callers get null instead.
            if (DeleteManager.IsContained((ObjectType.SwitchLegGroupSwitchLegAssociation), id))
            {
                return null;
            }

            SwitchLegGroupSwitchLegAssociation switchLegGroupFetch = (SwitchLegGroupSwitchLegAssociation)Cache.GetCache().Get(ObjectType.SwitchLegGroupSwitchLegAssociation, id);
            if (switchLegGroupFetch == null)
            {
                // On a cache miss, a given reader row is used directly, and otherwise the database
                // is queried by Id; both paths end in InitializeFromDatabase, which caches the
                // object.
                switchLegGroupFetch = new SwitchLegGroupSwitchLegAssociation();
                if (reader == null)
                {
                    switchLegGroupFetch.DBFetch(id);
                }
                else
                {
                    switchLegGroupFetch.InitializeFromDatabase(reader);
                }
            }

            // If DBFetch found no row, the object passed on here still has its default field
            // values and was never cached.
            return ValidateAndReturn(switchLegGroupFetch);
        }

        /// <summary>
        /// Method to fetch an association , given it's ID.
        /// Method to be used only if the association is not in the cache.
        /// </summary>
        /// <param name="id"></param>
        protected void DBFetch(uint id)
        {
            // Looks up one association by Id; FetchInternal calls this only after a cache miss.
            using (IDBProvider instance = DataAccessManager.NewProjectProvider(StoredProcedure.SelSwitchlegGroupAssociation))
            {
                instance.Add(StoredProcedureArgument.InpSwitchlegGroupAssociationId, id);
                IBelridorDataReader reader = instance.ExecuteReader();
                // Only the first row is used, and with no row the object is left unfilled.
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Method called by ObjectCache passing ObjectWriter to save data to particular data storage.
        /// </summary>
        /// <param name="writer"></param>
        internal override void WriteProperties(IWriter writer)
        {
            // The Id is always written; a deleted association writes nothing else, and the Id
            // alone identifies the row.
            writer.Write(BelridorStringsKeysDomainObjects.FieldId, this.Id);
            if (!IsDeleted)
            {
                writer.Write(BelridorStringsKeysDomainObjects.TableWhereUsedIDField, this.GetWhereUsedId());
                // The template IDs are set from the current parent just before they are written,
                // so the saved template fields follow the parent as it is now.
                this.SetTemplateIDBasedOnParent();
                writer.Write(BelridorStringsKeysDomainObjects.FieldTemplateId, this.TemplateID);
                writer.Write(BelridorStringsKeysDomainObjects.FieldTemplateUsedId, this.TemplateUsedID);
                writer.Write(BelridorStringsKeysDomainObjects.FieldTemplateReferenceId, this.TemplateReferenceID);
                writer.Write(BelridorStringsKeysDomainObjects.FieldTemplateInstanceNumber, this.TemplateInstanceNumber);
                writer.Write(BelridorStringsKeysDomainObjects.FieldObjectType, (ushort)this.ObjectType);
                writer.Write(BelridorStringsKeysDomainObjects.FieldParentId, this.BelridorParent.Id);
                writer.Write(BelridorStringsKeysDomainObjects.FieldParentType, (ushort)this.BelridorParent.ObjectType);
                // The design revision is always written as 1, whatever the object holds.
                ushort revision = 1;
                writer.Write(BelridorStringsKeysDomainObjects.FieldDesignRevision, revision);
                writer.Write(BelridorStringsKeysDomainObjects.FieldDatabaseRevision, this.DatabaseRevision);
                writer.Write(BelridorStringsKeysDomainObjects.PropertyNameSortOrder, this.SortOrder);
                writer.Write(BelridorStringsKeysDomainObjects.PropertyNameName, this.Name);

                // With no switch leg assigned, the column is written as a null Id rather than
                // being left out.
                if (AssociatedSwitchLeg != null)
                {
                    writer.Write(BelridorStringsKeysDomainObjects.SwitchlegGroupSwitchlegAssociation_AssociatedSwitchLeg_Id, AssociatedSwitchLeg.Id);
                }
                else
                {
                    writer.Write(BelridorStringsKeysDomainObjects.SwitchlegGroupSwitchlegAssociation_AssociatedSwitchLeg_Id, (uint?)null);
                }
            }
        }

        /// <summary>
        /// Method called by ObjectCache passing data read from particular data storage to create domain object properties.
        /// </summary>
        /// <param name="reader"></param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while the fields are filled, so loading does not raise
            // property change events.
            this.SuppressEvent = true;
            this.id = reader.GetUInt32(BelridorStringsKeysDomainObjects.FieldSwitchLegGroupAssociationId).Value;
            // The where-used Id must not be null, and it is applied with SetWhereUsed after the
            // template fields are read.
            uint whereUsedDeviceId = reader.GetNotNullUInt32(BelridorStringsKeysDomainObjects.TableWhereUsedIDField);
            this.templateID = reader.GetUInt32(BelridorStringsKeysDomainObjects.FieldTemplateId);
            this.templateUsedID = reader.GetUInt32(BelridorStringsKeysDomainObjects.FieldTemplateUsedId);
            this.templateReferenceID = reader.GetUInt32(BelridorStringsKeysDomainObjects.FieldTemplateReferenceId);
            this.templateInstanceNumber = reader.GetUInt32(BelridorStringsKeysDomainObjects.FieldTemplateInstanceNumber);
            this.SetWhereUsed(whereUsedDeviceId);
            name = reader.GetNotNullString(BelridorStringsKeysDomainObjects.PropertyNameName);
            sortOrder = reader.GetNotNullInt32(BelridorStringsKeysDomainObjects.PropertyNameSortOrder);
            // The parent is held as a lazy reference, resolved through SwitchLegGroup.Fetch from
            // the stored Id when first needed, so loading an association does not load its group
            // right away.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32(BelridorStringsKeysDomainObjects.FieldParentId), SwitchLegGroup.Fetch));
            this.MarkOld();

            // Events are allowed again only for the cache add and then suppressed again, so the
            // object is in the cache before its switch leg reference is set.
            this.SuppressEvent = false;
            Cache.GetCache().Add(this);
            this.SuppressEvent = true;
            var i_AssociatedSwitchLeg = reader.GetUInt32(BelridorStringsKeysDomainObjects.SwitchlegGroupSwitchlegAssociation_AssociatedSwitchLeg_Id);
            // A null switch leg Id leaves the reference unset, so AssociatedSwitchLeg returns null
            // until a switch leg is assigned.
            if (i_AssociatedSwitchLeg != null)
            {
                associatedSwitchLeg = new ReferenceLazyLoad<uint, ObjectType, SwitchLeg>(i_AssociatedSwitchLeg, SwitchLeg.Fetch);
            }

            this.SuppressEvent = false;
        }

        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// Method to call base class member to add instance to deleted list
        /// </summary>
        protected override void DeleteInternal()
        {
            base.DeleteInternal();
        }

        /// <summary>
        /// Method to set the properties of class SwitchLegGroupSwitchLegAssociation
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Any Pre/PostValidations should be added in The rules.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            // Business rule pre-validation for this type, property and value runs before the base
            // setter stores the value.
            return base.SetPropertyInternal(propertyName, propertyValue);
        }

        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // Only a SwitchLegGroup parent yields a copy; for any other parent the method returns
            // null.
            SwitchLegGroupSwitchLegAssociation clonedSwitchLegGroupSwitchLegAssociation = null;
            SwitchLegGroup switchLegGroup = parent as SwitchLegGroup;

            if (switchLegGroup != null)
            {
                // The copy is created through the target group, so it lands in that group's
                // association list, and it is then recorded in the clipboard cache against this
                // original.
                clonedSwitchLegGroupSwitchLegAssociation = switchLegGroup.AddNewSwitchLegGroupAssociation();
                ClipboardContext.Instance.Cache.Add(this, clonedSwitchLegGroupSwitchLegAssociation);
                this.CopySingleChildPropertyInternal(clonedSwitchLegGroupSwitchLegAssociation);
            }
            return clonedSwitchLegGroupSwitchLegAssociation;
        }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            SwitchLegGroupSwitchLegAssociation clonedSwitchLegGroupSwitchLegAssociation = (SwitchLegGroupSwitchLegAssociation)target;
        }

        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            SwitchLegGroupSwitchLegAssociation clonedSwitchLegGroupSwitchLegAssociation = (SwitchLegGroupSwitchLegAssociation)cloneDomainObject;
            return true;
        }

        /// <summary>
        /// Method adds the ID of this association to the ObjectToProcessorMap as part of the compilation of the associated for transfer to the lucipcclient.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // Adds only this association's own Id to the processor map.
            ObjectToProcessorMap.Add(this.Id);
        }

        /// <summary>
        /// Method to fetch all record associated with the switchLegGroupAssociation.
        /// </summary>
        /// <param name="reader"></param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // null is valid check so can't use "ValidateAndReturn" method and "Guard" class has no method for this.
            if (reader == null)
            {
                // A null reader is rejected with the not-null message, naming the reader argument.
                throw new BelridorInvalidArgumentException(I18NStringKey.GuiMsgNotNull, new object[]
                    {
                        "reader"
                    });
            }
            // Walks every result set the reader holds and creates or reuses one association per
            // row; the loop ends when NextResult returns false.
            while (true)
            {
                while (reader.Read())
                {
                    // The returned objects are discarded, because the load works by filling the
                    // cache.
                    SwitchLegGroupSwitchLegAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
                if (reader.NextResult() == false)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Lazy reference to the assigned switch leg, built either from a stored Id with
        /// SwitchLeg.Fetch or from an assigned instance; it is null while nothing has been loaded
        /// or assigned.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, SwitchLeg> associatedSwitchLeg;

         public SwitchLeg AssociatedSwitchLeg
        {
            get 
            {
                if (associatedSwitchLeg != null)
                {
                    // Reading Value resolves the reference, which for an Id-based reference goes
                    // through SwitchLeg.Fetch.
                    return this.associatedSwitchLeg.Value;
                }

                return null;
            }
            private set
            {
                // An existing reference is updated in place, and otherwise a new reference is
                // created around the given switch leg.
                if (associatedSwitchLeg != null)
                {
                    this.associatedSwitchLeg.Value = value;
                }
                else
                {
                    this.associatedSwitchLeg = new ReferenceLazyLoad<uint, ObjectType, SwitchLeg>(value);
                }
            }
        }

        private SwitchLeg GetAssociatedSwitchLeg()
        {
            return this.AssociatedSwitchLeg;
        }

        private void SetAssociatedSwitchLeg(SwitchLeg newSwitchLeg)
        {
            //set assigned SwitchLeg
            if (this.AssociatedSwitchLeg != newSwitchLeg)
            {
                this.AssociatedSwitchLeg = newSwitchLeg;
                this.RaisePropertyChangeAndMarkDirty(BelridorStringsKeysDomainObjects.SwitchlegGroupSwitchlegAssociation_AssociatedSwitchLeg);
                SwitchLegGroup switchleggroup = (SwitchLegGroup)this.BelridorParent;
                // Finds the first of the group's switch legs that is assigned on a fixture
                // controller (IsAssignedOnPowPakFixtureController), and its ballast link becomes
                // the target for the new switch leg.
                SwitchLeg fixtureSwitchleg = switchleggroup.GetAssociatedSwitchLegs().FirstOrDefault(swl => swl.IsAssignedOnPowPakFixtureController);
                if (fixtureSwitchleg != null && newSwitchLeg != null && fixtureSwitchleg.AssociatedBallastLink != newSwitchLeg.AssociatedBallastLink)
                {
                    // The new switch leg is moved to that link only if it shares the fixture
                    // switch leg's zone or has no zone; for example, a switch leg in zone B stays
                    // on its link when the fixture switch leg is in zone A.
                    if (fixtureSwitchleg.AssociatedZone == newSwitchLeg.AssociatedZone || newSwitchLeg.AssociatedZone == null)
                    {
                        newSwitchLeg.AssignToLink(fixtureSwitchleg.AssociatedBallastLink);
                    }
                }

                GraphicalSwitchLegGroup switchlegGroup = switchleggroup.GetAssignedGraphicalObject() as GraphicalSwitchLegGroup;
                // The graphic, controller and emergency updates below run only when a switch leg
                // is being assigned and the group has an undeleted graphical object and at least
                // one association; clearing the switch leg skips all of them.
                if (newSwitchLeg != null && switchlegGroup != null && !switchlegGroup.IsDeleted && switchleggroup.ObservableSwitchLegGroupSwitchLegAssociations.Any())
                {
                    switchlegGroup.UpdateGraphicalData(true);
                    // The controller's communications master is redrawn only if it has a default
                    // graphical object and at least one link connection.
                    if (newSwitchLeg.ZonableControllerAssignedTo != null && newSwitchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.DefaultAssignedGraphicalObject != null && newSwitchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.GetOwnerLinkNodes(LinkType.LinkConnection).Any())
                    {
                        newSwitchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.DefaultAssignedGraphicalObject.UpdateGraphicalData(true);
                    }
                    // The emergency flag changes only when the switch leg has more than one
                    // graphical object and cannot have mixed emergency fixtures; for example, with
                    // two graphics and an emergency mode type the group is set as emergency.
                    if (newSwitchLeg.GetAssignedGraphicalObjects().Count > 1 && !newSwitchLeg.CanHaveMixedEmergencyFixtures)
                    {
                        if (newSwitchLeg.EmergencyModeType.IsEmergencyModeType())
                        {
                            if (!switchlegGroup.IsSetAsEmergency)
                            {
                                switchlegGroup.IsSetAsEmergency = true;
                            }
                        }
                        else if (!switchleggroup.GetAssociatedSwitchLegs().Any(swl => swl.IsEmergencyModeSupported && swl.EmergencyModeType.IsEmergencyModeType()))
                        {
                            switchlegGroup.IsSetAsEmergency = false;
                        }
                    }

                    // Runs whenever the block above is entered, even when the emergency flag was
                    // left unchanged.
                    newSwitchLeg.ResetEmergencyModeType();
                }
            }
        }

        /// <summary>
        /// The load path sets the reference directly, without the change event, link moves or
        /// redraws that SetAssociatedSwitchLeg performs.
        /// </summary>
        private void LoadAssociatedSwitchLeg(SwitchLeg switchLeg)
        {
            this.AssociatedSwitchLeg = switchLeg;
        }

        public void SetAssociationCallback(AssociationCallbackMethods<SwitchLegGroupSwitchLegAssociation, SwitchLeg> callbackMethods)
        {
            // The unassign delegate is chosen at call time: the framework's null delegate when no
            // switch leg is assigned, and otherwise the current switch leg's unassign method,
            // which stays bound until this method is called again.
            callbackMethods.SetCallbackMethods(this.GetAssociatedSwitchLeg,
                                               this.SetAssociatedSwitchLeg,
                                               AssociatedSwitchLeg == null ? callbackMethods.NullUnassignDelegate : this.AssociatedSwitchLeg.UnassignSwitchLegGroupSwitchLegAssociation,
                                               this.LoadAssociatedSwitchLeg);
        }
    }
}
