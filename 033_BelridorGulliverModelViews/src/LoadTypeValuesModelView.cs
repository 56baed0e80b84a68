/*
 * Wraps a project's per-load-type electrical values for binding. Boost percentage and power factor
 * are written straight through to the domain object, and load boost is only read back from it.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews;

public class LoadTypeValuesModelView : DomainObjectModelViewBase, IParentModelViewType<ProjectModelView, Project>
{
    internal LoadTypeValues LoadTypeValues => (LoadTypeValues)DomainObject;

    /// <summary>
    /// Retrieves the model view's LoadType
    /// </summary>
    public LoadType LoadType => LoadTypeValues.LoadType;

    /// <summary>
    /// Retrieves LoadType as a localized string for display purposes.
    /// </summary>
    public string LoadTypeString
    {
        // The long string-id text flavor is used, so the text follows the current localization
        // rather than the enum name.
        get { return LoadType.GetValueString(TextFlavor.FlavorDiI18NLongForStringIds); }
    }

    /// <summary>
    /// Sets / retrieves the load boost percentage for the model view's load type.
    /// </summary>
    public double BoostPercentage
    {
        // Writes go straight to the domain object, with no range check or change notification
        // here.
        set { LoadTypeValues.BoostPercentage = value; }
        get { return LoadTypeValues.BoostPercentage; }
    }
    /// <summary>
    /// Sets / retrieves the power factor of the load type that is represented by this model view.
    /// </summary>
    public double PowerFactor
    {
        set { LoadTypeValues.PowerFactor = value; }
        get { return LoadTypeValues.PowerFactor; }
    }

    /// <summary>
    /// Retrieves the load boost, which is derived via the load's power factor and boost percentage.
    /// </summary>
    public double LoadBoost
    {
        // Read-only here; the domain object derives it, so edits to BoostPercentage or PowerFactor
        // change what this returns.
        get { return LoadTypeValues.LoadBoost; }
    }
}
