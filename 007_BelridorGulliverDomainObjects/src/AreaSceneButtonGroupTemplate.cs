/*
 * Models a scene keypad template whose buttons control either the keypad's own area or a chosen
 * set of areas. In the first case, the template's only assignable object is the parent area. In
 * the second, the template assignments define which objects are controlled. Changing which areas
 * are controlled rebuilds or clears that programming. The class loads through the delete manager,
 * the cache, then a database query or a supplied reader, and it extends the base template's
 * property setting, template application and serialisation.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
namespace Belridor.Gulliver.DomainObjects
{
    public class AreaSceneButtonGroupTemplate : ButtonGroupTemplate
    {
        bool useAreaSceneNamesForEngraving;
        bool usePartitionAreaOperation;
        AreaSceneButtonGroupTemplateAreasToControl areasToControl;

        /// <summary>
        /// Registers rules for both adding and moving template assignments, so duplicates and
        /// objects of the wrong control type are rejected on either path.
        /// </summary>
        static AreaSceneButtonGroupTemplate()
        {
            // set up special business rules
            DuplicateAssignableObjectsInButtonGroupTemplate.Create(typeof(AreaSceneButtonGroupTemplate), typeof(AddNewTemplateAssignmentCommand),  I18NStringKey.DuplicateAreaSceneButtonGroupTemplate);
            DuplicateAssignableObjectsInButtonGroupTemplate.Create(typeof(AreaSceneButtonGroupTemplate), typeof(MoveChildCommand), I18NStringKey.DuplicateAreaSceneButtonGroupTemplate); 
            TemplateAssignableObjectOfAllowableControlType.Create(typeof(AreaSceneButtonGroupTemplate), typeof(AddNewTemplateAssignmentCommand), I18NStringKey.ExceptionCannotAddLightingButtonGroupTemplateToSceneButtonGroupTemplate);
            TemplateAssignableObjectOfAllowableControlType.Create(typeof(AreaSceneButtonGroupTemplate), typeof(MoveChildCommand), I18NStringKey.ExceptionCannotAddLightingButtonGroupTemplateToSceneButtonGroupTemplate);
        }

        #region Constructor Block
        /// <summary>
        /// Bare bone constructor for serialization
        /// </summary>
        public AreaSceneButtonGroupTemplate()
            : base()
        {
            // Used when loading; the fields are filled afterwards by InitializeFromDatabase.
            this.ObjectType = ObjectType.AreaSceneButtonGroupTemplate;
        }

        public AreaSceneButtonGroupTemplate(string name, bool useAreaSceneNamesForEngraving, bool usePartitionAreaOperation, AreaSceneButtonGroupTemplateAreasToControl areasToControl, 
            TemplateButtonGroupInfo templateButtonGroupInfo, ProjectDomainObjectBase belridorParent) 
            : base(name, ObjectType.AreaSceneButtonGroupTemplate, templateButtonGroupInfo, belridorParent)
        {
            // Stores the values directly, so no change event is raised and no programming is
            // rebuilt at construction.
            this.useAreaSceneNamesForEngraving = useAreaSceneNamesForEngraving;
            this.usePartitionAreaOperation = usePartitionAreaOperation;
            this.areasToControl = areasToControl;
        }

        #endregion

        /// <summary>
        /// Gets a value indicating whether to use area scene names for engraving.
        /// </summary>
        /// <value>
        /// true if area scene names are used for engraving; otherwise false.
        /// </value>
        public bool UseAreaSceneNamesForEngraving
        {
            get
            {
                return this.useAreaSceneNamesForEngraving;
            }
            internal set
            {
                // Change notification and dirty marking happen only when the value actually
                // changes.
                if (this.useAreaSceneNamesForEngraving != value)
                {
                    this.useAreaSceneNamesForEngraving = value;
                    RaisePropertyChangeAndMarkDirty("UseAreaSceneNamesForEngraving"); 
                    
                }
            }
        }
        public bool UsePartitionAreaOperation
        {
            get
            {
                return this.usePartitionAreaOperation;
            }
            internal set
            {
                // Setting the same value again raises no notification and leaves the dirty state
                // alone.
                if (this.usePartitionAreaOperation != value)
                {
                    this.usePartitionAreaOperation = value;
                    RaisePropertyChangeAndMarkDirty("UsePartitionAreaOperation");  
                   
                }
            }
        }

        /// <summary>
        /// Gets or sets the areas to control.
        /// </summary>
        /// <value>The areas to control.</value>
        public AreaSceneButtonGroupTemplateAreasToControl AreasToControl
        {
            get
            {
                return this.areasToControl;
            }
            internal set
            {
                // NONE is never accepted, so once set the template always controls either its own
                // area or other areas.
                if ((AreaSceneButtonGroupTemplateAreasToControl)value == AreaSceneButtonGroupTemplateAreasToControl.NONE)
                {
                    throw new BelridorInvalidArgumentException(I18NStringKey.ExceptionCannotMakeAreasToControlNone);
                }
                else if (this.areasToControl != value)
                {
                    // Switching to the control's own area only clears the existing programming,
                    // because assignable objects are then taken from the parent area.
                    if (value == AreaSceneButtonGroupTemplateAreasToControl.SameAreaAsTheControl)
                    {
                        // remove any programming that exists
                        ClearTemplateAssignmentsAndButtonProgrammingModels();
                    }
                    else // MultipleAreasOrAreasWhereTheControlIsNotLocated
                    {
                        // build the default programming which is same programming as of parent
                        ClearTemplateAssignmentsAndButtonProgrammingModels();
                        // AssignableObjects is read before the field changes, so it still gives
                        // the old mode's objects. For example, going from SameAreaAsTheControl to
                        // MultipleAreasOrAreasWhereTheControlIsNotLocated yields the parent area,
                        // which becomes the single new template assignment.
                        foreach (IAssignableObject assignableObject in this.AssignableObjects)
                        {
                            this.ChildTemplateAssignments.AddNew(assignableObject);
                        }
                    }

                    // Set only after the programming has been rebuilt, since the rebuild depends
                    // on the old value.
                    this.areasToControl = value;
                    RaisePropertyChangeAndMarkDirty("AreasToControl");
                }
            }
        }
        /// <summary>
        /// DBs the fetch.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="reader">The data reader.</param>
        private static AreaSceneButtonGroupTemplate FetchInternal(UInt32 id, IBelridorDataReader reader)
        {
            // Returns null for a template deleted in this session, before the cache or the
            // database is consulted.
            if (DeleteManager.IsContained(ObjectType.AreaSceneButtonGroupTemplate, id))
            {
                return null;
            }
            AreaSceneButtonGroupTemplate areaSceneButtonGroupTemplate = Cache.GetCache().Get(ObjectType.AreaSceneButtonGroupTemplate, id) as AreaSceneButtonGroupTemplate;
            // If the template is not cached, a fresh instance is filled either by a query by id
            // when no reader is given, or from the reader's current row.
            if (areaSceneButtonGroupTemplate == null)
            {
                areaSceneButtonGroupTemplate = new AreaSceneButtonGroupTemplate();
                if (reader == null)
                {
                    areaSceneButtonGroupTemplate.DBFetch(id);
                }
                else
                {
                    areaSceneButtonGroupTemplate.InitializeFromDatabase(reader);
                }
            }
            return DomainObjectBase.ValidateAndReturn<AreaSceneButtonGroupTemplate>(areaSceneButtonGroupTemplate);
        }

       public static uint GetAreaSceneButtonGroupTemplateIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("ButtonGroupTemplateID").Value;
        }

        /// <summary>
        /// Initializes from database.
        /// </summary>
        /// <param name="reader">The reader.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while loading so that reading fields does not look like user
            // edits.
            SuppressEvent = true;
            base.InitializeFromDatabase(reader);
            this.useAreaSceneNamesForEngraving = reader.GetBool("UseAreaSceneNamesForEngraving");
            this.usePartitionAreaOperation = reader.GetBool("UsePartitionAreaOperation");
            MarkOld();
            // Added to the cache before AreasToControl is read, so later fetches of the same id
            // return this instance.
            Cache.GetCache().Add(this);

            // A null column leaves areasToControl at its existing value. The field is assigned
            // directly, so the setter's clearing and rebuilding do not run during load.
            if (reader.GetUInt32("AreasToControl").HasValue)
            {
                areasToControl = (AreaSceneButtonGroupTemplateAreasToControl)reader.GetUInt32("AreasToControl").Value;
            }

            MarkOld();
            SuppressEvent = false;
        }


        /// <summary>
        /// The assignable objects contained in the AreaSceneButtonGroupTemplate.
        /// </summary>
        /// <returns>Returns a ReadOnlyCollection of the IAssignableObject 
        /// objects that are contained within the AreaSceneButtonGroupTemplate.
        /// </returns>
        public override ReadOnlyCollection<IAssignableObject> AssignableObjects
        {
            get
            {
                // For multiple areas, the template assignments define the controlled objects;
                // otherwise the only object is the parent area.
                if (this.AreasToControl == AreaSceneButtonGroupTemplateAreasToControl.MultipleAreasOrAreasWhereTheControlIsNotLocated)
                {
                    return ChildTemplateAssignmentsAssignableObjects;
                }
                else
                {
                    List<IAssignableObject> assignableObjectList = new List<IAssignableObject>();
                    // parent button group may be null. it should be set in fetch
                    Area parentArea = this.GetParentArea();
                    // If no parent area is found, the result is an empty list.
                    if (parentArea != null)
                    {
                        assignableObjectList.Add(parentArea);
                    }
                    return assignableObjectList.AsReadOnly();
                }
            }
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue) 
        { 
            // Business rules run first, so a rejected value changes nothing.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            switch (propertyName)
            {
                case "UseAreaSceneNamesForEngraving":
                    object oldValue = this.UseAreaSceneNamesForEngraving;
                    this.UseAreaSceneNamesForEngraving = (bool)propertyValue;
                    // Each known property is set through its setter, so its side effects (events,
                    // dirty marking and, for AreasToControl, rebuilt programming) apply. The
                    // previous value is returned.
                    return oldValue;

                case "UsePartitionAreaOperation":
                    object oldValuePartitionAreaOperation = this.UsePartitionAreaOperation;
                    this.UsePartitionAreaOperation = (bool)propertyValue;
                    return oldValuePartitionAreaOperation;

                case "AreasToControl":
                    object oldValueForAreasToControl = this.AreasToControl;
                    this.AreasToControl = (AreaSceneButtonGroupTemplateAreasToControl)propertyValue;
                    
                    return oldValueForAreasToControl;

                default:
                    // Names this class does not handle are passed to the base template.
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }
        }
        /// <summary>
        /// Applies a template to buttons assigned to the associated button group.
        /// </summary>
        public override void ApplyTemplateToButtons()
        {
            AreaSceneButtonGroupTemplate areaSceneButtonGroupTemplate = this;
            // if "Areas To Control" is set to "Same as Parent" we can use the base version (lighting BG template)
            if (areaSceneButtonGroupTemplate.AreasToControl == AreaSceneButtonGroupTemplateAreasToControl.SameAreaAsTheControl)
            {
                base.ApplyTemplateToButtons();
            }
            // if "Areas To Control" is set to "Multiple areas or areas where the control is not located" we need 
            // to set the button info to the scene begin which is what is programmed into the template
            else if (areaSceneButtonGroupTemplate.AreasToControl == AreaSceneButtonGroupTemplateAreasToControl.MultipleAreasOrAreasWhereTheControlIsNotLocated)
            {
                // Each assigned button takes the template's button info for its button number;
                // buttons with no matching info keep their current value.
                foreach (KeypadButton assignedButton in this.ParentButtonGroup.GetAssignedButtons())
                {
                    // we actually only need to reset the preset templates not the button press templates.
                    // button press templates do not use TemplateButtonInfo
                    TemplateButtonInfo templateButtonInfoForReset = this.TemplateButtonGroupInfo.GetTemplateButtonInfoForButtonNumber(assignedButton.ButtonNumber);
                    if (templateButtonInfoForReset != null)
                    {
                        assignedButton.TemplateButtonInfo = templateButtonInfoForReset;
                    }
                }
            }
            // Runs whichever branch was taken, including for any other AreasToControl value.
            ApplyProjectSettings();
        }

        /// <summary>
        /// Write the shared properties of a AreaSceneButtonGroupTemplate to writer.
        /// </summary>
        /// <param name="writer">Writer for this AreaSceneButtonGroupTemplate.</param>
        internal override void WriteProperties(IWriter writer)
        {
            // The base fields are written first, then this class's three, with AreasToControl
            // written as a ushort.
            base.WriteProperties(writer);
            writer.Write("UseAreaSceneNamesForEngraving", this.UseAreaSceneNamesForEngraving);
            writer.Write("UsePartitionAreaOperation", this.UsePartitionAreaOperation);
            writer.Write("AreasToControl", (ushort)this.areasToControl);
        }
    }
}
