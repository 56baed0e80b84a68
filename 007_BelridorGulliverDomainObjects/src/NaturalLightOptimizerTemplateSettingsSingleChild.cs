/*
 * Manages the single shade-settings child of a project domain object, loading it from the database
 * for a persisted owner or creating a new one on demand.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

internal class NaturalLightOptimizerTemplateSettingsSingleChild : DomainObjectSingleChildBase<NaturalLightOptimizerTemplateSettings, ProjectDomainObjectBase>
{
    public NaturalLightOptimizerTemplateSettingsSingleChild(ProjectDomainObjectBase parent, string defaultName)
        : base(parent, defaultName)
    {
    }

    public override void Fetch()
    {
        // A new owner has no stored rows, so nothing is queried.
        if (!Owner.IsNew)
        {
            using var provider = DataAccessManager.NewProjectProvider("sel_NaturalLightOptimizerTemplateSettingsInParent");
            provider.Add("@InpParentID", Owner.Id);
            using var reader = provider.ExecuteReader();
            var origSuppress = Owner.SuppressListChangedEvent;
            // List-change events are suppressed while rows are attached, and the owner's previous
            // setting is restored afterwards.
            Owner.SuppressListChangedEvent = true;
            while (reader.Read())
            {
                var settings = NaturalLightOptimizerTemplateSettings.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                // Each row is passed to Set in turn, using the cached instance when one exists.
                Set(settings!);
            }
            Owner.SuppressListChangedEvent = origSuppress;
        }
    }

    public NaturalLightOptimizerTemplateSettings SetNew()
    {
        // The new object takes the default name and the owner as parent before being attached.
        var settings = NaturalLightOptimizerTemplateSettings.Create(DefaultName, Owner);
        Set(settings);
        return settings;
    }
}
