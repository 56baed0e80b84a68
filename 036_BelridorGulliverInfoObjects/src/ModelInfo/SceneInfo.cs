/*
 * Holds one scene's number and the key of its localized description. Instances are built only by
 * CreateNew, from the current row of a reader that the caller has already positioned, and they are
 * not cached.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class SceneInfo : ModelInfoObjectBase
    {
        private I18NStringKey descriptionStringKey;

        private uint sceneNumber;

        private SceneInfo()
            : base(ModelInfoObjectType.SceneInfo)
        { }

        /// <summary>
        /// The string is looked up again on every read, without a culture argument. A lookup
        /// failure of the caught exception type is reported at critical severity and returns an
        /// empty string. Any other exception propagates.
        /// </summary>
        public string Description
        {
            get
            {
                try
                {
                    return BelridorI18NReader.GetReader().GetInstance().GetString(descriptionStringKey);
                }
                catch (BelridorException exception)
                {
                    ExceptionProcessor.ProcessException(string.Concat("Unable to find string with StringId = ", descriptionStringKey), exception, ExceptionSeverity.Critical);
                    return string.Empty;
                }
            }
        }

        public uint SceneNumber
        {
            get
            {
                return sceneNumber;
            }
        }

        /// <summary>
        /// Reads the reader's current row without advancing it, so the caller must call Read first.
        /// </summary>
        internal static SceneInfo CreateNew(IBelridorDataReader reader)
        {
            SceneInfo sceneInfo = new SceneInfo();
            sceneInfo.InitializeFromDatabase(reader);
            return sceneInfo;
        }

        #region Overrides

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.sceneNumber = reader.GetNotNullUInt32("SceneNumber");
            this.descriptionStringKey = reader.GetNotNullI18NStringKey("DescriptionStringKey", "DescriptionStringID");
        }
        #endregion
    }
}
