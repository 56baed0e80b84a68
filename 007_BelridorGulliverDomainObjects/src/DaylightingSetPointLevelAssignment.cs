/*
 * Represents one area's level for one daylighting set point: a percentage level, a target light
 * level and a calibration flag, tied lazily to a DaylightingSetPointDefinition that also supplies
 * its name and number. New objects come from Create. Loaded objects come from FetchInternal, which
 * returns null for ids queued for deletion, reuses a cached instance, or else builds one from a
 * reader or a stored-procedure query and caches it. Edits go through SetProperty into
 * SetPropertyInternal, which prevalidates, stores the value and marks the object dirty.
 * WriteProperties emits the saved columns, including controller levels derived from Level, and
 * CompileProcessorsToTransferTo maps the object to its parent area's processors.
 */
using System;
using System.Runtime.InteropServices;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
  /// <summary>
  /// Created Class for DaylightingSetPointLevelAssignment and perform CRUD operations.
  /// </summary>
  [StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
  public class DaylightingSetPointLevelAssignment : ProjectDomainObjectBase
  {
    #region Constants

    private const string cultureNameForUS = "en-US";
    /// <summary>
    /// Upper bound of the validated Level range and the default level of a new object. It is also
    /// the split point between the processor level and the dual-stage level computed below.
    /// </summary>
    private const uint MAX_LEVEL = 100;
    #endregion

    /// <summary>
    /// Runs once for the type and registers a range rule on "Level" that allows 0 through
    /// MAX_LEVEL, tied to the given message key. The rule is keyed to this type and the property
    /// name that SetPropertyInternal passes to PreValidate.
    /// </summary>
    static DaylightingSetPointLevelAssignment()
    {
      RangeValidationRules<uint>.Create(typeof(DaylightingSetPointLevelAssignment), "Level", I18NStringKey.MISC_DAYLIGHTING_SET_POINT_LEVEL_ASSIGNMENT_INVALID_LEVEL, (uint)0, MAX_LEVEL);
    }

    #region Variables

    /// <summary>
    /// Holds one of two things. On the creating path it holds the definition instance passed in.
    /// After a database load it holds the definition id together with
    /// DaylightingSetPointDefinition.Fetch, which is resolved on first access to Value.
    /// </summary>
    private ReferenceLazyLoad<uint, ObjectType, DaylightingSetPointDefinition> setPointDefinition;
    /// <summary>
    /// New objects start at full level; a database load overwrites this.
    /// </summary>
    private uint level = MAX_LEVEL;
    /// <summary>
    /// Kept in the stored form written to the database; the TargetLightLevel property converts to
    /// and from the UI form. It stays at 400 when the database column is null.
    /// </summary>
    private ushort targetLightLevel = 400;
    private bool isCalibrated = false;

    #endregion

    #region Construction

    /// <summary>
    /// Parameterless constructors . only to be used by specialized constructors.
    /// </summary>
    private DaylightingSetPointLevelAssignment()
    {
      // Only FetchInternal uses this constructor, and it fills every other field from the database
      // right after, so only the object type is set here.
      ObjectType = ObjectType.DaylightingSetPointLevelAssignment;
    }

    /// <summary>
    /// Path for new objects built through Create; the definition is wrapped directly, so reaching
    /// it needs no database fetch.
    /// </summary>
    private DaylightingSetPointLevelAssignment(string name, Area belridorParent, DaylightingSetPointDefinition setPointDefinition)
      : base(ObjectType.DaylightingSetPointLevelAssignment, name, belridorParent)
    {
      this.setPointDefinition = new ReferenceLazyLoad<uint, ObjectType, DaylightingSetPointDefinition>(setPointDefinition);
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the number of the assigned set point definition.
    /// </summary>
    public uint DaylightingSetPointNumber { get => this.SetPointDefinition.DaylightingSetPointNumber; }

    /// <summary>
    /// Gets or sets the level.
    /// </summary>
    public uint Level
    {
      get
      {
        return this.level;
      }

      set
      {
        // Skips SetProperty when the value is unchanged, so a no-op assignment triggers no
        // validation, event or dirty flag; the "Level" case in SetPropertyInternal repeats the
        // check.
        if (this.level != value)
          this.SetProperty("Level", value);
      }
    }

    /// <summary>
    /// Gets or sets the target light level.
    /// </summary>
    public ushort TargetLightLevel
    {
      get
      {
        // Returns the stored field passed through Area.GetValueForUIAccordingToCurrentCulture, so
        // callers see the UI form and not the raw field.
        return (ushort)Area.GetValueForUIAccordingToCurrentCulture(this.targetLightLevel);
      }

      set
      {
        // Unlike Level, there is no equality check here; the "TargetLightLevel" case in
        // SetPropertyInternal converts the value before storing it.
        this.SetProperty("TargetLightLevel", value);
      }
    }

    /// <summary>
    /// Gets the DaylightingSetPointDefinition
    /// </summary>
    /// <value> The DaylightingSetPointDefinition</value>
    public DaylightingSetPointDefinition SetPointDefinition
    {
      get
      {
        // Reading Value resolves the lazy reference, which for a loaded object means a
        // DaylightingSetPointDefinition.Fetch on first use.
        return this.setPointDefinition.Value;
      }
    }

    /// <summary>
    /// Gets or sets whether IsCalibrated
    /// </summary>
    /// <value>The IsCalibrated</value>
    public bool IsCalibrated
    {
      get
      {
        return this.isCalibrated;
      }
      // The setter is internal, so outside the assembly calibration is read-only. The
      // "IsCalibrated" case of SetPropertyInternal also goes through this setter.
      internal set
      {
        if (this.isCalibrated != value)
        {
          this.isCalibrated = value;
          RaisePropertyChangeAndMarkDirty("IsCalibrated");
        }
      }
    }

    /// <summary>
    /// Returns the Name of the ProjectDomainObjectBase
    /// </summary>
    /// <value> The Name </value>
    public override string Name
    {
      get
      {
        // The name always comes from the set-point definition, so the Name column loaded into the
        // base name field is not what this returns. WriteProperties therefore saves the
        // definition's name.
        return SetPointDefinition.Name;
      }
    }


    #endregion

    #region Private Methods

    /// <summary>
    /// Fetch a DaylightingSetPointLevelAssignment
    /// </summary>
    /// <param name="id">The DaylightingSetPointLevelAssignment to fetch</param>
    /// <returns>The requested DaylightingSetPointLevelAssignment</returns>
    private static DaylightingSetPointLevelAssignment FetchInternal(uint id, IBelridorDataReader reader)
    {
      // Ids already queued in DeleteManager yield null instead of a revived object, so every
      // caller must handle a null result.
      if (DeleteManager.IsContained(ObjectType.DaylightingSetPointLevelAssignment, id))
        return null;

      // A cached instance is returned as it is; the reader's row is not read into it again.
      DaylightingSetPointLevelAssignment templateUsed =
          Cache.GetCache().Get(ObjectType.DaylightingSetPointLevelAssignment, id) as DaylightingSetPointLevelAssignment;
      if (templateUsed == null)
      {
        templateUsed = new DaylightingSetPointLevelAssignment();
        // A null reader means a lookup by id through DBFetch. Otherwise the caller's reader is
        // parsed at its current row, so Read must already have been called.
        if (reader == null)
          templateUsed.DBFetch(id);
        else
          templateUsed.InitializeFromDatabase(reader);
      }
      return ValidateAndReturn(templateUsed);
    }
    #endregion

    #region Factory Methods

    /// <summary>
    /// Called by the list's AddNew and InsertNew, where the parent is the list's owning area.
    /// </summary>
    internal static DaylightingSetPointLevelAssignment Create(string name, Area belridorParent, DaylightingSetPointDefinition setPointDefinition)
    {
      return new DaylightingSetPointLevelAssignment(name, belridorParent, setPointDefinition);
    }


    /// <summary>
    /// This is a static method used to create a new DaylightingSetPointLevelAssignment or return an existing one if its already in the cache.
    /// </summary>
    /// <param name="reader">The database reader.</param>
    /// <returns>returns an existing DaylightingSetPointLevelAssignment from cache or a new one </returns>
    internal static DaylightingSetPointLevelAssignment CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
    {
      // The id is read first so the cache can be checked before the rest of the row is parsed.
      return FetchInternal(GetDaylightingSetPointLevelAssignmentIdFromReader(reader), reader);
    }

    /// <summary>
    /// This returns the DaylightingSetPointLevelAssignment based on a given id.
    /// </summary>
    /// <param name="id">Id.</param>
    /// <returns>Returns the DaylightingSetPointLevelAssignment.</returns>
    public static DaylightingSetPointLevelAssignment Fetch(uint id)
    {
      return FetchInternal(id, null);
    }

    /// <summary>
    /// Value throws on a null result, so every row handed here must carry a
    /// DLSetPointLevelAssignmentID.
    /// </summary>
    public static uint GetDaylightingSetPointLevelAssignmentIdFromReader(IBelridorDataReader reader)
    {
      return (uint)reader.GetUInt32("DLSetPointLevelAssignmentID").Value;
    }

    /// <summary>
    /// Retrives the DaylightingSetPointLevelAssignment from DB based on a given id and initializes the properties.
    /// The output of this procedure should contain only the columns mapped in DatabaseMapFile.
    /// </summary>
    /// <param name="id">DLSetPointLevelAssignment Id</param>
    protected void DBFetch(uint id)
    {
      // The provider is disposed when the block ends. If the query returns no row, the object
      // keeps its defaults and is neither marked old nor added to the cache.
      using (IDBProvider selDaylightingSetPointLevelAssignmentProvider = DataAccessManager.NewProjectProvider("sel_DLSetPointLevelAsnmt"))
        {
          selDaylightingSetPointLevelAssignmentProvider.Add("@InpDLSetPointLevelAssignmentID", id);
          
          IBelridorDataReader reader = selDaylightingSetPointLevelAssignmentProvider.ExecuteReader();
          if (reader.Read())
            InitializeFromDatabase(reader);
        }
    }
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
      // SuppressEvent is held on while the row is applied. It is switched back off before the
      // object is added to the cache.
      this.SuppressEvent = true;
      id = GetDaylightingSetPointLevelAssignmentIdFromReader(reader);
      uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
      this.templateID = reader.GetUInt32("TemplateID");
      this.templateUsedID = reader.GetUInt32("TemplateUsedID");
      this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
      this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
      this.SetWhereUsed(whereUsedId);
      this.name = reader.GetNotNullString("Name");
      this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
      this.sortOrder = reader.GetNotNullInt32("SortOrder");
      this.level = reader.GetNotNullUInt32("Level");
      this.isCalibrated = reader.GetBool("IsCalibrated");
      // A null TargetLightLevel leaves the default of 400 in place.
      if(reader.GetUInt16("TargetLightLevel").HasValue)
       this.targetLightLevel = (ushort)reader.GetUInt16("TargetLightLevel");
      // Both the definition and the parent area are held as an id plus a fetch function, so
      // neither is loaded until first accessed.
      this.setPointDefinition = new ReferenceLazyLoad<uint, ObjectType, DaylightingSetPointDefinition>(reader.GetUInt32("DaylightingSetPointDefinitionID"), DaylightingSetPointDefinition.Fetch);
      this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentId"), Area.Fetch));
      this.MarkOld();
      this.SuppressEvent = false;
      // Caching here is what lets later FetchInternal calls for this id return this same instance.
      Cache.GetCache().Add(this);
    }

    /// <summary>
    /// DaylightingSetPointLevelAssignment doesn't have children.
    /// </summary>
    protected override void DeleteDescendants()
    {
    }

    /* Property setter */

    /// <summary>
    /// To Allow setting of specific property in this object using C# reflection
    /// </summary>
    /// <param name="propertyName">name of the property to set</param>
    /// <param name="propertyValue">data to to use for setting</param>
    public override object SetPropertyInternal(string propertyName, object propertyValue)
    {
      // Prevalidation sees the raw incoming value before any conversion; for "Level" this includes
      // the 0 to MAX_LEVEL range rule from the static constructor.
      BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);          // Validate first to see if any of the defined business rules are broken.

      switch (propertyName)
      {
        case "Level":
          // Convert.ToUInt32 accepts any convertible value and throws OverflowException on a
          // negative or too large number. Example: setting 80 on a level of 100 stores 80, raises
          // the change and returns 100. Setting 100 again returns 100 and does nothing else.
          uint levelValue = Convert.ToUInt32(propertyValue);
          uint oldLevelValue = this.Level;
          if (oldLevelValue != levelValue)
          {
            this.level = levelValue;
            this.RaisePropertyChangeAndMarkDirty("Level");
          }

          return oldLevelValue;

        case "IsCalibrated":
          // This is a direct cast, so propertyValue must be a boxed bool. The internal setter does
          // its own change check and dirty marking.
          bool newVal = (bool)propertyValue;
          bool oldVal = this.IsCalibrated;
          this.IsCalibrated = newVal;
          return oldVal;

        case "TargetLightLevel":
          // The incoming value is passed through Area.GetValueInLuxForLight before it is compared
          // and stored in the field.
          ushort targetLightLevelValue = (ushort)Area.GetValueInLuxForLight(Convert.ToInt32(propertyValue));
          ushort oldTargetLightLevelValue = this.TargetLightLevel;
          if (this.targetLightLevel != targetLightLevelValue)
          {
            this.targetLightLevel = targetLightLevelValue;
            this.RaisePropertyChangeAndMarkDirty("TargetLightLevel");
          }

          return oldTargetLightLevelValue;

        default:
          // Names not handled here go to the base class implementation.
          return base.SetPropertyInternal(propertyName, propertyValue);
      }
    }


    /// <summary>
    /// Only a leaf area outside a RadioRa product type gets a real processor mapping; every other
    /// case registers just the id through the one-argument Add.
    /// </summary>
    public override void CompileProcessorsToTransferTo()
    {
      if ((this.BelridorParent as Area).IsLeaf && !GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
      {
        var processorsToTransferToIDs = ((ProjectDomainObjectBase)this.BelridorParent).ProcessorsToTransferToIds;
        var masterProcessorId = ((ProjectDomainObjectBase)this.BelridorParent).MasterProcessorId;

        // The mapping needs both a non-empty list of the parent's processor ids and a master
        // processor; if either is missing, the id-only form is used.
        if (processorsToTransferToIDs.Count > 0 && masterProcessorId != null)
          ObjectToProcessorMap.Add(this, processorsToTransferToIDs, masterProcessorId);
        else
          ObjectToProcessorMap.Add(this.Id); // Throw this object away since we can't map this object to a processor
      }
      else
        ObjectToProcessorMap.Add(this.Id);
    }

    /// <summary>
    /// Id is written even for a deleted object; all other columns are written only while it still
    /// exists.
    /// </summary>
    internal override void WriteProperties(IWriter writer)
    {
      writer.Write("Id", this.Id);

      if (!this.IsDeleted)
      {
        writer.Write("WhereUsedId", this.GetWhereUsedId());
        // Template ids are recomputed from the parent right before they are written, so the saved
        // values follow the parent rather than what was loaded.
        this.SetTemplateIDBasedOnParent();
        writer.Write("TemplateID", this.TemplateID);
        writer.Write("TemplateUsedID", this.TemplateUsedID);
        writer.Write("TemplateReferenceID", this.TemplateReferenceID);
        writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
        writer.Write("ObjectType", (ushort)this.ObjectType);

        writer.Write("ParentId", this.BelridorParent.Id);
        writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);


        // The design revision is always written as 1.
        ushort productDesignRevisionLevel = 1;
        writer.Write("DesignRevision", productDesignRevisionLevel);
        writer.Write("DatabaseRevision", this.DatabaseRevision);
        writer.Write("SortOrder", this.SortOrder);
        writer.Write("Name", this.Name);
        writer.Write("IsCalibrated", this.IsCalibrated);          // DB rule does not allow NULL
        writer.Write("Level", this.level);
        writer.Write("TargetLightLevel", this.targetLightLevel);  // DB rule does not allow NULL

        // Level itself is written raw; these two columns are derived from it by the methods below.
        writer.Write("Level_PROCESSOR", this.CalculateProcessorLevel());
        writer.Write("Level_DualStageDaylighting", this.CalculateDualStageDaylightingLevel());
        writer.Write("DaylightingSetPointDefinitionId", this.SetPointDefinition.Id);
        // The set-point number is cast to byte, so only its low 8 bits are written.
        writer.Write("DaylightingSetPointNumber", (byte)this.DaylightingSetPointNumber);
      }
    }

    #endregion

    internal ushort CalculateProcessorLevel()
    {
      // Caps the level at MAX_LEVEL before conversion: a level of 130 is converted as 100, and a
      // level of 60 as 60.
      return Utilities.CalculateProcessorLevel(this.Level > MAX_LEVEL ? MAX_LEVEL : this.level);
    }

    internal ushort CalculateDualStageDaylightingLevel()
    {
      // Converts only the part above MAX_LEVEL: a level of 130 gives 30, while any level of 100 or
      // below gives 0.
      return Utilities.CalculateProcessorLevel(this.Level > MAX_LEVEL ? this.Level - 100 : 0);
    }
    /// <summary>
    /// This method is typically called during a BelridorView->Root Retrieval.
    /// Entire DLSetPointLevelAssignment object list is loaded to the current cache from the reader specified.
    /// </summary>
    /// <param name="reader">The reader from which the DLSetPointLevelAssignment will be retrieved.</param>
    public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
    {
      // A null reader is rejected with a localized argument exception before anything is read.
      if (reader == null)
        throw new BelridorInvalidArgumentException(I18NStringKey.SCCF_EXCEPTION_NO_ARG_SHOULD_BE_NULL, "reader");

      // Loops over every result set and not just the first, so a batch holding several selects is
      // loaded in full.
      do
      {
        while (reader.Read())
        {
          // This call is cache-aware: rows for objects already loaded keep the cached instance,
          // and rows for ids queued for deletion give null.
          DaylightingSetPointLevelAssignment daylightingSetPointLevelAssignment = CreateNewIfNotInCacheElseReturnCachedVersion(reader);
          if (Cache.GetCache().LoadRuntimeDomainObjects && daylightingSetPointLevelAssignment != null)
          {
            IRuntimeDomainObject rtObj = daylightingSetPointLevelAssignment.RuntimeDomainObject;
          }
        }
      } while (reader.NextResult());
    }
  }
}
