/*
 * Wraps a single zonable, such as a dimmer or a switched zone, for the diagnostics list, starting
 * in Processing status. The zonable is also the load, so identification uses the base switch leg
 * request with the zonable controller's ID. The levels offered depend on the control type and are
 * built once, on first read. SendLoadToLevel chooses between two addresses: a dimmed-level command
 * goes to the switch leg controller by Xid, and a switched or receptacle command goes to the zone
 * by ID. The base UpdateLevel then checks the reply.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Diagnostics.Enums;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Diagnostics;

/// <summary>
/// This is a class containing data to indentify dimmers and switched load zones when Diagnostics windows is loaded.
/// </summary>
[BelridorLogging]
public class LoadIdentifyData : BaseIdentifyLoad
{
    /// <summary>
    /// The only stored input; every other value is derived from it.
    /// </summary>
    private readonly IZonableModelView zonableModelView;

    /// <summary>
    /// Lazy cache that stays null until first read and is never rebuilt, so a later change of
    /// control type is not reflected.
    /// </summary>
    private List<ParameterValueDisplayObject> levelParameterValueCollection;

    /// <summary>
    /// Initializes a new instance of the <see cref="LoadIdentifyData"/> class.
    /// </summary>
    /// <param name="zonableModelView">ZonableModelView.</param>
    public LoadIdentifyData(IZonableModelView zonableModelView)
    {
        this.zonableModelView = zonableModelView;
        // Assigned through the property, so PropertyChanged is raised, though no handler can be
        // attached yet inside the constructor.
        this.SwitchLegControllerStatusCode = SwitchLegControllerStatusCode.Processing;
    }

    /// <summary>
    /// Gets a value indicating whether this is a load type which supports the ability to be controlled.
    /// </summary>
    public override bool CanIdentify
    {
        get
        {
            bool canIdentify = true;

            // A null Load gives a null control type, which matches no case, so the result stays
            // true.
            switch (this.Load?.ControlType)
            {
                case Infrastructure.DomainObjectFramework.ControlType.ContactClosure:
                case Infrastructure.DomainObjectFramework.ControlType.ReceptacleSwitch:
                case Infrastructure.DomainObjectFramework.ControlType.PowerMeter:
                case Infrastructure.DomainObjectFramework.ControlType.PowerPacket:
                case Infrastructure.DomainObjectFramework.ControlType.ComputerInterface:
                    canIdentify = false;
                    break;
            }

            return canIdentify;
        }
    }

    /// <summary>
    /// Gets load model.
    /// </summary>
    public override AssignableObjectModelViewBase Load
    {
        get
        {
            return zonableModelView as AssignableObjectModelViewBase;
        }
    }

    /// <summary>
    /// Gets the controllable object ID which will be identified.
    /// </summary>
    public override uint ControllableObjectId
    {
        get
        {
            // Goes through Load, so a zonable that is not an AssignableObjectModelViewBase makes
            // this getter throw.
            return this.AssociatedZonableModelView.ZonableControllerModelView.Id;
        }
    }

    #region Level parameters

    /// <summary>
    /// Gets load level parameter value collection.
    /// </summary>
    public override IEnumerable<ParameterValueDisplayObject> LevelParameterValueCollection
    {
        get
        {
            if (levelParameterValueCollection == null)
            {
                // For control types other than the three below, or a null Load, this empty list is
                // what gets cached.
                levelParameterValueCollection = new List<ParameterValueDisplayObject>();

                switch (this.Load?.ControlType)
                {
                    case ControlType.Dimmed:
                        levelParameterValueCollection = ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(this.Load.ControlType, AssignmentCommandType.GotoLevel);

                        // Inserts a 1% entry just before the 0 entry; for example, a list ending
                        // 25, 0 becomes 25, 1, 0. If no entry has DisplayValue 0, FindIndex
                        // returns -1 and Insert throws ArgumentOutOfRangeException.
                        levelParameterValueCollection.Insert(levelParameterValueCollection.FindIndex((ParameterValueDisplayObject param) => param.DisplayValue == 0), new ParameterValueDisplayObject(1.ConvertToPercentString(), 1, AssignmentCommandType.GotoLevel));
                        break;
                    case ControlType.Switched:
                    case ControlType.ReceptacleSwitch:
                        levelParameterValueCollection = ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(this.Load.ControlType, AssignmentCommandType.GotoSwitchedLevel);
                        break;
                }
            }

            return levelParameterValueCollection;
        }
    }
    #endregion

    /// <summary>
    /// Sends a request to update the current load to a new level.
    /// </summary>
    /// <param name="parameterValueDisplayObject">The load level to set.</param>
    /// <returns>command status.</returns>
    public override LeapCommandResponse SendLoadToLevel(ParameterValueDisplayObject parameterValueDisplayObject)
    {
        LeapCommandResponse commandResponse = null;

        // The default branch covers every type not listed, including Dimmed. Convert.ToUInt16 throws
        // OverflowException outside 0 to 65535, and UpdateLevel catches it.
        switch (ControlType)
        {
            default:
                // Dimmed levels address the switch leg controller by Xid, whereas the switched and
                // receptacle branches address the zone by ID.
                string switchLegControllerXid = this.zonableModelView.Zonable.ZonableControllerAssignedTo.Xid;
                commandResponse = new SwitchLegControllerRequestHandler()
                    .GoToDimmedLevelCommand(
                    this.AssociatedZonableModelView.ZonableControllerModelView.DeviceModelView?.ControllingProcessor,
                    switchLegControllerXid,
                    Convert.ToUInt16(parameterValueDisplayObject.DisplayValue));
                break;
            case ControlType.Switched:
                // Switched and receptacle commands send the level's display string, not its
                // numeric value.
                string initialSwitchedLevelValue = parameterValueDisplayObject.DisplayString;
                Log.LogInformation("Sending GoToSwitchedLevel Command for Zone id {ZoneId} with SwitchedLevelValue {SwitchedLevel}", this.zonableModelView.AssociatedZone.Id, initialSwitchedLevelValue);
                commandResponse = new ZoneRequestHandler()
                    .GoToSwitchedLevelCommand(
                    this.AssociatedZonableModelView.ZonableControllerModelView.DeviceModelView?.ControllingProcessor,
                    this.zonableModelView.AssociatedZone.Id,
                    initialSwitchedLevelValue);
                break;
            case ControlType.ReceptacleSwitch:
                string initalReceptacleLevelValue = parameterValueDisplayObject.DisplayString;
                Log.LogInformation("Sending GoToReceptacleLevel Command for Zone id {ZoneId} with SwitchedLevelValue {ReceptacleLevel}", this.zonableModelView.AssociatedZone.Id, initalReceptacleLevelValue);
                commandResponse = new ZoneRequestHandler()
                    .GoToReceptacleLevelCommand(
                    this.AssociatedZonableModelView.ZonableControllerModelView.DeviceModelView?.ControllingProcessor,
                    this.zonableModelView.AssociatedZone.Id,
                    initalReceptacleLevelValue);
                break;
        }

        return commandResponse;
    }

    #region Private methods

    /// <summary>
    /// The logger is fetched from BelridorLogging on every access.
    /// </summary>
    private static ILogger<LoadIdentifyData> Log => BelridorLogging<LoadIdentifyData>.Log;
    #endregion
}
