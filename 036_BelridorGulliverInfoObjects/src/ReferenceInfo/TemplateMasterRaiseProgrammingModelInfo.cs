/*
 * Represents the master-raise programming model of a template button, which carries only its ID
 * and model kind. CreateNew works from a reader already on a row. It reuses the cached instance
 * for the row's TemplateProgrammingModelInfoID, or initializes a new one from the row and
 * registers it in the shared cache.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
  public class TemplateMasterRaiseProgrammingModelInfo : TemplateProgrammingModelInfo
  {

    #region Constructors
    private TemplateMasterRaiseProgrammingModelInfo() :
      base(ReferenceInfoObjectType.TemplateMasterRaiseProgrammingModelInfo, TemplateProgramingModelInfoType.MasterRaise)
    { }
    #endregion

    #region Internal Static Methods
    internal static TemplateMasterRaiseProgrammingModelInfo CreateNew(IBelridorDataReader reader)
    {
      TemplateMasterRaiseProgrammingModelInfo templateMasterRaiseProgrammingModelInfo = (TemplateMasterRaiseProgrammingModelInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.TemplateMasterRaiseProgrammingModelInfo, reader.GetNotNullUInt32("TemplateProgrammingModelInfoID"));
      if (templateMasterRaiseProgrammingModelInfo == null)
      {
        templateMasterRaiseProgrammingModelInfo = new TemplateMasterRaiseProgrammingModelInfo();
        templateMasterRaiseProgrammingModelInfo.InitializeFromDatabase(reader);
        ReferenceInfoObjectCache.GetCache().Cache.Add(templateMasterRaiseProgrammingModelInfo);
      }
      return templateMasterRaiseProgrammingModelInfo;
    }
    #endregion

    #region DBFetch
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
      Id = reader.GetNotNullUInt32("TemplateProgrammingModelInfoID");
      // No description is stored for this model, so the key is set to 0 rather than read from the
      // row.
      DescriptionStringKey = 0;
    }
    #endregion
  }
}
