/*
 * Provides the shared core for diagnostics items that can make a load flash and set its level, and
 * exposes their state to WPF bindings through PropertyChanged. Subclasses supply Load, and from it
 * the base derives the zonable or smart lamp view, the controlling processor and the controllable
 * object ID. Identification marks the item Flashing, sends a start or stop request through
 * SwitchLegRequestHandler, and then maps the reply status to Idle or Flashing. UpdateLevel calls
 * the overridable SendLoadToLevel and records the chosen level only on a 2xx reply. Any other
 * outcome shows an error dialog on the UI thread.
 */
using System.ComponentModel;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Diagnostics.Enums;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Diagnostics;

/// <summary>
/// This is a base class for any links accessiable through link options which can be identified.
/// </summary>
[BelridorLogging]
public abstract class BaseIdentifyLoad : IIdentifyLoad, INotifyPropertyChanged
{
    /// <summary>
    /// Backing field for IdentifyState. The 202 Accepted branch of
    /// ChangeIdentifyStatusBasedOnResponse writes this field directly, so that path raises no
    /// PropertyChanged.
    /// </summary>
    private LoadIdentificationState identifyState;

    private SwitchLegControllerStatusCode switchLegControllerStatusCode;

    private ParameterValueDisplayObject selectedLevel;

    /// <summary>
    /// Gets a value indicating whether this is a load type which supports the ability to be controlled.
    /// </summary>
    public virtual bool CanIdentify
    {
        // The base default is true; LoadIdentifyData turns it off for some control types.
        get { return true; }
    }

    /// <summary>
    /// Gets or sets production/Processing status of switch leg controller.
    /// </summary>
    public SwitchLegControllerStatusCode SwitchLegControllerStatusCode
    {
        get { return switchLegControllerStatusCode; }

        set
        {
            // Assigning an equal value is ignored, so bindings get no repeated notifications.
            if (switchLegControllerStatusCode != value)
            {
                switchLegControllerStatusCode = value;
                OnPropertyChanged(nameof(SwitchLegControllerStatusCode));
            }
        }
    }

    /// <summary>
    /// Gets or sets the current identification state.
    /// </summary>
    public LoadIdentificationState IdentifyState
    {
        get
        {
            return identifyState;
        }

        // There is no equality check here, so setting the same state again still raises
        // PropertyChanged.
        protected set
        {
            identifyState = value;
            OnPropertyChanged(nameof(IdentifyState));
        }
    }

    #region Discover Load parameters

    /// <summary>
    /// Gets load model. Extended classes should override these to return their model type.
    /// </summary>
    public abstract AssignableObjectModelViewBase Load { get; }

    /// <summary>
    /// Null when the load is not a zonable; ProcessorModelView then falls back to
    /// AssociatedSmartLamp.
    /// </summary>
    public virtual IZonableModelView AssociatedZonableModelView
    {
        get { return this.Load as IZonableModelView; }
    }

    public virtual SmartLampModelView AssociatedSmartLamp
    {
        get
        {
            return this.Load as SmartLampModelView;
        }
    }

    /// <summary>
    /// Gets load control type.
    /// </summary>
    public virtual ControlType ControlType
    {
        get
        {
            // A null Load makes this getter throw.
            return Load.ControlType;
        }
    }

    /// <summary>
    /// Gets the controllable object ID which will be identified.
    /// </summary>
    public virtual uint ControllableObjectId { get; set; }

    /// <summary>
    /// Gets or sets currently applied light level from available level collection.
    /// </summary>
    public ParameterValueDisplayObject SelectedLevel
    {
        get { return selectedLevel; }

        set
        {
            // Assigning an unchanged value raises no notification.
            if (value != selectedLevel)
            {
                selectedLevel = value;
                OnPropertyChanged(nameof(SelectedLevel));
            }
        }
    }

    /// <summary>
    /// Gets load level parameter value collection.
    /// </summary>
    public virtual IEnumerable<ParameterValueDisplayObject> LevelParameterValueCollection
    {
        get
        {
            // The base class offers no levels; subclasses that can set a level override this.
            return Enumerable.Empty<ParameterValueDisplayObject>();
        }
    }

    /// <summary>
    /// Gets load's processor model view object.
    /// </summary>
    public ProcessorModelView ProcessorModelView
    {
        get
        {
            // The zonable path takes precedence over the smart lamp. When Load is neither, the
            // result is null, and that null is what the identify request receives as its
            // processor.
            ProcessorModelView processorModelView = null;

            if (this.AssociatedZonableModelView != null)
            {
                // Walks from the zonable to its controller, then to that controller's device, then
                // to its controlling processor; a null anywhere in the chain throws.
                processorModelView = this.AssociatedZonableModelView.ZonableControllerModelView.DeviceModelView.ControllingProcessor;
            }
            else if (this.AssociatedSmartLamp != null)
            {
                processorModelView = this.AssociatedSmartLamp.ControllingProcessor;
            }

            return processorModelView;
        }
    }

    /// <summary>
    /// Updates current load to a new level.
    /// </summary>
    /// <param name="displayObject">The load level to set.</param>
    public void UpdateLevel(ParameterValueDisplayObject displayObject)
    {
        // Any status whose first character is '2' counts as success. For example, "200 OK" and
        // "202 Accepted" pass, and "400 BadRequest" does not.
        bool IsSuccessResponse(LeapCommandResponse receivedResponse)
        {
            return receivedResponse.Header.StatusCode.StartsWith('2');
        }

        try
        {
            // A null reply means the load type sends no level command, because the base
            // SendLoadToLevel returns null; the else branch reports it.
            var loadResponse = this.SendLoadToLevel(displayObject);

            if (loadResponse != null)
            {
                if (IsSuccessResponse(loadResponse))
                {
                    // SelectedLevel moves only after a 2xx reply, so on failure the UI keeps the
                    // previous level.
                    SelectedLevel = displayObject;
                }
                else
                {
                    ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.IDS_DIAGNOSTICS_TEST_DIMMER_TO_FIRMWARE_VERSION_REQUIRES_UPGRADE, null));
                }
            }
            else
            {
                ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.IDS_SERVER_RESPONSE_ERRORCODE_UNEXPECTED_NODE_UUID, null));
            }
        }
        catch (Exception ex)
        {
            // Failures while sending are logged and shown as a dialog instead of being passed to
            // the caller.
            Log.LogError(ex, "SendSwitchLegsToLevel| Error while sending the SwitchlegController:{ControllableObjectId} to level:{DisplayValue}", this.ControllableObjectId, displayObject.DisplayValue);
            ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.IDS_DIAGNOSTICS_TEST_DIMMER_TO_FIRMWARE_VERSION_REQUIRES_UPGRADE, null));
        }
    }

    private void ShowError(string error)
    {
        // Runs the dialog call through the application dispatcher, so it is shown on the UI thread
        // whichever thread reports the error.
        UtilityFunctions.RunOnUIThread(Application.Current?.Dispatcher, () =>
        {
            Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(error, false, null);
        });
    }

    /// <summary>
    /// Sends a request to update the current load to a new level.
    /// </summary>
    /// <param name="parameterValueDisplayObject">The load level to set.</param>
    /// <returns>command status.</returns>
    public virtual LeapCommandResponse SendLoadToLevel(ParameterValueDisplayObject parameterValueDisplayObject)
    {
        // The default is no level support, and the null return makes UpdateLevel show an error.
        return null;
    }

    #endregion

    #region Start / Stop

    /// <summary>
    /// Starts identify action.
    /// </summary>
    public virtual void StartIdentify()
    {
        this.SendStartZonableIdentificationRequest();
    }

    /// <summary>
    /// Stops identify action.
    /// </summary>
    public virtual void StopIdentify()
    {
        this.SendStopZonableIdentificationRequest();
    }

    /// <summary>
    /// Sends start identify request to ZONABLE if the load is load type which supports identification.
    /// </summary>
    protected void SendStartZonableIdentificationRequest()
    {
        // The state is set to Flashing before the request goes out, so the UI changes at once; the
        // reply may set it back to Idle.
        IdentifyState = LoadIdentificationState.Flashing;
        this.SendStartStopZonableIdentificationRequest(true);
    }

    /// <summary>
    /// Sends stop identify request to ZONABLE if the load is of type which supports Identification.
    /// </summary>
    protected void SendStopZonableIdentificationRequest()
    {
        // Stopping sets no state beforehand; a 204 reply, or a missing or invalid one, sets it to
        // Idle.
        SendStartStopZonableIdentificationRequest(false);
    }

    private void SendStartStopZonableIdentificationRequest(bool isStartIdentify)
    {
        try
        {
            SwitchLegIdentifyCommandResponse commandResponse = null;
            var identifySwitchLegManager = new SwitchLegRequestHandler();
            // ProcessorModelView is null here when Load is neither a zonable nor a smart lamp.
            commandResponse = identifySwitchLegManager.SendStartStopIdentifySwitchLegRequest(this.ProcessorModelView, this.ControllableObjectId, isStartIdentify);
            this.ChangeIdentifyStatusBasedOnResponse(commandResponse);
        }
        catch (Exception)
        {
            this.IdentifyState = LoadIdentificationState.Idle;
            throw;
        }
    }

    /// <summary>
    /// Updates the status of the load, based on response sent from processor.
    /// </summary>
    /// <param name="switchlegIdentifyCommandResponse">load identify Command response.</param>
    protected void ChangeIdentifyStatusBasedOnResponse(SwitchLegIdentifyCommandResponse switchlegIdentifyCommandResponse)
    {
        // A null or invalid reply is treated as "204 NoContent", which results in Idle.
        string commandResponse = "204 NoContent";
        if (switchlegIdentifyCommandResponse != null && switchlegIdentifyCommandResponse.IsValid())
        {
            commandResponse = switchlegIdentifyCommandResponse.Header.StatusCode;
        }

        // Matching uses the exact status string. Any other status, for example "400 BadRequest",
        // leaves the state unchanged, so a failed start stays Flashing.
        switch (commandResponse)
        {
            case "204 NoContent":
                this.IdentifyState = LoadIdentificationState.Idle;
                break;
            case "202 Accepted":
                this.identifyState = LoadIdentificationState.Flashing;
                break;
        }
    }
    #endregion

    #region Notify methods

    /// <summary>
    /// Property changed event.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Notify property changed.
    /// </summary>
    /// <param name="propertyName">property name.</param>
    public void OnPropertyChanged(string propertyName)
    {
        // The event is raised on whatever thread calls this method; there is no dispatcher
        // marshalling here.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    #endregion

    #region Helper methods

    /// <summary>
    /// The logger is fetched from BelridorLogging on every access.
    /// </summary>
    private static ILogger<BaseIdentifyLoad> Log => BelridorLogging<BaseIdentifyLoad>.Log;
    #endregion
}
