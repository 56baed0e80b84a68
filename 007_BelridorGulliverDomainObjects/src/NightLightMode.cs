/*
 * Night-light area mode for an Area, created through Create with a default name or rebuilt from a
 * database row. Its one extra setting, SetNightLightsToSameAsEmergencyLights, is changed through
 * SetPropertyInternal, which routes it to the property setter. Turning the setting on clears this
 * mode's assignments and marks every switchleg assigned in the parent area's emergency mode as a
 * night light. Saving writes the flag and then the emergency mode's null properties.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
/// Represents a <see cref="DomainObjects.ModeType.NightLight"/> type <see cref="AreaMode"/> for an <see cref="Area"/>.
/// To create or delete <see cref="NightLightMode"/>s use the respective methods on <see cref="Area"/>.
/// </summary>
public class NightLightMode : AreaMode
{
    /// <summary>
    /// Backing field; InitializeFromDatabase sets it directly, so loading a true value does not
    /// clear assignments.
    /// </summary>
    private bool setNightLightsToSameAsEmergencyLights;
    private const string DefaultNightLightModeName = "NightLightMode";

    #region class NightLightMode

    /// <summary>
    /// Sets only the mode and object type; the remaining fields come from InitializeFromDatabase.
    /// </summary>
    internal NightLightMode()
    {
        modeType = ModeType.NightLight;
        ObjectType = ObjectType.NightLightMode;
    }

    #endregion // class NightLightMode

    private NightLightMode(string name, Area belridorParent)
        : base(ObjectType.NightLightMode, name, belridorParent)
    {
    }

    #region Properties

    /// <summary>
    /// Gets or sets a value indicating whether this nightlight mode  should be set the same as the area's 
    /// <see cref="AreaMode.ModeType.Emergency"/> (Emergency Lighting) area mode. Setting this property to 'true'
    /// will cause the <see cref="AreaMode.ModeType.NightLight"/> switchlegs to be cleared
    /// and replaced with a set of switchlegs from the Emergency Mode. The emergency switchlegs will have
    /// the IsNightLight property set.
    /// </summary>
    public bool SetNightLightsToSameAsEmergencyLights
    {
        get
        {
            return setNightLightsToSameAsEmergencyLights;
        }
        internal set
        {
            // Acts only on a change, so setting the current value again neither clears assignments
            // nor marks the object dirty.
            if (setNightLightsToSameAsEmergencyLights != value)
            {
                // The field is set before the clearing step runs. Setting false only changes the
                // flag: cleared assignments and switchleg night-light flags are not restored.
                setNightLightsToSameAsEmergencyLights = value;

                // If 'true', clear the assignments in this mode and replace with switchlegs from the Emergency mode with the IsNightMode property set.
                if (setNightLightsToSameAsEmergencyLights == true)
                {
                    // Clear nightlight assignments and flag the emergency switchlegs as nightlights.
                    SetEmergencyModeSwitchLegsToNightLightModeSwitchLegs();
                }

                RaisePropertyChangeAndMarkDirty(ConstPropertyName.SetNightLightsToSameAsEmergencyLights);
            }
        }
    }
    #endregion // Properties

    #region static members

    internal static NightLightMode Create(Area belridorParent)
    {
        // A null parent throws instead of creating a mode with no area.
        if (belridorParent == null)
        {
            throw new BelridorInvalidArgumentException(I18NStringKey.LightingModeFatalCreateFailed);
        }

        return new NightLightMode(DefaultNightLightModeName, belridorParent);
    }
    #endregion // Static members

    #region Overrides

    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        // Events stay suppressed while the fields are filled, so the load raises no property
        // changes; they are turned back on after MarkOld.
        SuppressEvent = true;

        id = reader.GetNotNullUInt32(ConstDBColumnName.AreaModeID);

        uint whereUsedID = reader.GetNotNullUInt32(ConstDBColumnName.WhereUsedId);

        templateID = reader.GetUInt32(ConstDBColumnName.TemplateID);
        templateUsedID = reader.GetUInt32(ConstDBColumnName.TemplateUsedID);
        templateReferenceID = reader.GetUInt32(ConstDBColumnName.TemplateReferenceID);
        templateInstanceNumber = reader.GetUInt32(ConstDBColumnName.TemplateInstanceNumber);

        SetWhereUsed(whereUsedID);
        name = reader.GetNotNullString(ConstDBColumnName.Name);
        databaseRevision = reader.GetNotNullUInt16(ConstDBColumnName.DatabaseRevision);
        sortOrder = reader.GetNotNullInt32(ConstDBColumnName.SortOrder);

        setNightLightsToSameAsEmergencyLights = reader.GetBool(ConstDBColumnName.NightLightsSameAsEmgncyLights);

        // The parent area is stored as a lazy reference by ID and fetched through Area.Fetch when
        // first needed.
        SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32(ConstDBColumnName.ParentAreaID), Area.Fetch));

        ChildOverrideParameters = new AssignmentCommandParameterList<AreaMode>(reader.GetString(ConstDBColumnName.AssignmentCommandParameter3), this);

        MarkOld();

        SuppressEvent = false;

        // The mode is added to the cache only after it is fully initialized.
        Cache.GetCache().Add(this);
    }

    public override object? SetPropertyInternal(string propertyName, object? propertyValue)
    {
        // Business rules are checked before any change is made; the method returns the previous
        // value of whichever property was set.
        BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
        object? oldPropertyValue;
        switch (propertyName)
        {
            case ConstPropertyName.SetNightLightsToSameAsEmergencyLights:
                oldPropertyValue = SetNightLightsToSameAsEmergencyLights;
                // Goes through the setter so the emergency-light side effects run; propertyValue
                // must be a boxed bool, because unboxing null throws NullReferenceException.
                SetNightLightsToSameAsEmergencyLights = (bool)propertyValue!;
                break;
            default:
                // Any other property is set by AreaMode, which also returns its old value.
                oldPropertyValue = base.SetPropertyInternal(propertyName, propertyValue);
                break;
        }
        return oldPropertyValue;
    }
    protected override string GetDefaultName()
    {
        return DefaultNightLightModeName;
    }
    protected override ModeType GetModeType()
    {
        return ModeType.NightLight;
    }

    #endregion // Overrides

    #region Public / Internal Methods
    /// <summary>
    /// Returns the existing assignment for the object if there is one, so repeated calls do not add
    /// duplicates.
    /// </summary>
    public PresetAssignment AddNewModeAssignmentOrReturnExisting(IAssignableObject assignableObject)
    {
        var existingAssignment = GetModeAssignmentForAssignableObject(assignableObject);
        return existingAssignment ?? base.AddNewModeAssignment(assignableObject);
    }
    private void SetEmergencyModeSwitchLegsToNightLightModeSwitchLegs()
    {
        // Clear existing assignments.
        ClearAllModeAssignments();

        // BelridorParent must be an Area. Only assignments whose object is a SwitchLeg are flagged,
        // other object types are skipped, and no assignments are added to this mode here.
        foreach (PresetAssignment presetAssignment in ((Area)BelridorParent!).EmergencyMode.GetModeAssignments())
        {
            ProjectDomainObjectBase assignedObject = (ProjectDomainObjectBase)presetAssignment.AssignableObject;
            if (assignedObject.ObjectType == ObjectType.SwitchLeg)
            {
                // Set the isnightlight on the switchleg for this mode
                ((SwitchLeg)assignedObject).IsNightLight = true;
            }
        }
    }
    #endregion // Public / Internal Methods
    #region Protected Methods
    protected override void WriteSpecificProperties(IWriter writer)
    {
        // After the flag, EmergencyMode writes its fixed null values into the same writer.
        writer.Write(ConstPropertyName.SetNightLightsToSameAsEmergencyLights, SetNightLightsToSameAsEmergencyLights);
        EmergencyMode.WriteNullProperties(writer);
    }
    /// <summary>
    /// Writes false under the same property name, for writers that need this value without a
    /// NightLightMode instance.
    /// </summary>
    internal static void WriteNullProperties(IWriter writer)
    {
        writer.Write(ConstPropertyName.SetNightLightsToSameAsEmergencyLights, false);
    }
    #endregion // Protected Methods
}
