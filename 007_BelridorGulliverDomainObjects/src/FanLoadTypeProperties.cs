/*
 * Fan-specific load settings for a fixture, of which only the hard-start flag is editable.
 * Building the properties switches the fixture to forward phase control. When the fan load is
 * written, fixed zero values fill the fields that a fan does not use, the lighting fields come
 * from the fixture's phase control, and the other load types write their empty placeholders.
 * Comparing, merging and copying all look only at `HardStart`.
 */
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

internal class FanLoadTypeProperties : LoadTypePropertiesBase
{
    private bool hardStart;

    public FanLoadTypeProperties(Fixture fixture)
        : base(fixture)
    {
        // Creating fan properties always sets the owning fixture to forward phase control.
        fixture.SetPhaseControl(PhaseControl.Forward);
    }

    public override LoadTypePropertiesType LoadTypePropertiesType
    {
        get { return LoadTypePropertiesType.Fan; }
    }

    public bool HardStart
    {
        get
        {
            return hardStart;
        }

        set
        {
            if (hardStart != value)
            {
                hardStart = value;

                // Reports the change only when the value really differs.
                LoadTypePropertyHasChanged("HardStart");
            }
        }
    }

    internal override void WriteProperties(IWriter writer)
    {
        // These fields are not used by a fan load and are always written as fixed zeros; only
        // `HardStart` carries a real value.
        writer.Write("DefaultPulseTime", (uint)0);
        writer.Write("NormalState", (byte)0);
        writer.Write("ContactClosureOutputType", (byte)0);
        writer.Write("HardStart", HardStart);
        writer.Write("InterlockDelay", (byte)0);
        writer.Write("JogTime", (byte)0);
        writer.Write("JogToLatchTime", (byte)0);
        writer.Write("TimeToOff", (byte)0);

        // The lighting columns are filled from the fixture's current phase control.
        LightingLoadTypeProperties.WriteProperties(writer, this.OwnerFixture.GetPhaseControl());

        HeatingVentilationAirConditioningLoadTypeProperties.WriteNullProperties(writer);

        writer.Write("JogTypeDistance", (byte)0);

        QSShadeLoadTypeProperties.WriteNullProperties(writer);

        VenetianBlindLoadTypeProperties.WriteNullProperties(writer);

        OblaniaLightingLoadTypeProperties.WriteNullProperties(writer);
    }

    /// <summary>
    /// Initialize from database.
    /// </summary>
    /// <param name="reader"></param>
    internal override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        // Only the hard-start flag is read back. Every other written field is fixed.
        this.hardStart = reader.GetBool("FfanHardStart");
    }

    internal override bool IsValidForMergingInLoad(LoadTypePropertiesBase loadTypePropertiesBase, out IReadOnlyList<string> mismatchedProperties)
    {
        // The argument must be a `FanLoadTypeProperties`, or the cast throws.
        FanLoadTypeProperties targetFanLoadTypeProperties = (FanLoadTypeProperties)loadTypePropertiesBase;

        List<string> mismatchedPropertiesList = new List<string>();
        // For example, if this flag is true and the target's is false, the list becomes
        // ["HardStart"] and the method returns false.
        if (targetFanLoadTypeProperties.HardStart != this.HardStart)
        {
            mismatchedPropertiesList.Add("HardStart");
        }

        mismatchedProperties = mismatchedPropertiesList;
        return mismatchedPropertiesList.Count == 0;
    }

    /// <summary>
    /// Method to check if two instances are same.
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public override bool IsCloneOf(LoadTypePropertiesBase target)
    {
        // Two fan property sets count as clones when their `HardStart` values match, since that is
        // the only field compared.
        if (((FanLoadTypeProperties)target).HardStart != HardStart)
            return false;

        return true;
    }

    /// <summary>
    /// Method to copy single child properties of an instance into target instance.
    /// </summary>
    /// <param name="target"></param>
    public override void CopySingleChildProperty(LoadTypePropertiesBase target)
    {
        ((FanLoadTypeProperties)target).HardStart = this.HardStart;
    }

    /// <summary>
    /// Copy instance properties to target instance using source instance.
    /// </summary>
    /// <param name="sourceObject"></param>
    public override void CopyProperties(LoadTypePropertiesBase sourceObject)
    {
        // Despite the variable name, this is the source: its value is copied into this instance
        // through the setter.
        FanLoadTypeProperties targetobject = (FanLoadTypeProperties)(sourceObject);

        this.HardStart = targetobject.HardStart;
    }
}
