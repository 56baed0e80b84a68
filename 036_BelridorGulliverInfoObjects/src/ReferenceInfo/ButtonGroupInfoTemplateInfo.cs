/*
 * Links a button group id to its default template button group and records whether the group is
 * template-only. Fetch returns the cached object or loads the row through DBFetch and
 * InitializeFromDatabase, caching only when the id is valid. The default template itself is
 * resolved later, on first read of DefaultTemplate, through TemplateButtonGroupInfo.Fetch.
 */
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class ButtonGroupInfoTemplateInfo : ReferenceInfoObjectBase
    {
        /// <summary>
        /// Read from the row and used only to fetch DefaultTemplate on demand.
        /// </summary>
        private uint defaultTemplateId;

        private bool isTemplateOnly;
        public bool IsTemplateOnly { get { return isTemplateOnly; } protected set { isTemplateOnly = value; } }

        private TemplateButtonGroupInfo defaultTemplate;
        public TemplateButtonGroupInfo DefaultTemplate
        {
            get
            {
                // If the fetch returns null, the field stays null and the next read fetches again.
                if (defaultTemplate == null)
                {
                    defaultTemplate = TemplateButtonGroupInfo.Fetch(defaultTemplateId);
                }
                return defaultTemplate;
            }
        }

        private ButtonGroupInfoTemplateInfo() : base(ReferenceInfoObjectType.ButtonGroupInfoTemplateInfo) { }

        /// <summary>
        /// Builds an object with only Id set, no database read and no cache entry.
        /// </summary>
        public ButtonGroupInfoTemplateInfo(uint buttonGroupId) : base(ReferenceInfoObjectType.ButtonGroupInfoTemplateInfo) { Id = buttonGroupId; }

        public static ButtonGroupInfoTemplateInfo Fetch(uint id)
        {
            ButtonGroupInfoTemplateInfo info =
                (ButtonGroupInfoTemplateInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.ButtonGroupInfoTemplateInfo, id);

            if (info == null)
            {
                info = new ButtonGroupInfoTemplateInfo();
                info.DBFetch(id);
                // An object without a valid id comes back as null and is not cached.
                if (!info.HasValidId)
                    info = null;
                else
                    ReferenceInfoObjectCache.GetCache().Cache.Add(info);
            }
            return info;
        }

        /// <summary>
        /// Fecth object from database. This is only for internal use.
        /// </summary>
        /// <param name="id"></param>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_ButtonGroupInfoTemplateInfo", true))
            {
                provider.Add("@InpButtonGroupInfoId", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                // Only the first row is read; with none the object keeps its constructed state.
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("ButtonGroupInfoId");
            this.defaultTemplateId = reader.GetNotNullUInt32("DefTmplButtonGroupInfoId");
            this.isTemplateOnly= reader.GetBool("TemplateOnly");
        }
    }
}
