/*
 * Holds at most one DaylightingTemplateSetting for its owner and fills it either from the database
 * or with a fresh object. Fetch queries by the owner's id and passes each row, resolved through
 * the cache-aware factory, to Set. Meanwhile list-changed events on the owner are held off and
 * then restored to their earlier value. SetNew and ReplaceNew both build a new setting named with
 * DefaultName and parented to the owner; they differ only in whether Set or Replace installs it.
 */
namespace Belridor.Gulliver.DomainObjects
{
  using Belridor.Gulliver.Infrastructure.CachingFramework;
  using Belridor.Gulliver.Infrastructure.DatabaseFramework;
  using Belridor.Gulliver.Infrastructure.I18N;
  using Belridor.PCDesigner.DatabaseAccessServices;

  /// <summary>
  /// Implements the DaylightingTemplateSettings Singlechild .
  /// </summary>
  using System.Runtime.InteropServices;
  [StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
  internal class DaylightingTemplateSettingSingleChild : DomainObjectSingleChildBase<DaylightingTemplateSetting, ProjectDomainObjectBase>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DaylightingTemplateSettingSingleChild"/> class.
        /// </summary>
        /// <param name="parent">Singlechild parent.</param>
        /// <param name="defaultName">DaylightingTemplateSettingSingleChild default name.</param>
        public DaylightingTemplateSettingSingleChild(ProjectDomainObjectBase parent, string defaultName)
            : base(parent, defaultName)
        {
        }

        /// <summary>
        /// Retrieves the DaylightingTemplateSettings under a given AreaTemplate.
        /// </summary>
        public override void Fetch()
        {
            // A new owner has no saved settings, so nothing is queried and the current content is
            // left alone.
            if (!this.Owner.IsNew)
            {
                using (IDBProvider selDaylightingTemplateSettingsProvider = DataAccessManager.NewProjectProvider("sel_DlTmplSettingsInParent"))
                {
                    selDaylightingTemplateSettingsProvider.Add("@InpParentID", this.Owner.Id);

                    IBelridorDataReader reader = selDaylightingTemplateSettingsProvider.ExecuteReader();
                    // The previous suppression state is saved and restored afterwards, so a caller
                    // that already had events suppressed keeps them off.
                    bool oldEventSuppressionValue = this.Owner.SuppressListChangedEvent;
                    this.Owner.SuppressListChangedEvent = true;
                    try
                    {
                        while (reader.Read())
                        {
                            DaylightingTemplateSetting daylightingTemplateSetting = DaylightingTemplateSetting.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                            // Every returned row is passed to Set in turn, so if the query returns
                            // several rows, the last one is the last to be set.
                            this.Set(daylightingTemplateSetting);
                        }
                    }
                    finally
                    {
                        this.Owner.SuppressListChangedEvent = oldEventSuppressionValue;
                    }
                }
            }
        }

        /// <summary>
        /// Create new DaylightingTemplateSetting and sets it to the this Singlechild.
        /// </summary>
        /// <returns>Return the new DaylightingTemplateSetting.</returns>
        public DaylightingTemplateSetting SetNew()
        {
            DaylightingTemplateSetting daylightingTemplateSetting = DaylightingTemplateSetting.Create(this.DefaultName, this.Owner);
            this.Set(daylightingTemplateSetting);
            return daylightingTemplateSetting;
        }

        /// <summary>
        /// This method replaces the current object with an empty new object and filling the SingleChild with the new empty one.
        /// </summary>
        /// <returns>Replaces the Object with empty one.</returns>
        public DaylightingTemplateSetting ReplaceNew()
        {
            DaylightingTemplateSetting daylightingTemplateSetting = DaylightingTemplateSetting.Create(this.DefaultName, this.Owner);
            this.Replace(daylightingTemplateSetting);
            return daylightingTemplateSetting;
        }
    }
}
