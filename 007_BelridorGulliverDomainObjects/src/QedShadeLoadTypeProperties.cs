/*
 * Holds the two byte jog settings of one shade load type and keeps them in step with the database,
 * the writer and other instances of the same type. The setters raise a change notification only
 * when the value actually differs. WriteProperties emits a full row in the shared layout for every
 * load-type family. In that row the general fields get defaults and the other families go to their
 * null writers, so only jog time and jog distance carry this object's data. The compare and copy
 * methods cast their argument to this type, so they need a matching instance.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

class QedShadeLoadTypeProperties : LoadTypePropertiesBase
{
    private byte jogTypeDistance;
    private byte jogTime;
    public QedShadeLoadTypeProperties(Fixture fixture) : base(fixture)
    {
    }

    public override LoadTypePropertiesType LoadTypePropertiesType => LoadTypePropertiesType.QedShade;

    public byte JogTypeDistance
    {
        get => this.jogTypeDistance;
        set
        {
            // Assigning the current value is a no-op, so repeated assignments raise no
            // notification.
            if (this.jogTypeDistance != value)
            {
                jogTypeDistance = value;
                LoadTypePropertyHasChanged("JogTypeDistance");
            }
        }
    }

    public byte JogTime
    {
        get => this.jogTime;
        set
        {
            if (this.jogTime != value)
            {
                jogTime = value;
                LoadTypePropertyHasChanged("JogTime");
            }
        }
    }

    /// <summary>
    /// Columns are written in a fixed order across all families. Besides the two jog values, only
    /// the lighting section gets real data, taken from the owning fixture's phase control.
    /// </summary>
    internal override void WriteProperties(IWriter writer)
    {
        //General
        writer.Write("DefaultPulseTime", 0u);
        writer.Write("NormalState", default(byte));
        writer.Write("ContactClosureOutputType", default(byte));
        writer.Write("HardStart", false);
        writer.Write("InterlockDelay", default(byte));
        writer.Write("JogTime", this.JogTime);
        writer.Write("JogToLatchTime", default(byte));
        writer.Write("TimeToOff", default(byte));
        //Lighting
        LightingLoadTypeProperties.WriteProperties(writer, this.OwnerFixture.GetPhaseControl());
        //HVAC
        HeatingVentilationAirConditioningLoadTypeProperties.WriteNullProperties(writer);
        //Q SHADE
        writer.Write("JogTypeDistance", this.JogTypeDistance);
        // LQD SHADE
        QSShadeLoadTypeProperties.WriteNullProperties(writer);
        //VENETIAN
        VenetianBlindLoadTypeProperties.WriteNullProperties(writer);
        //OBLANIA LIGHTING
        OblaniaLightingLoadTypeProperties.WriteNullProperties(writer);
    }

    internal override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        // Assigns the fields directly rather than through the setters, so loading from the
        // database raises no change notifications.
        this.jogTime = reader.GetByte("FqedJogTime");
        this.jogTypeDistance = reader.GetByte("FqedJogTypeDistance");
    }

    internal override bool IsValidForMergingInLoad(LoadTypePropertiesBase loadTypePropertiesBase, out System.Collections.Generic.IReadOnlyList<String> mismatchedProperties)
    {
        // Any instance can be merged in: the out list is always empty and the result is always
        // true.
        mismatchedProperties = Array.Empty<String>();
        return true;
    }

    public override bool IsCloneOf(LoadTypePropertiesBase target)
    {
        // A target of another load-properties type fails at this cast.
        var qedShadeLoadTypeProperties = (QedShadeLoadTypeProperties)target;

        if (qedShadeLoadTypeProperties.JogTime != this.JogTime || qedShadeLoadTypeProperties.JogTypeDistance != this.JogTypeDistance)
        {
            return false;
        }

        return true;
    }

    public override void CopySingleChildProperty(LoadTypePropertiesBase target)
    {
        var qedShadeLoadTypeProperties = (QedShadeLoadTypeProperties)target;
        // Goes through the target's setters, so the target notifies only for values that actually
        // change.
        qedShadeLoadTypeProperties.JogTime = this.JogTime;
        qedShadeLoadTypeProperties.JogTypeDistance = this.JogTypeDistance;
    }

    public override void CopyProperties(LoadTypePropertiesBase sourceObject)
    {
        var qedShadeLoadTypeProperties = (QedShadeLoadTypeProperties)sourceObject;
        this.JogTime = qedShadeLoadTypeProperties.JogTime;
        this.JogTypeDistance = qedShadeLoadTypeProperties.JogTypeDistance;
    }
}
