/*
 * Model view for a Limelight fixture that exposes its radio mount and sensor mount. Both are read
 * and written straight through to the wrapped domain object.
 */
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews;
public class LimelightFixtureModelView : FixtureModelView
{
    #region Private Members

    /// <summary>
    /// Casts the base DomainObject on every access, so the wrapped object must be a
    /// LimelightFixture or the cast throws.
    /// </summary>
    private LimelightFixture LimelightFixture
    {
        get
        {
            return (LimelightFixture)DomainObject;
        }
    }

    #endregion Private Members

    #region Public Members

    public FixtureControllerMountType RadioMount
    {
        get
        {
            return LimelightFixture.RadioMount;
        }
        set
        {
            LimelightFixture.RadioMount = value;
        }
    }

    public SensorMountingType SensorMount
    {
        get
        {
            return LimelightFixture.SensorMount;
        }
        set
        {
            LimelightFixture.SensorMount = value;
        }
    }

    #endregion Public Members

    /// <summary>
    /// The base handler runs first. Changes to the two mount properties are then re-raised under
    /// the same name so that bindings refresh. The setters raise nothing themselves and rely on
    /// this relay.
    /// </summary>
    protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        base.DomainObject_PropertyChanged(sender, e);

        switch (e.PropertyName)
        {
            case "RadioMount":
            case "SensorMount":
                OnPropertyChanged(e.PropertyName);
                break;
        }
    }
}
