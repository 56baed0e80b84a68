/*
 * Lets a design project discard unsaved user changes, and create, insert and reorder its child
 * objects. CancelChangedUserList reads dirty users and dirty user area, time-clock and macro
 * associations from the shared cache. It drops all three association kinds before the users and
 * reports whether anything was discarded. The AddNew, Insert and Move methods switch on ObjectType
 * and hand the work to the one child list that holds that kind of object, so several fixture
 * subtypes share ChildFixtures and four annotation template kinds share ChildAnnotationTemplates.
 * A type that an overload does not list raises NotSupportedException, with a localized message
 * naming the child type and this project's own ObjectType.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.ServiceModel;
using Belridor.Services.Core.LAPFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Collections.Concurrent;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.TelsaTra;

#nullable enable

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Project : ProjectDomainObjectBase, ICustomWordDictionary, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IInstanceDataProvider<ProjectInstanceData>
    {
        /// <summary>
        /// Discards pending user edits by removing dirty cache entries and clearing the in-memory
        /// lists that point at them, and returns true when at least one of the four dirty sets was
        /// non-empty.
        /// </summary>
        public bool CancelChangedUserList()
        {

            // Stays false when all four dirty sets are empty, so a false return means neither the
            // cache nor any user list was touched.
            bool result = false;
            // All four dirty sets are fetched before any removal happens, and the three
            // association kinds are handled before the users themselves.
            Dictionary<uint, IDomainObject> dirtyUsers = Cache.GetCache().GetAllDirtyItems(ObjectType.User);
            Dictionary<uint, IDomainObject> dirtyUserAreaAssoc = Cache.GetCache().GetAllDirtyItems(ObjectType.UserAreaAssociation);
            Dictionary<uint, IDomainObject> dirtyUserTimeClockAssoc = Cache.GetCache().GetAllDirtyItems(ObjectType.UserTimeClockAssociation);
            Dictionary<uint, IDomainObject> dirtyUserMacroAssoc = Cache.GetCache().GetAllDirtyItems(ObjectType.UserMacroAssociation);
            // Area associations first: every dirty one is removed from the cache, and its user's
            // whole area association list is emptied.
            if (dirtyUserAreaAssoc.Count > 0)
            {
                // Enumerates a copy of the keys rather than the dictionary itself, so removing
                // items from the cache inside the loop cannot break the enumeration.
                foreach (uint key in new List<uint>(dirtyUserAreaAssoc.Keys))
                {
                    // The hard cast throws InvalidCastException if an item returned for
                    // ObjectType.UserAreaAssociation is not a UserAreaAssociation.
                    var usrAreaAssoc = (UserAreaAssociation)dirtyUserAreaAssoc[key];
                    var usr = usrAreaAssoc.User;
                    // Clear empties the user's entire list, not only the dirty entry; for a user
                    // with three area associations of which one is dirty, all three leave the list
                    // but only that one is removed from the cache.
                    if (usr.UserAreaAssociations != null)
                    {
                        usr.UserAreaAssociations.Clear();
                    }

                    // Looks the item up again by key; this is the same object that was cast above.
                    Cache.GetCache().Remove(dirtyUserAreaAssoc[key]);
                    // since everything is killed, just set the field to null
                    usr.SetProperty("UserAreaAssociationList", null);
                }
                // Any dirty area association makes the call report true, even if nothing else was
                // dirty.
                result = true;
            }

            // Time-clock associations follow the same pattern as the area associations, with the
            // user reached through the association's User property.
            if (dirtyUserTimeClockAssoc.Count > 0)
            {
                // Again enumerates a key copy so cache removals inside the loop are independent of
                // the enumeration.
                foreach (uint key in new List<uint>(dirtyUserTimeClockAssoc.Keys))
                {
                    var usrTimeClockAssoc = (UserTimeClockAssociation)dirtyUserTimeClockAssoc[key];
                    var usr = usrTimeClockAssoc.User;
                    if (usr.UserTimeClockAssociations != null)
                    {
                        usr.UserTimeClockAssociations.Clear();
                    }

                    // Only the dirty time-clock association is removed from the cache; its clean
                    // siblings are just dropped from the cleared list.
                    Cache.GetCache().Remove(dirtyUserTimeClockAssoc[key]);
                    // since everything is killed, just set the field to null
                    usr.SetProperty("UserTimeClockAssociationList", null);
                }

                result = true;
            }

            // Macro associations use the same pattern, but reach their owner differently from the
            // other two kinds.
            if (dirtyUserMacroAssoc.Count > 0)
            {
                foreach (uint key in new List<uint>(dirtyUserMacroAssoc.Keys))
                {
                    var usrMacroAssoc = (UserMacroAssociation)dirtyUserMacroAssoc[key];
                    // The user comes from BelridorParent cast to User rather than from a User
                    // property; the cast throws InvalidCastException if that parent is not a User.
                    var usr = (User)usrMacroAssoc.BelridorParent;
                    if (usr.UserMacroAssociations != null)
                    {
                        usr.UserMacroAssociations.Clear();
                    }

                    // The property names passed to SetProperty in these loops are plain strings,
                    // so the compiler does not check them against the user type.
                    Cache.GetCache().Remove(dirtyUserMacroAssoc[key]);
                    // since everything is killed, just set the field to null
                    usr.SetProperty("UserMacroAssociationsList", null);
                }

                result = true;
            }

            // Users go last, after every dirty association has already been detached from them.
            if (dirtyUsers.Count > 0)
            {
                // The null-conditional is needed because users can already be null, for example
                // after an earlier call to this method set it to null below.
                users?.Clear();

                // Only dirty users are removed from the cache; clean users stay cached and simply
                // leave the list when the field is nulled.
                foreach (uint key in new List<uint>(dirtyUsers.Keys))
                {
                    Cache.GetCache().Remove(dirtyUsers[key]);
                }
                // Leaves the project with no user list after the Clear above, rather than an empty
                // one.
                users = null;
                result = true;
            }
            return result;
        }

        #region AddNew DomainObject
        #region AddNewChild DomainObject Non-Value Methods
        /// <summary>
        /// The DeviceToolbox overloads differ only in placement and naming: without an index the
        /// new toolbox is appended, with an index it is inserted at that position, and a childName
        /// names it.
        /// </summary>
        internal DomainObjectBase AddNewChildInternalDeviceToolbox(DesignAction actionId) => ChildDeviceToolboxes.AddNew(actionId);
        internal DomainObjectBase AddNewChildInternalDeviceToolbox(int index, DesignAction actionId) => ChildDeviceToolboxes.InsertNew(index, actionId);
        internal DomainObjectBase AddNewChildInternalDeviceToolbox(string childName, DesignAction actionId) => ChildDeviceToolboxes.AddNew(childName, actionId);
        /// <summary>
        /// Creates the device template from a read-only template and returns it typed as
        /// ProjectDomainObjectBase rather than DomainObjectBase.
        /// </summary>
        internal ProjectDomainObjectBase AddNewDeviceTemplateChildInternal(DeviceTemplateReadOnly template)
        => ChildDeviceTemplates.AddNew(template);
        internal DomainObjectBase AddNewChildInternalDeviceToolbox(int index, string childName, DesignAction actionId) => ChildDeviceToolboxes.InsertNew(index, childName, actionId);
        /// <summary>
        /// Adds a load-type entry with its boost percentage to LoadTypeValuesList, not to one of
        /// the Child lists.
        /// </summary>
        internal DomainObjectBase AddLoadTypeValuesInternal(LoadType loadType, double boostPercentage)
        => LoadTypeValuesList.AddNew(loadType, boostPercentage);
        /// <summary>
        /// Inserts a faceplate system group color at the given index; the overload below appends
        /// one instead.
        /// </summary>
        internal DomainObjectBase AddNewFaceplateSystemGroupColorInternal(int index, FaceplateSystemGroupInfo faceplateSystemGroupInfo) => ChildFacePlateSystemGroupColors.InsertNew(index, faceplateSystemGroupInfo);
        internal DomainObjectBase AddNewFaceplateSystemGroupColorInternal(FaceplateSystemGroupInfo faceplateSystemGroupInfo) => ChildFacePlateSystemGroupColors.AddNew(faceplateSystemGroupInfo);

        #endregion AddNewChild DomainObject Non-Value Methods

        #region AddNewChild DomainObject Overrides
        /// <summary>
        /// Parameterless creation: dispatches on the requested type to the matching child list,
        /// which creates and appends the new object.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            switch (childObjectType)
            {
                // All fixture subtypes share ChildFixtures; the requested type is passed on so the
                // list can create that subtype.
                case ObjectType.Fixture:
                case ObjectType.LightingFixture:
                case ObjectType.ShadingFixture:
                case ObjectType.OccupancyVacancyFixture:
                case ObjectType.AreaControllerFixture:
                case ObjectType.HVACFixture:
                case ObjectType.PhantomCrossLink:
                    return ChildFixtures.AddNew(childObjectType);
                case ObjectType.Domain:
                    return Domains.AddNew();
                case ObjectType.AreaTemplate:
                    return ChildAreaTemplates.AddNew();
                case ObjectType.AreaGroup:
                    return ChildAreaGroups.AddNew();
                case ObjectType.Riser:
                    return ChildRisers.AddNew();
                case ObjectType.User:
                    return Users.AddNew();
                case ObjectType.ContactInformation:
                    return ChildContactInformations.AddNew();
                case ObjectType.DeviceTemplate:
                    return ChildDeviceTemplates.AddNew();
                case ObjectType.NotesTemplate:
                case ObjectType.FieldLabelTemplate:
                case ObjectType.TextTemplate:
                case ObjectType.EngravingTemplate:
                    // The four annotation template kinds share one list, which gets the requested
                    // type to pick the kind.
                    return ChildAnnotationTemplates.AddNew(childObjectType);
                case ObjectType.ColorSwatchTemplate:
                    return ChildColorSwatchTemplates.AddNew();
                case ObjectType.NaturalShow:
                    return ChildNaturalShows.AddNew();
                case ObjectType.PowerOnState:
                    return ChildPowerOnStates.AddNew();

                // CloudCoverageManager is created only by this overload and goes through a private
                // helper instead of a child list.
                case ObjectType.CloudCoverageManager:
                    return AddCloudCoverageManagerPrivate();

                // Any type not listed above, including those accepted by other overloads such as
                // FixtureGroup, throws NotSupportedException.
                default:
                    throw new NotSupportedException(
                        stringManager.GetExceptionString(
                            I18NStringKey.ChildNotSupported,
                            childObjectType.ToString(), 
                            ObjectType.ToString()));
            }
        }
        /// <summary>
        /// Named creation; it accepts FixtureGroup, which the parameterless overload does not, but
        /// rejects AreaTemplate, DeviceTemplate and CloudCoverageManager.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
        {
            switch (childObjectType)
            {
                case ObjectType.Fixture:
                case ObjectType.LightingFixture:
                case ObjectType.ShadingFixture:
                case ObjectType.OccupancyVacancyFixture:
                case ObjectType.AreaControllerFixture:
                case ObjectType.HVACFixture:
                case ObjectType.PhantomCrossLink:
                    return ChildFixtures.AddNew(childObjectType, name);
                case ObjectType.FixtureGroup:
                    // The cast makes the call resolve to the base list's AddNew(string) overload.
                    return ((DomainObjectListBase<FixtureGroup, Project>)ChildFixtureGroups).AddNew(name);
                case ObjectType.Domain:
                    return Domains.AddNew(name);
                case ObjectType.User:
                    return Users.AddNew(name);
                case ObjectType.ContactInformation:
                    return ChildContactInformations.AddNew(name);
                case ObjectType.NotesTemplate:
                case ObjectType.FieldLabelTemplate:
                case ObjectType.TextTemplate:
                case ObjectType.EngravingTemplate:
                    return ChildAnnotationTemplates.AddNew(childObjectType, name);
                case ObjectType.AreaGroup:
                    return ChildAreaGroups.AddNew(name);
                case ObjectType.Riser:
                    return ChildRisers.AddNew(name);
                case ObjectType.ColorSwatchTemplate:
                    return ChildColorSwatchTemplates.AddNew(name);
                case ObjectType.NaturalShow:
                    // The same cast to the base list type resolves AddNew(name) for natural shows.
                    return ((DomainObjectListBase<NaturalShow, Project>)ChildNaturalShows).AddNew(name);
                case ObjectType.PowerOnState:
                    return ChildPowerOnStates.AddNew(name);
                default:
                    throw new NotSupportedException(
                        stringManager.GetExceptionString(
                            I18NStringKey.ChildNotSupported,
                            childObjectType.ToString(), 
                            ObjectType.ToString()));
            }
        }
        /// <summary>
        /// Creation at a position; only fixtures, domains, contact information, annotation
        /// templates, color swatches, natural shows and power-on states can be inserted this way,
        /// so users, risers and area groups throw here.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index)
        {
            switch (childObjectType)
            {
                case ObjectType.Fixture:
                case ObjectType.LightingFixture:
                case ObjectType.ShadingFixture:
                case ObjectType.OccupancyVacancyFixture:
                case ObjectType.AreaControllerFixture:
                case ObjectType.HVACFixture:
                case ObjectType.PhantomCrossLink:
                    // The requested subtype and the index both go to ChildFixtures, so a new
                    // fixture of any subtype can land among existing fixtures of other subtypes.
                    return ChildFixtures.InsertNew(childObjectType, index);
                case ObjectType.Domain:
                    return Domains.InsertNew(index);
                case ObjectType.ContactInformation:
                    return ChildContactInformations.InsertNew(index);
                case ObjectType.NotesTemplate:
                case ObjectType.FieldLabelTemplate:
                case ObjectType.TextTemplate:
                case ObjectType.EngravingTemplate:
                    return ChildAnnotationTemplates.InsertNew(childObjectType, index);
                case ObjectType.ColorSwatchTemplate:
                    return ChildColorSwatchTemplates.InsertNew(index);
                case ObjectType.NaturalShow:
                    return ChildNaturalShows.InsertNew(index);
                case ObjectType.PowerOnState:
                    return ChildPowerOnStates.InsertNew(index);
                default:
                    throw new NotSupportedException(
                        stringManager.GetExceptionString(
                            I18NStringKey.ChildNotSupported,
                            childObjectType.ToString(), 
                            ObjectType.ToString()));
            }
        }
        /// <summary>
        /// Creation at a position with a name; it covers the same types as the index-only overload
        /// plus AreaTemplate.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name)
        {
            switch (childObjectType)
            {
                case ObjectType.Fixture:
                case ObjectType.LightingFixture:
                case ObjectType.ShadingFixture:
                case ObjectType.OccupancyVacancyFixture:
                case ObjectType.AreaControllerFixture:
                case ObjectType.HVACFixture:
                case ObjectType.PhantomCrossLink:
                    return ChildFixtures.InsertNew(childObjectType, index, name);
                case ObjectType.Domain:
                    return Domains.InsertNew(index, name);
                case ObjectType.ContactInformation:
                    return ChildContactInformations.InsertNew(index, name);
                case ObjectType.NotesTemplate:
                case ObjectType.FieldLabelTemplate:
                case ObjectType.TextTemplate:
                case ObjectType.EngravingTemplate:
                    return ChildAnnotationTemplates.InsertNew(childObjectType, index, name);
                case ObjectType.AreaTemplate:
                    // Unlike the other area template calls, this insert also passes the requested
                    // type to the list.
                    return ChildAreaTemplates.InsertNew(childObjectType, index, name);
                case ObjectType.ColorSwatchTemplate:
                    return ChildColorSwatchTemplates.InsertNew(index, name);
                case ObjectType.NaturalShow:
                    return ChildNaturalShows.InsertNew(index, name);
                case ObjectType.PowerOnState:
                    return ChildPowerOnStates.InsertNew(index, name);
                default:
                    throw new NotSupportedException(
                        stringManager.GetExceptionString(
                            I18NStringKey.ChildNotSupported,
                            childObjectType.ToString(), 
                            ObjectType.ToString()));
            }
        }
        #endregion AddNewChild DomainObject Overrides

        #region child-object only methods

        /// <summary>
        /// Fixture-only creation with a load type and a fixture group; any non-fixture type throws.
        /// </summary>
        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, LoadType loadType, FixtureGroup fixtureGroup)
        {
            switch (childObjectType)
            {
                case ObjectType.Fixture:
                case ObjectType.LightingFixture:
                case ObjectType.ShadingFixture:
                case ObjectType.OccupancyVacancyFixture:
                case ObjectType.AreaControllerFixture:
                case ObjectType.HVACFixture:
                case ObjectType.PhantomCrossLink:
                    return ChildFixtures.AddNew(childObjectType, loadType, fixtureGroup);
                default:
                    throw new NotSupportedException(
                        stringManager.GetExceptionString(
                            I18NStringKey.ChildNotSupported,
                            childObjectType.ToString(),
                            ObjectType.ToString()));
            }
        }

        /// <summary>
        /// Fixture-only creation assigned to a fixture group without a load type.
        /// </summary>
        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, FixtureGroup fixtureGroup)
        {
            switch (childObjectType)
            {
                case ObjectType.Fixture:
                case ObjectType.LightingFixture:
                case ObjectType.ShadingFixture:
                case ObjectType.OccupancyVacancyFixture:
                case ObjectType.AreaControllerFixture:
                case ObjectType.HVACFixture:
                case ObjectType.PhantomCrossLink:
                    return ChildFixtures.AddNew(childObjectType, fixtureGroup);
                default:
                    throw new NotSupportedException(
                        stringManager.GetExceptionString(
                            I18NStringKey.ChildNotSupported,
                            childObjectType.ToString(),
                            ObjectType.ToString()));
            }
        }

        /// <summary>
        /// Fixture-only insertion at an index within ChildFixtures, assigned to the given fixture
        /// group.
        /// </summary>
        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, FixtureGroup fixtureGroup)
        {
            switch (childObjectType)
            {
                case ObjectType.Fixture:
                case ObjectType.LightingFixture:
                case ObjectType.ShadingFixture:
                case ObjectType.OccupancyVacancyFixture:
                case ObjectType.AreaControllerFixture:
                case ObjectType.HVACFixture:
                case ObjectType.PhantomCrossLink:
                    return ChildFixtures.InsertNew(childObjectType, index, fixtureGroup);
                default:
                    throw new NotSupportedException(
                        stringManager.GetExceptionString(
                            I18NStringKey.ChildNotSupported,
                            childObjectType.ToString(),
                            ObjectType.ToString()));
            }
        }

        #endregion

        /// <summary>
        /// Builds a ready-to-use natural show: a show with six steps, timing refreshed for the ramp
        /// steps, and a curve guide for the root area.
        /// </summary>
        internal NaturalShow AddNewBasicNaturalShowInternal(uint? naturalShowTemplateID = null)
        {
            NaturalShow basicNaturalShow;
            // With no template ID the show is created plainly; otherwise the nullable ID is passed
            // through to the list's AddNew.
            if (naturalShowTemplateID == null)
                basicNaturalShow = ChildNaturalShows.AddNew();
            else
                basicNaturalShow = ChildNaturalShows.AddNew(naturalShowTemplateID);
            // Adds steps numbered 0 through 5 in order, so the show always starts with exactly six
            // steps.
            basicNaturalShow.AddNewNaturalShowStep(0);
            basicNaturalShow.AddNewNaturalShowStep(1);
            basicNaturalShow.AddNewNaturalShowStep(2);
            basicNaturalShow.AddNewNaturalShowStep(3);
            basicNaturalShow.AddNewNaturalShowStep(4);
            basicNaturalShow.AddNewNaturalShowStep(5);
            // These two notifications refer to steps by number, so they run only after all six
            // steps exist.
            basicNaturalShow.OnChildStepTimePropertiesChange(BasicNaturalShowStepNumber.RampDownStartStepNumber);
            basicNaturalShow.OnChildStepTimePropertiesChange(BasicNaturalShowStepNumber.RampUpStartStepNumber);
            // The curve guide is attached last, after the steps and their timing are in place, and
            // is tied to the project's root area.
            basicNaturalShow.AddNewNaturalShowCurveGuideInternal(GetRootArea());
            return basicNaturalShow;
        }

        /// <summary>
        /// Creates a color swatch from a CCT value, CIE 1931 x and y chromaticity coordinates, a
        /// vibrancy value and the auto-vibrancy flag, appended to ChildColorSwatchTemplates.
        /// </summary>
        internal DomainObjectBase AddNewColorSwatchTemplateInternal(string name, int cctColor, double cie1931x, double cie1931y, int vibrancy, bool isAutoVibrancyOn)
        {
            return ChildColorSwatchTemplates.AddNew(name, cctColor, cie1931x, cie1931y, vibrancy, isAutoVibrancyOn);
        }

        /// <summary>
        /// Creates a user from login, password, email and role; the overloads below add a context
        /// name and type, and then a passcode and application access type.
        /// </summary>
        internal User AddNewUserInternal(string loginId, string password, string emailAddress, UserRoleEnum userRole)
        {
            return Users.AddNew(loginId, password, emailAddress, userRole);
        }

        /// <summary>
        /// Same as above with a principal context name and context type; unlike its siblings this
        /// method name is spelled AddNewUserInteral.
        /// </summary>
        internal User AddNewUserInteral(string loginId, string password, string emailAddress, string contextName, PrincipalContextEnum contextType, UserRoleEnum userRole)
        {
            return Users.AddNew(loginId, password, emailAddress, contextName, contextType, userRole);
        }

        /// <summary>
        /// The fullest user overload, adding a passcode and a GulliverApplicationId access type to
        /// the context data.
        /// </summary>
        internal User AddNewUserInternal(string loginId, string password, string passcode, string emailAddress, string contextName, PrincipalContextEnum contextType, UserRoleEnum userRole, GulliverApplicationId accessType)
        {
            return Users.AddNew(loginId, password, passcode, emailAddress, contextName, contextType, userRole, accessType);
        }

        /// <summary>
        /// System users go to SystemUsers, a list separate from Users, and are created from login
        /// and password only.
        /// </summary>
        internal SystemUser AddNewSystemUserInternal(string loginId, string password)
        {
            return SystemUsers.AddNew(loginId, password);
        }

        #endregion
        #region MoveChild DomainObject

        /// <summary>
        /// Reattaches an existing child by appending it to the list for its type, so the caller
        /// decides where the child came from.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.Fixture:
                // Keypad fixture types are accepted here although none of the creation overloads
                // accept them; each is cast to Fixture and goes into ChildFixtures.
                case ObjectType.LightingFixtureKeypad:
                case ObjectType.ShadingFixtureKeypad:
                case ObjectType.LightingFixture:
                case ObjectType.ShadingFixture:
                case ObjectType.OccupancyVacancyFixture:
                case ObjectType.AreaControllerFixture:
                case ObjectType.HVACFixture:
                case ObjectType.PhantomCrossLink:
                    ChildFixtures.Add((Fixture)child);
                    return;
                case ObjectType.Domain:
                    Domains.Add((Domain)child);
                    return;
                case ObjectType.DeviceToolbox:
                    ChildDeviceToolboxes.Add((DeviceToolbox)child);
                    return;
                case ObjectType.AreaTemplate:
                    ChildAreaTemplates.Add((AreaTemplate)child);
                    return;
                case ObjectType.AreaGroup:
                    ChildAreaGroups.Add((AreaGroup)child);
                    return;
                case ObjectType.Riser:
                    ChildRisers.Add((Riser)child);
                    return;
                case ObjectType.ContactInformation:
                    ChildContactInformations.Add((ContactInformation)child);
                    return;
                case ObjectType.FaceplateSystemGroupColor:
                    ChildFacePlateSystemGroupColors.Add((FaceplateSystemGroupColor)child);
                    return;
                case ObjectType.NaturalShow:
                    ChildNaturalShows.Add((NaturalShow)child);
                    return;
                case ObjectType.PowerOnState:
                    ChildPowerOnStates.Add((PowerOnState)child);
                    return;
                default:
                    throw new NotSupportedException(
                        stringManager.GetExceptionString(
                            I18NStringKey.ChildNotSupported,
                            child.ObjectType.ToString(), 
                            ObjectType.ToString()));
            }
        }

        /// <summary>
        /// Reattaches an existing child at a given index in its list; AreaTemplate, AreaGroup and
        /// Riser, which the overload above accepts, throw here.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            switch (child.ObjectType)
            {
                case ObjectType.Fixture:
                case ObjectType.LightingFixtureKeypad:
                case ObjectType.ShadingFixtureKeypad:
                case ObjectType.LightingFixture:
                case ObjectType.ShadingFixture:
                case ObjectType.OccupancyVacancyFixture:
                case ObjectType.AreaControllerFixture:
                case ObjectType.HVACFixture:
                case ObjectType.PhantomCrossLink:
                    ChildFixtures.Insert(index, (Fixture)child);
                    return;
                case ObjectType.Domain:
                    Domains.Insert(index, (Domain)child);
                    return;
                case ObjectType.DeviceToolbox:
                    ChildDeviceToolboxes.Insert(index, (DeviceToolbox)child);
                    return;
                case ObjectType.ContactInformation:
                    ChildContactInformations.Insert(index, (ContactInformation)child);
                    return;
                case ObjectType.FaceplateSystemGroupColor:
                    ChildFacePlateSystemGroupColors.Insert(index, (FaceplateSystemGroupColor)child);
                    return;
                case ObjectType.NaturalShow:
                    ChildNaturalShows.Insert(index, (NaturalShow)child);
                    return;
                case ObjectType.PowerOnState:
                    ChildPowerOnStates.Insert(index, (PowerOnState)child);
                    return;
                default:
                    throw new NotSupportedException(
                        stringManager.GetExceptionString(
                            I18NStringKey.ChildNotSupported,
                            child.ObjectType.ToString(), 
                            ObjectType.ToString()));
            }
        }

        /// <summary>
        /// Reorders a child so it sits just before refChild in the same list; only sheets, area
        /// groups, risers, area templates and RFIs are supported.
        /// </summary>
        internal override void MoveBeforeInternal(DomainObjectBase child, DomainObjectBase refChild)
        {
            switch (child.ObjectType)
            {
                case ObjectType.GraphicalSheet:
                    // refChild is cast to the child's own type, so passing a reference object of
                    // another type throws InvalidCastException.
                    ChildGraphicalSheets.InsertBefore((GraphicalSheet)child, (GraphicalSheet)refChild);
                    return;
                case ObjectType.AreaGroup:
                    ChildAreaGroups.InsertBefore((AreaGroup)child, (AreaGroup)refChild);
                    return;
                case ObjectType.Riser:
                    ChildRisers.InsertBefore((Riser)child, (Riser)refChild);
                    return;
                case ObjectType.AreaTemplate:
                    ChildAreaTemplates.InsertBefore((AreaTemplate)child, (AreaTemplate)refChild);
                    return;
                case ObjectType.RFI:
                    ChildRFIs.InsertBefore((RFI)child, (RFI)refChild);
                    return;
                default:
                    throw new NotSupportedException(
                        stringManager.GetExceptionString(
                            I18NStringKey.ChildNotSupported,
                            child.ObjectType.ToString(), 
                            ObjectType.ToString()));
            }
        }

        /// <summary>
        /// Mirror of MoveBeforeInternal that places the child just after refChild, with the same
        /// supported types and the same cast rule for refChild.
        /// </summary>
        internal override void MoveAfterInternal(DomainObjectBase child, DomainObjectBase refChild)
        {
            switch (child.ObjectType)
            {
                case ObjectType.GraphicalSheet:
                    ChildGraphicalSheets.InsertAfter((GraphicalSheet)child, (GraphicalSheet)refChild);
                    return;
                case ObjectType.AreaGroup:
                    ChildAreaGroups.InsertAfter((AreaGroup)child, (AreaGroup)refChild);
                    return;
                case ObjectType.Riser:
                    ChildRisers.InsertAfter((Riser)child, (Riser)refChild);
                    return;
                case ObjectType.AreaTemplate:
                    ChildAreaTemplates.InsertAfter((AreaTemplate)child, (AreaTemplate)refChild);
                    return;
                case ObjectType.RFI:
                    ChildRFIs.InsertAfter((RFI)child, (RFI)refChild);
                    return;
                default:
                    throw new NotSupportedException(
                        stringManager.GetExceptionString(
                            I18NStringKey.ChildNotSupported,
                            child.ObjectType.ToString(), 
                            ObjectType.ToString()));
            }
        }
        #endregion
    }
}
