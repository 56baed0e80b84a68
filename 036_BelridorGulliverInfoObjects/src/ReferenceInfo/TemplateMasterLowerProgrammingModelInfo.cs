/*
 * Represents the master-lower programming model of a template button, a model with no settings
 * beyond its ID and kind. CreateNew takes a reader already on a row and returns the cached
 * instance for its TemplateProgrammingModelInfoID if one is present. Otherwise it builds one,
 * initializes it from the row and adds it to the shared cache.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
  public class TemplateMasterLowerProgrammingModelInfo : TemplateProgrammingModelInfo
  {

    #region Constructors
    private TemplateMasterLowerProgrammingModelInfo() :
      base(ReferenceInfoObjectType.TemplateMasterLowerProgrammingModelInfo, TemplateProgramingModelInfoType.MasterLower)
    { }
    #endregion

    #region Internal Static Methods
    internal static TemplateMasterLowerProgrammingModelInfo CreateNew(IBelridorDataReader reader)
    {
      TemplateMasterLowerProgrammingModelInfo templateMasterLowerProgrammingModelInfo = (TemplateMasterLowerProgrammingModelInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.TemplateMasterLowerProgrammingModelInfo, reader.GetNotNullUInt32("TemplateProgrammingModelInfoID"));
      if (templateMasterLowerProgrammingModelInfo == null)
      {
        templateMasterLowerProgrammingModelInfo = new TemplateMasterLowerProgrammingModelInfo();
        templateMasterLowerProgrammingModelInfo.InitializeFromDatabase(reader);
        ReferenceInfoObjectCache.GetCache().Cache.Add(templateMasterLowerProgrammingModelInfo);
      }
      return templateMasterLowerProgrammingModelInfo;
    }
    #endregion

    #region DBFetch
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
      Id = reader.GetNotNullUInt32("TemplateProgrammingModelInfoID");
      // This model reads no description column, so the description key is fixed at 0.
      DescriptionStringKey = 0;
    }
    #endregion
  }
}
