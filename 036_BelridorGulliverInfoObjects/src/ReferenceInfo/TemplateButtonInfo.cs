/*
 * Describes one button within a keypad template, identified by its button number within the group.
 * Instances come only from Fetch. Fetch checks the shared cache, falls back to
 * sel_TemplateButtonInfo and caches only records whose ID proves valid. The owning group and the
 * programming model are held as lazy references built from IDs in the row. Each is resolved
 * through its own Fetch method when first read. The per-button engraving positions are queried
 * once, on first access.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
  public class TemplateButtonInfo : ReferenceInfoObjectBase
  {

    #region Constructors
    private TemplateButtonInfo() : base(ReferenceInfoObjectType.TemplateButtonInfo) { }
    #endregion

    #region Public Members
    public uint ButtonNumber => buttonNumber;

    /// <summary>
    /// The wrapper is null only before initialization. Otherwise the group is resolved through the
    /// Fetch delegate given in InitializeFromDatabase, which returns null for an unknown ID.
    /// </summary>
    public TemplateButtonGroupInfo TemplateButtonGroupInfo => templateButtonGroupInfo == null ? null : templateButtonGroupInfo.Value;

    public ReferenceLazyLoadReadOnlyCollection<uint, ReferenceInfoObjectType, TemplateEngravingPositionInfo> TemplateEngravingPositionInfos
    {
      get
      {
        // Loaded once per instance, keyed by this button's ID. An empty result is kept and not
        // queried again.
        if (templateEngravingPositionInfos == null)
        {
          ReferenceLazyLoadList<uint, ReferenceInfoObjectType, TemplateEngravingPositionInfo> loadedPositionInfos = new ReferenceLazyLoadList<uint, ReferenceInfoObjectType, TemplateEngravingPositionInfo>();

          using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_TmplEngrPosIDsByTmplBtnInfo", true))
          {
            provider.Add("@TemplateButtonInfoID", Id);
            IBelridorDataReader reader = provider.ExecuteReader();
            while (reader.Read())
            {
              loadedPositionInfos.Add(reader.GetNotNullUInt32("TemplateEngravingPositioninfoID"), TemplateEngravingPositionInfo.Fetch);
            }
          }
          templateEngravingPositionInfos = loadedPositionInfos;
        }
        return templateEngravingPositionInfos.AsReadOnly();
      }
    }

    /// <summary>
    /// Resolved through TemplateProgrammingModelInfo.Fetch on first read, so the model record is
    /// not loaded together with the button.
    /// </summary>
    public TemplateProgrammingModelInfo TemplateProgrammingModelInfo => templateProgrammingModelInfo == null ? null : templateProgrammingModelInfo.Value;

    #endregion

    #region Public Static Fetch Methods
    /// <summary>
    /// Unknown IDs are not cached, so every call with one runs the query again and returns null.
    /// </summary>
    public static TemplateButtonInfo Fetch(uint id)
    {
      TemplateButtonInfo templateButtonInfo = (TemplateButtonInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.TemplateButtonInfo, id);
      if (templateButtonInfo == null)
      {
        templateButtonInfo = new TemplateButtonInfo();
        templateButtonInfo.DBFetch(id);
        if (!templateButtonInfo.HasValidId)
        {
          templateButtonInfo = null;
        }
        else
        {
          ReferenceInfoObjectCache.GetCache().Cache.Add(templateButtonInfo);
        }
      }
      return templateButtonInfo;
    }
    #endregion

    #region DBFetch
    protected void DBFetch(uint id)
    {
      using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_TemplateButtonInfo", true))
      {
        provider.Add("@InpTemplateButtonInfoID", id);
        IBelridorDataReader reader = provider.ExecuteReader();
        if (reader.Read())
        {
          InitializeFromDatabase(reader);
        }
      }
    }
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
      Id = reader.GetNotNullUInt32("TemplateButtonInfoID");
      // Both foreign keys are read with the non-null getter, so every button row must name a group
      // and a programming model.
      templateButtonGroupInfo = new ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplateButtonGroupInfo>(reader.GetNotNullUInt32("TemplateButtonGroupInfoID"), TemplateButtonGroupInfo.Fetch);
      DescriptionStringKey = reader.GetNotNullI18NStringKey("DescriptionStringKey", "DescriptionStringID");
      buttonNumber = reader.GetNotNullUInt32("ButtonNumber");
      templateProgrammingModelInfo = new ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplateProgrammingModelInfo>(reader.GetNotNullUInt32("TemplateProgrammingModelInfoID"), TemplateProgrammingModelInfo.Fetch);
    }
    #endregion

    #region Private member variables
    private uint buttonNumber;
    private ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplateButtonGroupInfo> templateButtonGroupInfo;
    private ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplateProgrammingModelInfo> templateProgrammingModelInfo;
    private ReferenceLazyLoadList<uint, ReferenceInfoObjectType, TemplateEngravingPositionInfo> templateEngravingPositionInfos;

    #endregion Private member variables
  }
}
