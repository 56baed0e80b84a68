/*
 * Loads one button's engraving suggestion, meaning its text and an optional icon character, from
 * the product database, and keeps links to its parent model suggestion and to the button as lazy
 * references. Fetch looks in the shared model-info cache first. On a miss, DBFetch runs the select
 * query and hands the first row to InitializeFromDatabase, and only objects that end up with a
 * valid id are cached.
 */
using System;
using System.Globalization;
using System.Text;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class ButtonEngravingSuggestionInfo : ModelInfoComponentObjectBase
    {
        /// <summary>
        /// Both references hold only an id and a fetch delegate, and the target is loaded when
        /// Value is first read, so loading a suggestion does not also load its model suggestion or
        /// its button.
        /// </summary>
        ReferenceLazyLoad<uint, ModelInfoObjectType, ModelEngravingSuggestionInfo> modelEngravingSuggestionInfo;
        ReferenceLazyLoad<uint, ModelInfoObjectType, ButtonInfo> buttonInfo;
        public ModelEngravingSuggestionInfo ModelEngravingSuggestionInfo
        {
            // The field is null until InitializeFromDatabase has run, so an object whose row was
            // never found answers null here instead of throwing.
            get { return modelEngravingSuggestionInfo == null ? null : modelEngravingSuggestionInfo.Value; }
        }
        public ButtonInfo ButtonInfo
        {
            get { return buttonInfo == null ? null : buttonInfo.Value; }
        }
        public string EngravingText { get; private set; }
        public char? EngravingIconId { get; private set; }
        public ButtonEngravingSuggestionInfo() : base(ModelInfoObjectType.ButtonEngravingSuggestionInfo)
        {
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("ButtonEngravingSuggestionInfoId");
            modelEngravingSuggestionInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, ModelEngravingSuggestionInfo>(reader.GetUInt32("ModelEngravingSuggestionInfoId"), ModelEngravingSuggestionInfo.Fetch);
            buttonInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, ButtonInfo>(reader.GetUInt32("ButtonInfoId"), ButtonInfo.Fetch);
            // The text is always resolved in en-US, whatever culture the caller is running under.
            EngravingText = VisualIdManager.GetManager().GetString(reader.GetNotNullI18NStringKey("EngravingTextStringKey", "EngravingTextStringID"), new CultureInfo("en-US"));
            string iconValue = reader.GetString("EngravingIconKey");
            if (!string.IsNullOrEmpty(iconValue))
            {
                // The column holds a decimal code point, so "61440" becomes the character U+F000.
                // A non-numeric value makes Convert.ToInt32 throw FormatException, and a null or
                // empty column leaves EngravingIconId null.
                EngravingIconId = (char)Convert.ToInt32(iconValue);
            }
        }

        public static ButtonEngravingSuggestionInfo Fetch(uint id)
        {
            ButtonEngravingSuggestionInfo buttonEngravingSuggestionInfo = (ButtonEngravingSuggestionInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ButtonEngravingSuggestionInfo, id);
            if (buttonEngravingSuggestionInfo == null)
            {
                buttonEngravingSuggestionInfo = new ButtonEngravingSuggestionInfo();
                buttonEngravingSuggestionInfo.DBFetch(id);

                // When no row was found the object has no valid id, so it is returned as null and
                // not cached, and the next Fetch for the same id queries the database again.
                if (!buttonEngravingSuggestionInfo.HasValidId)
                {
                    buttonEngravingSuggestionInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(buttonEngravingSuggestionInfo);
                }
            }
            return buttonEngravingSuggestionInfo;
        }
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_ButtonEngravingSuggestionInfo", true))
            {
                provider.Add("@ButtonEngravingSuggestionInfoId", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                // Only the first row is used; when there is none, InitializeFromDatabase never
                // runs.
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }
    }
}
