/*
 * Models the template that decides which shade groups the buttons of a shade-group button group
 * control. The mode is held in ShadeGroupsToControl: either every shade group in the parent area,
 * or an explicit list kept as child template assignments. The static constructor registers
 * duplicate-assignment and control-type rules for the add-assignment and move-child commands.
 * Changes arrive through SetPropertyInternal, which pre-validates and then runs the mode setter
 * that clears or snapshots assignments. FetchInternal checks the delete list, then the cache, then
 * the database; WriteProperties persists the mode, and ApplyTemplateToButtons pushes template info
 * to buttons before copying a project preference.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This object represents the template that would be used to assign loads to a shade group button group.
    /// This template can be applied to any number of ShadeGroupButtonGroup objects.
    /// </summary>
    public class ShadeGroupButtonGroupTemplate : ButtonGroupTemplate
    {
        /// <summary>
        /// Temp which loads can be assigned to the template
        /// </summary>
        private TemplateLoadsToControl shadeGroupsToControl;

        #region Static Constructor
        /// <summary>
        /// Static Constructor for the class initializes all the business rules for this class.
        /// </summary>
        static ShadeGroupButtonGroupTemplate()
        {
            // Add Business Rule for Object Sequence should be assignable
            Belridor.Gulliver.DomainObjects.BusinessRules.DuplicateAssignableObjectsInButtonGroupTemplate.Create(
                typeof(ShadeGroupButtonGroupTemplate), typeof(Commands.AddNewTemplateAssignmentCommand), I18NStringKey.BtnGrpTmpltShdGrpButtonGroupCantCreateDupAssignment);
            // The same duplicate-assignment rule is registered a second time for MoveChildCommand,
            // so moving an assignment into this template is checked the same way as adding one;
            // both registrations share one message key.
            Belridor.Gulliver.DomainObjects.BusinessRules.DuplicateAssignableObjectsInButtonGroupTemplate.Create(
                typeof(ShadeGroupButtonGroupTemplate), typeof(Commands.MoveChildCommand), I18NStringKey.BtnGrpTmpltShdGrpButtonGroupCantCreateDupAssignment);

            // Control-type rules are likewise registered once per command, for adding and for
            // moving an assignment, with a shade-group specific message key.
            Belridor.Gulliver.DomainObjects.BusinessRules.TemplateAssignableObjectOfAllowableControlType.Create(
                typeof(ShadeGroupButtonGroupTemplate), typeof(Commands.AddNewTemplateAssignmentCommand), I18NStringKey.ErrTmpltAssObjCtrlShadeGrpTypeNotAllowedOnTempl);
            Belridor.Gulliver.DomainObjects.BusinessRules.TemplateAssignableObjectOfAllowableControlType.Create(
                typeof(ShadeGroupButtonGroupTemplate), typeof(Commands.MoveChildCommand), I18NStringKey.ErrTmpltAssObjCtrlShadeGrpTypeNotAllowedOnTempl);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets and sets the Temp which loads can be assigned to the template
        /// </summary>
        public TemplateLoadsToControl ShadeGroupsToControl
        {
            get { return shadeGroupsToControl; }
            // The setter is internal, so code outside this assembly changes the mode only through
            // SetPropertyInternal, which pre-validates first. Assigning the value the field
            // already holds does nothing, not even a property-change event.
            internal set
            {
                // The setter never stores NotDefined; the parameterized constructor and the
                // database load assign the field directly and skip this check.
                if (value == TemplateLoadsToControl.NotDefined)
                {
                    throw new BelridorInvalidArgumentException(I18NStringKey.WarnTmpltInvalidLoadsToControl);
                }

                if (shadeGroupsToControl != value)
                {
                    // Switching to the area-wide mode drops the explicit assignments and the
                    // button programming built from them, since in that mode the assignable list
                    // comes from the area instead.
                    if (value == TemplateLoadsToControl.AllLoadsInSameAreaAsControl)
                    {
                        ClearTemplateAssignmentsAndButtonProgrammingModels();
                    }
                    else
                    {
                        // Create child assignments, so that when external file write happens it will not clear assignments.
                        // This can only happen while making changes to multiple template properties. 
                        foreach (IAssignableObject assignableObject in AssignableObjects)
                        {
                            // AssignableObjects is read before the field changes, so it still
                            // reflects the old mode. Switching from the area-wide mode to
                            // MultipleLoads therefore turns every shade group currently in the
                            // parent area into an explicit child assignment; moving this loop
                            // below the field assignment would change what gets copied.
                            ChildTemplateAssignments.AddNew(assignableObject);
                        }
                    }

                    // The field is written only after the assignment work above, and the change
                    // event and dirty mark happen only when the value actually differs.
                    shadeGroupsToControl = value;
                    RaisePropertyChangeAndMarkDirty("ShadeGroupsToControl");
                }
            }
        }

        /// <summary>
        /// Gets the list of IAssignableObjects that can be assigned to this template
        /// </summary>
        public override ReadOnlyCollection<IAssignableObject> AssignableObjects
        {
            get
            {
                // In MultipleLoads mode the list is exactly the explicit child assignments; every
                // other mode falls through to the area lookup below.
                if (ShadeGroupsToControl == TemplateLoadsToControl.MultipleLoads)
                {
                    return ChildTemplateAssignmentsAssignableObjects;
                }
                else
                {
                    // A fresh list is built on every read, so callers get a snapshot of the area's
                    // shade groups at that moment; with no parent area it stays empty.
                    List<IAssignableObject> loadsInArea = new List<IAssignableObject>();
                    Area area = GetParentArea();
                    if (area != null)
                    {
                        foreach (ShadeGroup load in area.GetShadeGroups())
                        {
                            loadsInArea.Add(load);
                        }
                    }

                    return loadsInArea.AsReadOnly();
                }
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Default Constructor used to implement IDomainObject.
        /// </summary>
        public ShadeGroupButtonGroupTemplate()
        {
            // Only the object type is set here; the mode and everything else are filled in
            // afterwards by InitializeFromDatabase or DBFetch, as FetchInternal does.
            ObjectType = ObjectType.ShadeGroupButtonGroupTemplate;
        }

        /// <summary>
        /// Initializes the ShadeGroupButtonGroupTemplate
        /// </summary>
        /// <param name="name">Name of the Button Group Template</param>
        /// <param name="templateButtonGroupInfo">TemplateButtonGroupInfo to use</param>
        /// <param name="belridorParent">Parent of the object in Belridor internal hierarchy</param>
        /// <param name="shadeGroupsToControl">Temp which loads can be assigned to the template</param>
        public ShadeGroupButtonGroupTemplate(string name, TemplateButtonGroupInfo templateButtonGroupInfo, ProjectDomainObjectBase belridorParent, TemplateLoadsToControl shadeGroupsToControl) :
            base(name, ObjectType.ShadeGroupButtonGroupTemplate, templateButtonGroupInfo, belridorParent)
        {
            // The mode goes to the field, not the property, so construction neither rejects
            // NotDefined nor clears or creates assignments, and raises no change event.
            this.shadeGroupsToControl = shadeGroupsToControl;
        }

        #endregion

        #region Overrides for DomainObjectBase

        /// <summary>
        /// Summary for the SetPropertyInternal
        /// </summary>
        /// <param name="propertyName">Name of the property to be set</param>
        /// <param name="propertyValue">Value that needs to be set on the property</param>
        /// <returns>Value of the property</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Pre-validation runs before any branch, so business rules can reject the change,
            // including a ShadeGroupsToControl change, before anything is touched.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object retVal;
            if (propertyName == "ShadeGroupsToControl")
            {
                // The old mode is captured before the setter runs and is returned to the caller.
                // The cast below requires a boxed value of the enum or of its underlying type, or
                // it throws.
                retVal = this.ShadeGroupsToControl;
                this.ShadeGroupsToControl = (TemplateLoadsToControl)propertyValue;
            }
            else
            {
                // Every other property name is handled by the base class, which also supplies the
                // return value.
                retVal = base.SetPropertyInternal(propertyName, propertyValue);
            }
            return retVal;
        }

        /// <summary>
        /// Prepares the property-value to be written to delta section and keep the structure object ready
        /// </summary>
        /// <param name="writer">An IWriter to write to</param>
        internal override void WriteProperties(IWriter writer)
        {
            //DO NOT write plain data here!  Use only IWriter, for writing to Delta File.
            base.WriteProperties(writer);
            // The mode is written as a ushort, so the delta file holds the enum's numeric value
            // rather than its name.
            writer.Write("ShadeGroupsToControl", (ushort)shadeGroupsToControl);
        }

        /// <summary>
        /// Initializes the data in the ShadeGroupButtonGroupTemplate from the database.
        /// </summary>
        /// <param name="reader">Database reader to use to populate the properties.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed for the whole load, so setting fields from the reader raises
            // no property-change notifications.
            this.SuppressEvent = true;

            base.InitializeFromDatabase(reader);

            // The mode comes from the AreasToControl column; when that column is null the field
            // keeps the value it already had.
            if (reader.GetUInt32("AreasToControl").HasValue)
            {
                shadeGroupsToControl = (TemplateLoadsToControl)reader.GetUInt32("AreasToControl").Value;
            }

            // We are overriding all the things to their default
            MarkOld();

            // Add the DomainObject, irrespective, of whether in delete list or not...
            Cache.GetCache().Add(this);

            // We are overriding all the things to their default
            MarkOld();

            // Events are re-enabled only after MarkOld and caching, so none of the load steps
            // above raise notifications.
            this.SuppressEvent = false;
        }

        /// <summary>
        /// Creates and initializes ShadeGroupButtonGroupTemplate from the database.  
        /// Creation is done from Cache or Database.
        /// </summary>
        /// <param name="id">ShadeGroupButtonGroupTemplate to Fetch.</param>
        /// <param name="reader">Reader object</param>
        /// <returns>ShadeGroupButtonGroupTemplate</returns>
        private static ShadeGroupButtonGroupTemplate FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An object queued for deletion is never returned, even if the cache still holds it.
            if (DeleteManager.IsContained(ObjectType.ShadeGroupButtonGroupTemplate, id))
            {
                return null;
            }

            // A cached instance is returned as it is and is not re-read, so every caller asking
            // for the same id shares one instance.
            ShadeGroupButtonGroupTemplate shadeGroupObject = Cache.GetCache().Get(
                ObjectType.ShadeGroupButtonGroupTemplate, id) as ShadeGroupButtonGroupTemplate;

            if (shadeGroupObject == null)
            {
                shadeGroupObject = new ShadeGroupButtonGroupTemplate();
                // With no reader the object loads itself by id; with a reader it reads the
                // reader's current row, so the caller must have positioned the reader first.
                if (reader == null)
                {
                    shadeGroupObject.DBFetch(id);
                }
                else
                {
                    shadeGroupObject.InitializeFromDatabase(reader);
                }
            }

            // Cached and newly loaded objects alike pass through ValidateAndReturn before being
            // handed back.
            return ValidateAndReturn(shadeGroupObject);
        }

        #endregion

        #region Functionality

        /// <summary>
        /// Applies the template properties to the buttons in the button group.
        /// </summary>
        public override void ApplyTemplateToButtons()
        {
            // Modes other than the two handled below leave the buttons untouched, but project
            // settings are still applied at the end.
            ShadeGroupButtonGroupTemplate template = this;
            // if the template loads to control setting is AreasToControl
            if (template.ShadeGroupsToControl == TemplateLoadsToControl.AllLoadsInSameAreaAsControl)
            {
                // call the base class function
                base.ApplyTemplateToButtons();
            }
            else if (template.ShadeGroupsToControl == TemplateLoadsToControl.MultipleLoads)
            {
                // apply the template info without the mapping for all the buttons in the button group.
                foreach (KeypadButton button in ParentButtonGroup.GetAssignedButtons())
                {
                    // In MultipleLoads mode only the template button info is copied, matched by
                    // button number; a button whose number has no template entry keeps what it
                    // had.
                    TemplateButtonInfo buttonTemplateInfo = this.TemplateButtonGroupInfo.GetTemplateButtonInfoForButtonNumber(button.ButtonNumber);
                    if (buttonTemplateInfo != null)
                    {
                        button.TemplateButtonInfo = buttonTemplateInfo;
                    }
                }
            }

            // Apply Project settings for End User Preferences when the button programming component is applied from a template.
            ApplyProjectSettings();
        }
        /// <summary>
        /// This updates actual values from the project settings 
        /// for the buttons of the button group the template is applied to.
        /// </summary>
        internal override void ApplyProjectSettings()
        {
            PreferenceInfoType preferenceInfoType = PreferenceInfoType.Programming_StopShadeIfMoving;
            // The StopQedShadesIfMoving preference is looked up once and copied to every assigned
            // button that has a programming model; buttons without one are skipped, and with no
            // preference nothing changes.
            PreferenceDomainObjectBase stopQedShadesIfMovingPreference = Singleton<PreferenceManager>.Instance.GetPreference(preferenceInfoType, PreferenceTypes.StopQedShadesIfMoving);
            if (stopQedShadesIfMovingPreference != null)
            {
                foreach (KeypadButton button in this.ParentButtonGroup.GetAssignedButtons())
                {
                    if (button.ProgrammingModel != null)
                    {
                        // The preference value is cast straight to bool, so it must hold a boxed
                        // bool or this line throws.
                        button.ProgrammingModel.StopQedShadesIfMoving = (bool)stopQedShadesIfMovingPreference.PreferenceValue;
                    }
                }
            }
        }

        #endregion
    }
}
