/*
 * Describes one engraving position on a keypad template, numbered by PositionNumber. Fetch looks
 * in the shared cache, then reads sel_TmplEngravingPositionInfo and caches the record only if its
 * ID is valid. The owning template group and template button are held as lazy references resolved
 * by their own Fetch methods. Callers can thus move from a position to its button or group without
 * loading either up front.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
  public class TemplateEngravingPositionInfo : ReferenceInfoObjectBase
  {

    #region Constructors
    private TemplateEngravingPositionInfo() : base(ReferenceInfoObjectType.TemplateEngravingPositionInfo) { }
    #endregion

    #region Public Members
    public uint PositionNumber => positionNumber;

    public TemplateButtonGroupInfo TemplateButtonGroupInfo => templateButtonGroupInfo == null ? null : templateButtonGroupInfo.Value;

    public TemplateButtonInfo TemplateButtonInfo => templateButtonInfo == null ? null : templateButtonInfo.Value;

    #endregion

    #region Public Static Fetch Methods
    /// <summary>
    /// Because nothing is cached for an unknown ID, repeated calls with one query the database each
    /// time.
    /// </summary>
    public static TemplateEngravingPositionInfo Fetch(uint id)
    {
      TemplateEngravingPositionInfo templateEngravingPositionInfo = (TemplateEngravingPositionInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.TemplateEngravingPositionInfo, id);
      if (templateEngravingPositionInfo == null)
      {
        templateEngravingPositionInfo = new TemplateEngravingPositionInfo();
        templateEngravingPositionInfo.DBFetch(id);
        if (!templateEngravingPositionInfo.HasValidId)
        {
          templateEngravingPositionInfo = null;
        }
        else
        {
          ReferenceInfoObjectCache.GetCache().Cache.Add(templateEngravingPositionInfo);
        }
      }
      return templateEngravingPositionInfo;
    }
    #endregion

    #region DBFetch
    protected void DBFetch(uint id)
    {
      using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_TmplEngravingPositionInfo", true))
      {
        provider.Add("@InpTemplateEngrPositionInfoID", id);
        IBelridorDataReader reader = provider.ExecuteReader();
        if (reader.Read())
        {
          InitializeFromDatabase(reader);
        }
      }
    }
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
      Id = reader.GetNotNullUInt32("TemplateEngravingPositionInfoID");
      DescriptionStringKey = reader.GetNotNullI18NStringKey("DescriptionStringKey", "DescriptionStringID");
      // Unlike the other IDs, the group and button IDs are read with the nullable getter, so a
      // position row may lack either one. The lazy reference is still created with whatever value
      // was read.
      templateButtonGroupInfo = new ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplateButtonGroupInfo>(reader.GetUInt32("TemplateButtonGroupInfoID"), TemplateButtonGroupInfo.Fetch);
      templateButtonInfo = new ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplateButtonInfo>(reader.GetUInt32("TemplateButtonInfoID"), TemplateButtonInfo.Fetch);
      this.positionNumber = reader.GetNotNullUInt32("PositionNumber");
    }
    #endregion

    #region Private member variables
    private uint positionNumber;
    private ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplateButtonGroupInfo> templateButtonGroupInfo;
    private ReferenceLazyLoad<uint, ReferenceInfoObjectType, TemplateButtonInfo> templateButtonInfo;

    #endregion Private member variables
  }
}
