/*
 * Represents one global preference value in the shared settings database, together with its
 * validation rules and its load and save paths. The static constructor registers rules keyed by
 * PreferenceInfoType names, and SetPropertyInternal checks new values against them.
 * GetAllGlobalPreferenceValuesInternal loads every row, and Fetch loads one id. Both reuse an
 * instance already cached in PreferenceManager before reading. InitializeFromDatabase fills the
 * fields, registers the object in that cache and falls back to the default when the stored value
 * is invalid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.DomainObjects.GlobalData;

namespace Belridor.Gulliver.DomainObjects.Preferences
{


    public class GlobalPreference : PreferenceDomainObjectBase
    {
        #region Constructor

        /// <summary>
        /// Runs once before the type is first used, so the rules exist before any
        /// SetPropertyInternal call prevalidates. A pattern such as ^.{0,50}$ allows at most 50
        /// characters. The two path preferences take a numeric bound instead of a pattern.
        /// ProjectLocation, EmailAddress, WebSiteAddress, SubjectEmailGlassLibraryOwner and
        /// ProjectName each get two rules.
        /// </summary>
        static GlobalPreference()
        {
            StringValidationRules.Create(typeof(GlobalPreference), PreferenceInfoType.ProjectLocation.ToString(), I18NStringKey.MExcludeSpecChars, "^.+$");
            StringValidationRules.Create(typeof(GlobalPreference), PreferenceInfoType.CadUploadCompanyName.ToString(), I18NStringKey.MFourtyEightAlphaNumericAndSpacesOnly, "^.{0,50}$");
            StringValidationRules.Create(typeof(GlobalPreference), PreferenceInfoType.DefaultProjectPath.ToString(), I18NStringKey.MFiftyAlphaNumericAndSpacesOnly, "^.{0,50}$");
            StringValidationRules.Create(typeof(GlobalPreference), PreferenceInfoType.CompanyPath.ToString(), I18NStringKey.MFiftyCharactersOnly, "^.{0,50}$");
            StringValidationRules.Create(typeof(GlobalPreference), PreferenceInfoType.EmailAddress.ToString(), I18NStringKey.MXCharactersOnly, "^.{0,255}$");
            StringValidationRules.Create(typeof(GlobalPreference), PreferenceInfoType.WebSiteAddress.ToString(), I18NStringKey.MWebsiteAddressMaxLength, "^.{0,255}$");
            StringValidationRules.Create(typeof(GlobalPreference), PreferenceInfoType.MyAreaControlFilePath.ToString(), I18NStringKey.MReferenceProjectFilePathTooLong, 1000u);
            StringValidationRules.Create(typeof(GlobalPreference), PreferenceInfoType.MyProjectTemplatePath.ToString(), I18NStringKey.MProjectTemplatePathTooLong, 255u);
            StringValidationRules.Create(typeof(GlobalPreference), PreferenceInfoType.ProjectLocation.ToString(), I18NStringKey.FoldernameEmpty, "^.{0,50}$");
            IsEmailAddressValidRule.Create(typeof(GlobalPreference), PreferenceInfoType.EmailAddress.ToString(), I18NStringKey.MWrongEmailAddress);
            IsURLAddressValidRule.Create(typeof(GlobalPreference), PreferenceInfoType.WebSiteAddress.ToString(), I18NStringKey.MWebsiteAddressValidation);
            StringValidationRules.Create(typeof(GlobalPreference), PreferenceInfoType.UserNameCadUploadLoginEmailAddress.ToString(), I18NStringKey.MCadUploadCredentialsTooLong, "^.{0,50}$");
            StringValidationRules.Create(typeof(GlobalPreference), PreferenceInfoType.PasswordCadUploadLoginPassword.ToString(), I18NStringKey.MCadUploadCredentialsTooLong, "^.{0,50}$");
            StringValidationRules.Create(typeof(GlobalPreference), PreferenceInfoType.SiteNameCadUploadConfigToken.ToString(), I18NStringKey.MFourtyEightAlphaNumericAndSpacesOnly, "^.{0,50}$");
            StringValidationRules.Create(typeof(GlobalPreference), PreferenceInfoType.SubjectEmailGlassLibraryOwner.ToString(), I18NStringKey.MXCharactersOnly, "^.{0,255}$");
            IsEmailAddressValidRule.Create(typeof(GlobalPreference), PreferenceInfoType.SubjectEmailGlassLibraryOwner.ToString(), I18NStringKey.MWrongEmailAddress);
            ProjectNameValidationRule.Create(typeof(GlobalPreference), PreferenceInfoType.ProjectName.ToString(), I18NStringKey.MFolderNameIsEmpty);
            StringValidationRules.Create(typeof(GlobalPreference), PreferenceInfoType.ProjectName.ToString(), I18NStringKey.FoldernameEmpty, "^.{0,50}$");
        }

        /// <summary>
        /// Used by the fetch paths, which then fill the object from a reader; only the object type
        /// is set here.
        /// </summary>
        private GlobalPreference()
        {
            ObjectType = ObjectType.Preference;
        }

        /// <summary>
        /// Builds a preference from a supplied value rather than from a database row.
        /// </summary>
        private GlobalPreference(PreferenceInfo prefInfo, object preferenceValue)
            : base(ObjectType.Preference, prefInfo, preferenceValue)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Writes through a visitor built on the global database writer. WriteProperties supplies
        /// the columns for one preference.
        /// </summary>
        internal static void SavePreferences()
        {
            using (var globalDataManager = new GlobalDBDataManagerProvider().GetGlobalDBDataManager())
            {
                new GlobalDataVisitor(globalDataManager.GetDBWriter()).Visit();
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader, PreferenceInfo prefInfo)
        {
            // Fields are assigned directly while SuppressEvent is set. The flag is cleared before
            // the default fallback below, which goes through the PreferenceValue property instead.
            SuppressEvent = true;

            id = prefInfo.Id;
            group = prefInfo.PreferenceGroup;

            var dbValue = reader.GetNotNullString("PreferenceValue");

            
            // The stored text is parsed according to the info's value type and, for enumerations,
            // its full type name.
            preferenceValue = PreferenceUtilities.ParsePreferenceValue(dbValue, prefInfo.PreferenceValueType, prefInfo.FullEnumerationTypeString, false);

            preferenceInfo = prefInfo;
            // The object is marked as loaded and placed in the PreferenceManager cache before
            // validation, so any default reset below applies to the cached instance.
            MarkOld();
            AddInCache();
            SuppressEvent = false;

            // A stored value that fails IsValidValue is replaced by the info's default, parsed the
            // same way.
            if (!IsValidValue(preferenceValue, prefInfo))
            {
                PreferenceValue = PreferenceUtilities.ParsePreferenceValue(prefInfo.DefaultValue, prefInfo.PreferenceValueType, prefInfo.FullEnumerationTypeString, false);
            }
        }

        internal override void WriteProperties(IWriter visitor)
        {
            // Id is written under both Id and PreferenceId. The value is converted with the
            // invariant culture, so a number such as 1.5 is stored with a period whatever the
            // user's culture is.
            visitor.Write("Id", Id);
            visitor.Write("PreferenceId", Id);
            visitor.Write("PreferenceValue", Convert.ToString(PreferenceValue, Belridor.Gulliver.Infrastructure.I18N.I18NManager.InvariantCulture));
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
          
            // The rule key is the PreferenceInfoType name of Id, the same string the static
            // constructor used. For example, an Id equal to PreferenceInfoType.EmailAddress checks
            // the email length and format rules. Validation runs before the base setter stores the
            // value.
            BusinessRuleManager.GetInstance().PreValidate(typeof(GlobalPreference), this, ((PreferenceInfoType)Id).ToString(), propertyValue);
            return base.SetPropertyInternal(propertyName, propertyValue);
        }

        #region Fetch

        internal static GlobalPreference Create(PreferenceInfo prefInfo, object preferenceValue) 
        {
            return new GlobalPreference(prefInfo,preferenceValue);
        }

        internal static List<GlobalPreference> GetAllGlobalPreferenceValuesInternal()
        {
            List<uint> productPreferenceList = new List<uint>();
            List<GlobalPreference> allGlobalPrefs = new List<GlobalPreference>();
            using (var globalDataManager = new GlobalDBDataManagerProvider().GetGlobalDBDataManager())
            {
                using (IBelridorDataReader reader = globalDataManager.GetAllPreferences())
                {
                    while (reader.Read())
                    {
                        uint preferenceId = reader.GetNotNullUInt32("PreferenceID");
                        // An id with no matching product-specific info gives null, which
                        // IsGlobalPreference rejects.
                        PreferenceInfo prefInfo = PreferenceInfoManager.GetManager().ProductSpecificPreferenceInfos.FirstOrDefault(p => p.Id == preferenceId);
                        if (IsGlobalPreference(prefInfo))
                        {
                            // Reads from the current row. If PreferenceManager already caches this
                            // preference, that instance is returned as it is and the row is not
                            // applied.
                            GlobalPreference globalPreference = FetchInternal(prefInfo, reader);
                            allGlobalPrefs.Add(globalPreference);
                        }
                        else
                        {
                            productPreferenceList.Add(preferenceId);
                        }
                    }
                }
            }
            return allGlobalPrefs;
        }

        internal static bool IsGlobalPreference(PreferenceInfo preferenceInfo)
        {
            // True only for a non-null info that PreferenceManager knows and whose ValidTypes
            // include the Global flag.
            return preferenceInfo != null && Singleton<PreferenceManager>.Instance.DoesPreferenceExist(preferenceInfo.Id) && preferenceInfo.ValidTypes.HasFlag(PreferenceTypes.Global);
        }

        private static GlobalPreference FetchInternal(PreferenceInfo preferenceInfo, IBelridorDataReader reader)
        {
            GlobalPreference preference = (GlobalPreference)Singleton<PreferenceManager>.Instance.GetPreference(ObjectType.Preference, preferenceInfo.Id);

            if (preference == null)
            {
                preference = new GlobalPreference();

                // With no reader, the preference queries its own row by id; otherwise it takes the
                // reader's current row.
                if (reader == null)
                {
                    preference.DBFetch(preferenceInfo);
                }
                else
                {
                    preference.InitializeFromDatabase(reader, preferenceInfo);
                }
            }
            return preference;
        }

        protected override void DBFetch(PreferenceInfo prefInfo)
        {
            using (var globalDataManager = new GlobalDBDataManagerProvider().GetGlobalDBDataManager())
            {
                using (var reader = globalDataManager.GetPreference(prefInfo.Id))
                {
                    // When no row exists, InitializeFromDatabase is not called and the object
                    // keeps its constructor state.
                    if (reader.Read())
                    {
                        InitializeFromDatabase(reader, prefInfo);
                    }
                }
            }
        }

        protected override void AddInCache()
        {
            Singleton<PreferenceManager>.Instance.AddPreference(this);
        }

        /// <summary>
        /// Returns the cached instance if PreferenceManager has one. Otherwise it loads from the
        /// database and returns null unless the loaded object has a valid id.
        /// </summary>
        internal static GlobalPreference Fetch(PreferenceInfo prefInfo)
        {
            GlobalPreference preference =(GlobalPreference)Singleton<PreferenceManager>.Instance.GetPreference(ObjectType.Preference,prefInfo.Id);

            if (preference == null)
            {
                preference = new GlobalPreference();
                preference.DBFetch(prefInfo);
                if(!preference.HasValidId)
                {
                    preference = null;
                }
            }
            return preference;
        }
       
        #endregion
       
        #endregion
    }
}
