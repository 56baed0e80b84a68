/*
 * Defines a keypad button-group template for zones (Zone itself is an empty partial declaration
 * here), whose ZonesToControl mode decides whether its zones are every allowable zone in the
 * parent area or an explicit list of child assignments. Objects enter memory through
 * FetchInternal, which skips deleted ids, reuses cached instances, and otherwise loads by id or
 * from an open reader row; the mode comes from the "AreasToControl" column and is saved under
 * "ZonesToControl". Changes made through SetPropertyInternal are pre-validated by business rules
 * and then pass through the ZonesToControl setter, which rebuilds the assignments.
 * ApplyTemplateToButtons branches on the same mode.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;

#endregion

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Class to model a belridor zone. A belridor zone can contain one or more 
    /// belridor switch legs. The lights of a belridor zone are controlled by 
    /// adjusting the dimming levels of its constituent belridor switch legs.
    /// </summary>
    public partial class Zone : AssignableObjectBase, IComponent, IAreaBasedAssignableObject, IObjectActivationState, IGloballyUniquelyIdentifiable
    {
    }

    public class ZoneButtonGroupTemplate : ButtonGroupTemplate
    {
        #region Properties
        /// <summary>
        /// Backing field for the mode; the constructors and InitializeFromDatabase write it
        /// directly, so only the property setter clears and rebuilds assignments.
        /// </summary>
        private TemplateLoadsToControl zonesToControl;

        /// <summary>
        /// Registers the uniqueness and control-type rules once per type, separately for adding a
        /// template assignment and for moving a child, so both commands are checked.
        /// </summary>
        static ZoneButtonGroupTemplate()
        {
            // Button group templates can not contain duplicate assignable objects
            DuplicateAssignableObjectsInButtonGroupTemplate.Create(typeof(ZoneButtonGroupTemplate), typeof(AddNewTemplateAssignmentCommand), I18NStringKey.End_user_ensure_all_zone_assignments_in_template_are_unique);
            DuplicateAssignableObjectsInButtonGroupTemplate.Create(typeof(ZoneButtonGroupTemplate), typeof(MoveChildCommand), I18NStringKey.End_user_ensure_all_zone_assignments_in_template_are_unique);
            TemplateAssignableObjectOfAllowableControlType.Create(typeof(ZoneButtonGroupTemplate), typeof(AddNewTemplateAssignmentCommand), I18NStringKey.TheZonesYouChoseToAddRqstBothDimmableAndSwitchedLegsError);
            TemplateAssignableObjectOfAllowableControlType.Create(typeof(ZoneButtonGroupTemplate), typeof(MoveChildCommand), I18NStringKey.TheZonesYouChoseToAddRqstBothDimmableAndSwitchedLegsError);
        }

        public TemplateLoadsToControl ZonesToControl
        {
            get { return zonesToControl; }
            internal set
            {
                // Undefined is rejected before anything is cleared, so a failed set leaves
                // assignments and mode untouched.
                if (value == TemplateLoadsToControl.Undefined)
                {
                    throw new BelridorInvalidArgumentException(I18NStringKey.UnknownError);
                }

                // Setting the current value again does nothing: no clearing, no event, no dirty
                // mark.
                if (zonesToControl != value)
                {
                    //removing all the children templates on same type change
                    if (value == TemplateLoadsToControl.AllLoadsInSameAreaAsControl)
                    {
                        ClearTemplateAssignmentsAndButtonProgrammingModels();
                    }
                    else
                    {
                        // The copy below reads AssignableObjects while zonesToControl still holds
                        // the old mode; leaving the area-wide mode therefore turns the zones
                        // currently found in the area into explicit assignments. Assigning the
                        // field first would make AssignableObjects return the child assignments
                        // instead.
                        ClearTemplateAssignmentsAndButtonProgrammingModels();

                        foreach (IAssignableObject assignableObject in AssignableObjects)                        
                            ChildTemplateAssignments.AddNew(assignableObject);
                    }

                    zonesToControl = value;

                    // Raised only after the field is updated, so listeners reading ZonesToControl
                    // see the new mode.
                    RaisePropertyChangeAndMarkDirty("ZonesToControl");
                }
            }
        }

        public override System.Collections.ObjectModel.ReadOnlyCollection<IAssignableObject> AssignableObjects
        {
            get
            {
                //If the Templates's LoadsToControl property is set to Areas, then the AssignableObjects should be computed as Zones 
                //in the same Area as the Template's contorl (Sensor) (or the zone with the Template's control).  See 22523
                if (ZonesToControl == TemplateLoadsToControl.MultipleLoads)
                {
                    return ChildTemplateAssignmentsAssignableObjects;
                }
                else
                {
                    List<IAssignableObject> assignableObjects = new List<IAssignableObject>();

                    // With no parent area, or with a connected sensor, the list stays empty rather
                    // than null.
                    Area parentArea = GetParentArea();
                    if (parentArea != null)
                    {
                        if (GetConnectedSensor() == null)
                        {
                            // Only zones whose control type is allowed by the template's
                            // button-group info are included.
                            foreach (Zone zone in parentArea.GetZonesOfControlType(TemplateButtonGroupInfo.AllowableControlTypes))
                                assignableObjects.Add(zone);
                        }
                    }

                    return assignableObjects.AsReadOnly();
                }
            }
        }
        #endregion

        #region class-public methods: common

        /// <summary>
        /// This SetPropertyInternal is needed for the ZonesToControl property.
        /// This is in addition to the plumbing that is already put out by the code generator.
        /// This is because we need custom validation and behavior for this property.
        /// The code generator cannot allow us to customize the property's own code.
        /// We need to extend it from the outside.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        /// <returns></returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules see the proposed value before anything changes, for every property
            // name, not just ZonesToControl.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object returnValue;

            if (propertyName == "ZonesToControl")
            {
                // The previous mode is captured before the setter runs, so the caller gets back
                // the old value, matching what the base method returns for other properties.
                returnValue = ZonesToControl;
                ZonesToControl = (TemplateLoadsToControl)propertyValue;
            }
            else
            {
                // All other properties go through the generated base handling.
                returnValue = base.SetPropertyInternal(propertyName, propertyValue);
            }

            return returnValue;
        }

        #endregion class-public methods: common

        #region internal methods

        /// <summary>
        /// Write all this domain object's properties to the savefile.
        /// ZonesToControl must be added to base (templatebuttongroup).
        /// </summary>
        /// <param name="writer">the savefile, to be written to</param>
        internal override void WriteProperties(IWriter writer)
        {
            base.WriteProperties(writer);
            // The mode is written as a 16-bit value after the base properties.
            writer.Write("ZonesToControl", (UInt16)zonesToControl);
        }

        #endregion internal methods

        #region protected methods: DBInit methods
        /// <summary>
        /// This initializes an object's properties from the database.
        /// ZonesToControl field must be set.
        /// </summary>
        /// <param name="reader"></param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while fields are filled from the row, so loading neither
            // notifies listeners nor marks the object dirty.
            this.SuppressEvent = true;

            base.InitializeFromDatabase(reader);

            // A null column leaves the mode at its default value.
            if (reader.GetUInt32("AreasToControl") != null)
            {
                this.zonesToControl = (TemplateLoadsToControl)reader.GetUInt32("AreasToControl").Value;
            }

            this.MarkOld();

            // Caching here lets later FetchInternal calls for this id return this same instance.
            Cache.GetCache().Add(this);
            this.MarkOld();

            // Re-enabled only at the end; if initialization throws, events stay suppressed.
            this.SuppressEvent = false;
        }
        #endregion

        #region Template Application methods
        /// <summary>
        /// This method applies the ZoneButtonGroupTemplate to buttons.
        /// </summary>
        public override void ApplyTemplateToButtons()
        {
            ZoneButtonGroupTemplate zoneButtonGroupTemplate = this;

            // The area-wide mode uses the base programming; the explicit mode programs buttons
            // itself; any other mode only applies project settings.
            if (zoneButtonGroupTemplate.ZonesToControl == TemplateLoadsToControl.AllLoadsInSameAreaAsControl)
            {
                base.ApplyTemplateToButtons();
            }
            else if (zoneButtonGroupTemplate.ZonesToControl == TemplateLoadsToControl.MultipleLoads)
            {
                IEnumerable<KeypadButton> assignedKeypadButtons = this.ParentButtonGroup.GetAssignedButtons();

                foreach (KeypadButton keypadButton in assignedKeypadButtons)
                {
                    // Buttons are matched by button number, e.g. button 3 receives the info
                    // defined for button 3; a button with no matching entry keeps its current
                    // info.
                    Belridor.Gulliver.InfoObjects.ReferenceInfo.TemplateButtonInfo templateButtonInfo = TemplateButtonGroupInfo.GetTemplateButtonInfoForButtonNumber(keypadButton.ButtonNumber);
                    if (templateButtonInfo != null)
                    {
                        keypadButton.TemplateButtonInfo = templateButtonInfo;
                    }
                }
            }

            // Project settings are applied in every mode, after button programming.
            this.ApplyProjectSettings();
        }
        #endregion Template Application methods

        #region private methods
        /// <summary>
        /// Overload of Fetch method that has a BelridorDataReader parameter.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="reader"></param>
        /// <returns></returns>
        private static ZoneButtonGroupTemplate FetchInternal(UInt32 id, IBelridorDataReader reader)
        {
            // Deleted ids yield null before the cache or database is consulted.
            if (DeleteManager.IsContained(ObjectType.ZoneButtonGroupTemplate, id))
            {
                return null;
            }
            // A cached instance is returned without reading the database or the reader.
            ZoneButtonGroupTemplate zoneButtonGroupTemplate = (Cache.GetCache().Get(ObjectType.ZoneButtonGroupTemplate, id) as ZoneButtonGroupTemplate);
            if (zoneButtonGroupTemplate == null)
            {
                zoneButtonGroupTemplate = new ZoneButtonGroupTemplate();
                // Without a reader the object loads itself by id; otherwise it is filled from the
                // reader's current row.
                if (reader == null)
                {
                    zoneButtonGroupTemplate.DBFetch(id);
                }
                else
                {
                    zoneButtonGroupTemplate.InitializeFromDatabase(reader);
                }
            }
            // Every path except the deleted case ends in this validation, including cache hits.
            return DomainObjectBase.ValidateAndReturn(zoneButtonGroupTemplate);
        }

        #endregion private methods

        #region constructors

        /// <summary>
        /// Constructor needed for in-memory creation
        /// </summary>
        public ZoneButtonGroupTemplate()
        {
            // The parameterless constructor only sets the object type, leaving the mode at its
            // default.
            this.ObjectType = ObjectType.ZoneButtonGroupTemplate;
        }

        /// <summary>
        /// constructor for in-memory creation
        /// </summary>
        /// <param name="name"></param>
        /// <param name="templateButtonGroupInfo"></param>
        /// <param name="belridorParent"></param>
        /// <param name="zonesToControl"></param>
        public ZoneButtonGroupTemplate(string name,
            Belridor.Gulliver.InfoObjects.ReferenceInfo.TemplateButtonGroupInfo templateButtonGroupInfo,
            ProjectDomainObjectBase belridorParent,
            TemplateLoadsToControl zonesToControl)
            : base(name, ObjectType.ZoneButtonGroupTemplate, templateButtonGroupInfo, belridorParent)
        {
            // Assigned to the field, bypassing the setter: no Undefined check, no assignment
            // rebuild, no dirty mark.
            this.zonesToControl = zonesToControl;
        }
        #endregion constructors
    }
}
