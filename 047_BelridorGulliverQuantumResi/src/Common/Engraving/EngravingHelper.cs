/*
 * Keeps a keypad's engraving request data in step with the selected control station device, and
 * stores the personalization id that comes back from the online store. The constructor sets the
 * service URL and the request input on the data provider, then subscribes to property changes on
 * both the provider and the device. When the provider publishes response data, the returned id is
 * validated and written to the device, or an error dialog is shown; device changes to id, model or
 * colour rebuild the request input. Dispose detaches both handlers and releases the references.
 */
using Belridor.Gulliver.CoreInfrastructure.MicroWebControls;
using System.ComponentModel;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Common.Engraving
{
    public class EngravingHelper : IDisposable
    {
        private ControlStationDeviceModelView selectedCSD;
        private IMicroWebControlDataProvider engravingInputDataProvider;

        /// <summary>
        /// Makes Dispose idempotent.
        /// </summary>
        private bool isDisposed;

        public EngravingHelper(IMicroWebControlDataProvider engravingInputDataProvider, ControlStationDeviceModelView selectedCSD)
        {
            this.selectedCSD = selectedCSD;
            this.engravingInputDataProvider = engravingInputDataProvider;
            // Runs before the handlers are attached, so the provider has a URL and request input
            // first; for a device that is neither kind of keypad it throws and no subscription is
            // made.
            RefreshEngravingDataProvider();
            // Removing before adding ensures this instance's handler is attached at most once per
            // source.
            engravingInputDataProvider.PropertyChanged -= EngravingInputDataProvider_PropertyChanged;
            engravingInputDataProvider.PropertyChanged += EngravingInputDataProvider_PropertyChanged;
            this.selectedCSD.PropertyChanged -= ControlStationDevice_PropertyChanged;
            this.selectedCSD.PropertyChanged += ControlStationDevice_PropertyChanged;
        }

        /// <summary>
        /// EngravingResponseData is read as (personalization id, status message); a null value is
        /// ignored.
        /// </summary>
        private void EngravingInputDataProvider_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(engravingInputDataProvider.EngravingResponseData) &&
                engravingInputDataProvider.EngravingResponseData != null)
            {
                UpdatePersonalizationId(engravingInputDataProvider.EngravingResponseData.Item1, engravingInputDataProvider.EngravingResponseData.Item2);
                // Afterwards the request input is rebuilt, so the next request carries the
                // device's current id.
                RefreshRequestData();
            }
        }

        private void ControlStationDevice_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Only changes that feed the request input (id, model, colour) trigger a rebuild;
            // other properties are ignored.
            if (e.PropertyName == nameof(ControlStationDeviceModelView.PersonalizationId) ||
                e.PropertyName == nameof(ControlStationDeviceModelView.ModelInfo) ||
                e.PropertyName == nameof(ControlStationDeviceModelView.ColorInfo))
            {
                RefreshRequestData();
            }
        }

        public void RefreshEngravingDataProvider()
        {
            // The selected configuration key is resolved to the service address through
            // BelridorServiceConnectionUrlProvider.
            engravingInputDataProvider.SourceURL = BelridorServiceConnectionUrlProvider.GetConnectionString(GetPStoreEngravingURL());

            // Any device that is not IsViertiKeypad is sent as "SUNNATAKEYPAD".
            string deviceClass = this.selectedCSD.IsViertiKeypad ? "VIERTI" : "SUNNATAKEYPAD";
            engravingInputDataProvider.SetRequestInputData(selectedCSD.GetButtonKitNumber(), selectedCSD.PersonalizationId, deviceClass);
        }

        /// <summary>
        /// Chooses a configuration key rather than an address: IsViertiKeypad devices get a
        /// product-dependent key, IsRFDartKeypad devices a single key, and every other device
        /// throws.
        /// </summary>
        private string GetPStoreEngravingURL()
        {
            if (this.selectedCSD.IsViertiKeypad)
            {
                if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
                {
                    return "PStoreEngravingViertiModelURLKeyRA";
                }
                else
                {
                    return "PStoreEngravingViertiModelURLKeyHWQS";
                }
            }
            else if (this.selectedCSD.IsRFDartKeypad)
            {
                return "PStoreEngravingSunnataModelURLKey";
            }
            else
            {
                throw new BelridorException("Only Vierti and Sunnata DeviceClasses have engraving URLs");
            }
        }

        private void UpdatePersonalizationId(string personalizationId, string statusMessage)
        {
            // Guards against a response arriving after Dispose has cleared selectedCSD.
            if (this.selectedCSD == null)
            {
                return;
            }

            string errorMessageToBeDisplayed = string.Empty;

            // A non-blank id must parse as a non-empty Guid to be stored; for example, a malformed
            // string or an all-zero Guid produces the localized error message and leaves the
            // device unchanged.
            if (!String.IsNullOrWhiteSpace(personalizationId))
            {
                if (Guid.TryParse(personalizationId, out Guid parsedPersonalizationId) && parsedPersonalizationId != Guid.Empty)
                {
                    this.selectedCSD.PersonalizationId = parsedPersonalizationId;
                }
                else
                {
                    errorMessageToBeDisplayed = VisualIdManager.GetManager().GetString(VisualIdKeys.Button.Message_VisualIdNotAvaialblein_PStoreResponse);
                }
            }
            else
            {
                // A blank id shows the service's status message instead; if that message is also
                // blank, no dialog appears.
                errorMessageToBeDisplayed = statusMessage;
            }

            if (!String.IsNullOrWhiteSpace(errorMessageToBeDisplayed))
            {
                // show error message if any
                ServiceLocator.Instance.GetMessageDialogService().ShowError(errorMessageToBeDisplayed);
            }
        }

        /// <summary>
        /// Only the request input is rebuilt here; SourceURL stays as it was set by
        /// RefreshEngravingDataProvider.
        /// </summary>
        private void RefreshRequestData()
        {
            string deviceClass = this.selectedCSD.ModelInfo.IsViertiKeypad() ? "VIERTI" : "SUNNATAKEYPAD";
            engravingInputDataProvider.SetRequestInputData(selectedCSD.GetButtonKitNumber(), selectedCSD.PersonalizationId, deviceClass);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Called only with true here, so the handlers are detached and both references cleared at
        /// most once.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
            if (!isDisposed)
            {
                if (isDisposing)
                {
                    this.engravingInputDataProvider.PropertyChanged -= EngravingInputDataProvider_PropertyChanged;
                    this.selectedCSD.PropertyChanged -= ControlStationDevice_PropertyChanged;
                    engravingInputDataProvider = null!;
                    selectedCSD = null!;
                }

                isDisposed = true;
            }
        }
    }
}
