/*
 * Holds the default-toggle programming model of a template button: double-tap permission,
 * held-button action, shade stop behaviour, LED logic and up to two preset references. Instances
 * are built only through CreateNew, from a reader already positioned on a row. CreateNew returns
 * the cached object for the row's TemplateProgrammingModelInfoID when one exists. Otherwise it
 * initializes a new one from the row and adds it to the shared cache.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
  public class TemplateDefaultToggleProgrammingModelInfo : TemplateProgrammingModelInfo
  {

    #region Constructors
    private TemplateDefaultToggleProgrammingModelInfo() :
      base(ReferenceInfoObjectType.TemplateDefaultToggleProgrammingModelInfo, TemplateProgramingModelInfoType.DefaultToggle)
    { }
    #endregion

    #region Public Members
    public bool AllowDoubleTap => allowDoubleTap;

    public HeldButtonActionType HeldButtonAction => heldButtonAction;

    public bool StopQedShadeIfMoving => stopQedShadeIfMoving;

    /// <summary>
    /// Null when the row had no double-tap preset ID. Otherwise the preset is fetched on first
    /// read.
    /// </summary>
    public TemplatePresetInfo TemplateDoubleTapPresetInfo => templateDoubleTapPresetInfo == null ? null : templateDoubleTapPresetInfo.Value;

    public TemplatePresetInfo TemplatePresetInfo => templatePresetInfo == null ? null : templatePresetInfo.Value;

    #endregion

    #region Internal Static Methods
    internal static TemplateDefaultToggleProgrammingModelInfo CreateNew(IBelridorDataReader reader)
    {
      TemplateDefaultToggleProgrammingModelInfo templateDefaultToggleProgrammingModelInfo = (TemplateDefaultToggleProgrammingModelInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.TemplateDefaultToggleProgrammingModelInfo, reader.GetNotNullUInt32("TemplateProgrammingModelInfoID"));
      if (templateDefaultToggleProgrammingModelInfo == null)
      {
        templateDefaultToggleProgrammingModelInfo = new TemplateDefaultToggleProgrammingModelInfo();
        templateDefaultToggleProgrammingModelInfo.InitializeFromDatabase(reader);
        ReferenceInfoObjectCache.GetCache().Cache.Add(templateDefaultToggleProgrammingModelInfo);
      }
      return templateDefaultToggleProgrammingModelInfo;
    }
    #endregion

    #region DBFetch
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
      Id = reader.GetNotNullUInt32("TemplateProgrammingModelInfoID");

      // Both preset IDs are optional. The nullable read decides whether a lazy reference is made,
      // and only then is the non-null getter used, so an absent preset leaves the field null
      // instead of throwing.
      if (reader.GetUInt32("TemplatePresetInfoID").HasValue)
      {
        templatePresetInfo = new ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplatePresetInfo>(reader.GetNotNullUInt32("TemplatePresetInfoID"), TemplatePresetInfo.Fetch);
      }

      if (reader.GetUInt32("DoubleTapTemplatePresetInfoID").HasValue)
      {
        templateDoubleTapPresetInfo = new ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplatePresetInfo>(reader.GetNotNullUInt32("DoubleTapTemplatePresetInfoID"), TemplatePresetInfo.Fetch);
      }

      // LedLogic and HeldButtonAction are required, because reading Value on a null column throws
      // InvalidOperationException. The number is then cast to the enum unchecked.
      ledLogic = (LedLogicType)reader.GetUInt32("LedLogic").Value;
      useReverseLedLogic = reader.GetBool("UseReverseLedLogic");
      allowDoubleTap = reader.GetBool("AllowDoubleTap");
      heldButtonAction = (HeldButtonActionType)reader.GetUInt32("HeldButtonAction").Value;
      stopQedShadeIfMoving = reader.GetBool("StopQedShadeIfMoving");
      // Programming model rows carry no description of their own, so the key is set to 0 instead
      // of being read.
      DescriptionStringKey = 0;
    }
    #endregion

    #region Private member variables
    private bool allowDoubleTap;
    private HeldButtonActionType heldButtonAction;
    private bool stopQedShadeIfMoving;
    private ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplatePresetInfo> templateDoubleTapPresetInfo;
    private ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplatePresetInfo> templatePresetInfo;

    #endregion Private member variables
  }
}
