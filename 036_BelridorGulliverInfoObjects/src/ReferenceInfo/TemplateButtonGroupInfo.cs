/*
 * Describes one keypad template for a button group and loads everything linked to it from the
 * reference database on demand. Single records come through Fetch or CreateNew. Both consult the
 * shared ReferenceInfoObjectCache first, so one ID maps to one shared instance. The linked control
 * types, applicable button groups, template buttons and engraving positions are each queried on
 * the first read of their property. The result is kept in a private field that later reads reuse.
 * The two static queries build fresh collections on every call and keep nothing on an instance.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
  public class TemplateButtonGroupInfo : ReferenceInfoObjectBase
  {

    #region Constructors
    /// <summary>
    /// The private constructor forces creation through Fetch or CreateNew, so every instance passes
    /// the cache check and is registered there.
    /// </summary>
    private TemplateButtonGroupInfo() : base(ReferenceInfoObjectType.TemplateButtonGroupInfo) { }
    #endregion

    #region Public Members

    public I18NStringKey NoteStringKey
    {
      get { return noteStringKey; }
      protected set { noteStringKey = value; }
    }

    public ReadOnlyCollection<ControlType> AllowableControlTypes
    {
      get
      {
        // A null field means not yet loaded. An empty list after loading means the template allows
        // no control types, and the query is not run again.
        if (allowableControlTypes == null)
        {
          allowableControlTypes = new List<ControlType>();

          using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_CtrlTypesByTmplBtnGrpInfo", true))
          {
            provider.Add("@InpTemplateButtonGroupInfoID", Id);
            IBelridorDataReader reader = provider.ExecuteReader();
            while (reader.Read())
            {
              // ControlTypeID is cast straight to the ControlType enum, so an ID with no named
              // member still enters the list as a plain numeric value.
              allowableControlTypes.Add((ControlType)reader.GetNotNullUInt32("ControlTypeID"));
            }
          }

        }
        // AsReadOnly wraps the stored list rather than building a new one, so every caller reads
        // the same list and none can add to it.
        return allowableControlTypes.AsReadOnly();
      }
    }

    public ReadOnlyCollection<ButtonGroupInfo> ButtonGroupInfosThisTemplateCanBeAppliedTo
    {
      get
      {
        if (buttonGroupInfosThisTemplateCanBeAppliedTo == null)
        {
          buttonGroupInfosThisTemplateCanBeAppliedTo = new List<ButtonGroupInfo>();

          using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_BtnGrpIDsByTmplBtnGrpInfo", true))
          {
            provider.Add("@InpTemplateButtonGroupInfoID", Id);
            IBelridorDataReader reader = provider.ExecuteReader();
            while (reader.Read())
            {
              // Each ID is resolved at once through ButtonGroupInfo.Fetch, unlike the lazy lists
              // below, so the first read of this property can run one more query per uncached
              // button group.
              buttonGroupInfosThisTemplateCanBeAppliedTo.Add(ButtonGroupInfo.Fetch(reader.GetNotNullUInt32("ButtonGroupInfoID")));
            }
          }

        }
        return buttonGroupInfosThisTemplateCanBeAppliedTo.AsReadOnly();
      }
    }

    public ReferenceLazyLoadReadOnlyCollection<uint, ReferenceInfoObjectType, TemplateButtonInfo> TemplateButtonInfos
    {
      get
      {
        if (templateButtonInfos == null)
        {
          // Only IDs and the TemplateButtonInfo.Fetch delegate are stored here. The button records
          // themselves are fetched when an element's Value is first read.
          templateButtonInfos = new ReferenceLazyLoadList<uint, ReferenceInfoObjectType, TemplateButtonInfo>();

          using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_TmplBtnIDsByTmplBtnGrpInfo", true))
          {
            // This procedure takes @TemplateButtonGroupInfoID without the Inp prefix used above,
            // and each parameter name must match its own procedure.
            provider.Add("@TemplateButtonGroupInfoID", Id);
            IBelridorDataReader reader = provider.ExecuteReader();
            while (reader.Read())
            {
              templateButtonInfos.Add(reader.GetNotNullUInt32("TemplateButtoninfoID"), TemplateButtonInfo.Fetch);
            }
          }

        }
        return templateButtonInfos.AsReadOnly();
      }
    }

    public ReferenceLazyLoadReadOnlyCollection<uint, ReferenceInfoObjectType, TemplateEngravingPositionInfo> TemplateEngravingPositionInfos
    {
      get
      {
        if (templateEngravingPositionInfos == null)
        {
          templateEngravingPositionInfos = new ReferenceLazyLoadList<uint, ReferenceInfoObjectType, TemplateEngravingPositionInfo>();

          // Holds every engraving position of the whole group, queried by group ID.
          // TemplateButtonInfo keeps a separate per-button list filled by another procedure.
          using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_TmplEngrPosIDsByTmplBtnGrp", true))
          {
            provider.Add("@TemplateButtonGroupInfoID", Id);
            IBelridorDataReader reader = provider.ExecuteReader();
            while (reader.Read())
            {
              templateEngravingPositionInfos.Add(reader.GetNotNullUInt32("TemplateEngravingPositioninfoID"), TemplateEngravingPositionInfo.Fetch);
            }
          }

        }
        return templateEngravingPositionInfos.AsReadOnly();
      }
    }


    public TemplateButtonInfo GetTemplateButtonInfoForButtonNumber(uint buttonNumber)
    {
      // Scans in list order and reads Value on each entry, which loads every button up to the
      // match. For buttons numbered 1, 2 and 3, asking for 2 loads the first two and returns the
      // second. Asking for 4 loads all three and returns null.
      foreach (ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplateButtonInfo> lazyLoad in TemplateButtonInfos)
      {
        if (lazyLoad.Value.ButtonNumber == buttonNumber)
        {
          return lazyLoad.Value;
        }
      }
      return null;
    }
    #endregion

    #region Public Static Methods
    /// <summary>
    /// Each row goes through CreateNew. Rows whose ID is already cached yield the existing
    /// instances, and new ones are built from the row and cached.
    /// </summary>
    public static ReadOnlyCollection<TemplateButtonGroupInfo> GetTemplateButtonGroupInfosForButtonGroupInfo(ButtonGroupInfo buttonGroupInfo)
    {
      List<TemplateButtonGroupInfo> templateButtonGroupInfos = new List<TemplateButtonGroupInfo>();

      using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_TmplBtnGrpInfosByBtnGrpInfo", true))
      {
        // The argument is dereferenced here, so a null button group throws. The map method below
        // instead returns an empty result for null.
        provider.Add("@ButtonGroupInfoID", buttonGroupInfo.Id);
        IBelridorDataReader reader = provider.ExecuteReader();
        while (reader.Read())
        {
          templateButtonGroupInfos.Add(CreateNew(reader));
        }
      }

      return templateButtonGroupInfos.AsReadOnly();
    }

    /// <summary>
    /// Retrieves a dictionary of mapping of programming templates to the function templates linked to the specified button group info.
    /// </summary>
    /// <param name="buttonGroupInfo">The <see cref="ButtonGroupInfo"/> to load the mapping for.</param>
    /// <returns>The dictionary of mappings.</returns>
    public static Dictionary<uint, uint> GetProgTemplToFuncTemplMap(ButtonGroupInfo buttonGroupInfo)
    {
      Dictionary<uint, uint> progTmplToFuncTmpl = new Dictionary<uint, uint>();
      // A null button group yields an empty dictionary without touching the database.
      if (buttonGroupInfo != null)
      {
        using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_ProgTemplToFuncTemplMap", true))
        {
          provider.Add("@ButtonGroupInfoID", buttonGroupInfo.Id);
          IBelridorDataReader reader = provider.ExecuteReader();
          while (reader.Read())
          {
            // Dictionary.Add throws ArgumentException when a programming template ID appears in
            // two rows, so the procedure must return each one at most once.
            progTmplToFuncTmpl.Add(reader.GetNotNullUInt32("PROGRAMMINGTEMPLATEID"), reader.GetNotNullUInt32("FUNCTIONTEMPLATEID"));
          }
        }
      }
      return progTmplToFuncTmpl;
    }
    #endregion

    #region Internal Static Methods
    /// <summary>
    /// Expects the reader already positioned on a row holding the group columns. When the row's ID
    /// is cached, the cached instance is returned and the rest of the row is ignored.
    /// </summary>
    internal static TemplateButtonGroupInfo CreateNew(IBelridorDataReader reader)
    {
      TemplateButtonGroupInfo templateButtonGroupInfo = (TemplateButtonGroupInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.TemplateButtonGroupInfo, reader.GetNotNullUInt32("TemplateButtonGroupInfoID"));
      if (templateButtonGroupInfo == null)
      {
        templateButtonGroupInfo = new TemplateButtonGroupInfo();
        templateButtonGroupInfo.InitializeFromDatabase(reader);
        ReferenceInfoObjectCache.GetCache().Cache.Add(templateButtonGroupInfo);
      }
      return templateButtonGroupInfo;
    }
    #endregion

    #region Public Static Fetch Methods
    /// <summary>
    /// Checks the cache first, then the database. When no row is found, Id is never assigned. If
    /// HasValidId then reports false, the object is dropped and null is returned, so unknown IDs
    /// are never cached and each lookup of one queries again.
    /// </summary>
    public static TemplateButtonGroupInfo Fetch(uint id)
    {
      TemplateButtonGroupInfo templateButtonGroupInfo = (TemplateButtonGroupInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.TemplateButtonGroupInfo, id);
      if (templateButtonGroupInfo == null)
      {
        templateButtonGroupInfo = new TemplateButtonGroupInfo();
        templateButtonGroupInfo.DBFetch(id);
        if (!templateButtonGroupInfo.HasValidId)
        {
          templateButtonGroupInfo = null;
        }
        else
        {
          ReferenceInfoObjectCache.GetCache().Cache.Add(templateButtonGroupInfo);
        }
      }
      return templateButtonGroupInfo;
    }
    #endregion

    #region DBFetch
    /// <summary>
    /// Reads at most one row. With none, the instance keeps its defaults and Fetch discards it.
    /// </summary>
    protected void DBFetch(uint id)
    {
      using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_TemplateButtonGroupInfo", true))
      {
        provider.Add("@InpTemplateButtonGroupInfoID", id);
        IBelridorDataReader reader = provider.ExecuteReader();
        if (reader.Read())
        {
          InitializeFromDatabase(reader);
        }
      }
    }

    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
      Id = reader.GetNotNullUInt32("TemplateButtonGroupInfoID");
      // The description key is required, while the note key is read with the nullable getter and
      // may be absent.
      DescriptionStringKey = reader.GetNotNullI18NStringKey("DescriptionStringKey", "DescriptionStringID");
      noteStringKey = reader.GetI18NStringKey("NoteStringKey", "NoteStringID");
      templatePictureName = reader.GetString("TemplatePictureName");
    }
    #endregion

    #region Private member variables
    private List<ControlType> allowableControlTypes;
    private List<ButtonGroupInfo> buttonGroupInfosThisTemplateCanBeAppliedTo;
    private ReferenceLazyLoadList<uint, ReferenceInfoObjectType, TemplateButtonInfo> templateButtonInfos;
    private ReferenceLazyLoadList<uint, ReferenceInfoObjectType, TemplateEngravingPositionInfo> templateEngravingPositionInfos;
    private I18NStringKey noteStringKey;
    private string templatePictureName;

    #endregion Private member variables
  }
}
