/*
 * Builds and sends a "Device Activated" analytics event for each activated device, and one
 * sync-error event for devices whose activation data came back with errors. A lazily created
 * shared instance holds two caches: the main processor's hex serial, and a dictionary of
 * Base64-encoded installer contact fields tied to the current user's username plus account number.
 * Every public overload reduces its device to a hex serial, a model string and a type string, then
 * passes them to the string overload. That overload takes the installer fields and adds processor,
 * country, product line and device details. ClearCache resets both caches, and SetActivationLogger
 * swaps the sink that receives the events.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.CcxActivation;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.ModelViews;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.QuantumResi.Activate {
    [BelridorLoggingAttribute]
    class ActivateDevicesLogging {

        /// <summary>
        /// Volatile because Instance reads this field outside the lock; without it another thread
        /// could see a reference before construction finishes.
        /// </summary>
        private static volatile ActivateDevicesLogging instance = null;
        private static readonly object instanceLocker = new object();

        private const string UNKNOWN_VALUE = "UNKNOWN";

        private const string NAME_KEY = "installer_name";
        private const string EMAIL_KEY = "installer_email";
        private const string PHONE_KEY = "installer_phone";
        private const string ACCOUNT_KEY = "installer_account";
        private const string COMPANY_KEY = "installer_company";

        private const string DEVICE_SN_KEY = "serial_number";
        private const string DEVICE_TYPE_KEY = "device_type";
        private const string DEVICE_MODEL_KEY = "model_number";

        private const string BRIDGE_SN_KEY = "bridge_serial";

        private const string SYSTEM_TYPE_KEY = "system_type";
        private const string COUNTRY_KEY = "country";

        private const string PRODUCT_SHORT_NAME_ATHENA = "AT";
        private const string PRODUCT_SHORT_NAME_HOMEWORKS = "HW";
        private const string PRODUCT_SHORT_NAME_RADIORA = "RA";
        private const string PRODUCT_SHORT_NAME_UNKNOWN = "UK";

        /// <summary>
        /// Cache key, the username concatenated with the account number; installerInfo is reused
        /// only while the current user produces the same key.
        /// </summary>
        private string lastUserRef = string.Empty;
        /// <summary>
        /// Default sink for all events; SetActivationLogger replaces it for every later call on the
        /// shared instance.
        /// </summary>
        private IActivationLogger activationLogger = new RealActivationLogger();
        /// <summary>
        /// Null means not yet looked up or cleared; only a real serial is stored here, never the
        /// UNKNOWN fallback.
        /// </summary>
        private string mainProcessorSerialNumber;
        private Dictionary<string, string> installerInfo;

        private static ILogger<ActivateDevicesLogging> Log => BelridorLogging<ActivateDevicesLogging>.Log;

        public static ActivateDevicesLogging Instance {
            get {
                // Double-checked locking: the outer check skips the lock once created, and the
                // inner check stops two threads that both passed the outer check from each
                // creating an instance.
                if (instance == null) {
                    lock (instanceLocker) {
                        if (instance == null) {
                            instance = new ActivateDevicesLogging();
                        }
                    }
                }

                return instance;
            }
        }
        /// <summary>
        /// Maps the configured product type to a two-letter code; any type not listed, including
        /// new ones, yields UK.
        /// </summary>
        private string GetProductTypeShortName() {
            string productTypeShortName = PRODUCT_SHORT_NAME_UNKNOWN;

            switch (GulliverConfiguration.Instance.ProductType) {
                case ProductType.RadioRA2:
                    productTypeShortName = PRODUCT_SHORT_NAME_RADIORA;
                    break;
                case ProductType.Quantum:
                    productTypeShortName = PRODUCT_SHORT_NAME_ATHENA;
                    break;
                case ProductType.QuantumResi:
                    productTypeShortName = PRODUCT_SHORT_NAME_HOMEWORKS;
                    break;
                default:
                    break;
            }

            return productTypeShortName;
        }
        /// <summary>
        /// Looks only at the first processor system and the first activated processor in it. When
        /// none is found it returns UNKNOWN without caching, so a later call retries after a
        /// processor is activated.
        /// </summary>
        private string GetFirstProcessor() {
            if (mainProcessorSerialNumber != null) {
                return mainProcessorSerialNumber;
            }

            var mainProcessorSystem = ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection.FirstOrDefault();

            var mainProcessor = mainProcessorSystem?.ProcessorModelViewCollection?.FirstOrDefault(pmv => pmv.IsActivated);

            if (mainProcessor != null) {
                // X8 gives eight upper-case hex digits, zero-padded, so a serial of 255 becomes
                // "000000FF".
                var serialNumberHex = mainProcessor.SerialNumber.ToString("X8");
                mainProcessorSerialNumber = serialNumberHex;
                return mainProcessorSerialNumber;
            }

            return UNKNOWN_VALUE;
        }
        /// <summary>
        /// Returns the encoded installer fields for the current user, rebuilding them only when the
        /// user key changes or the cache was cleared.
        /// </summary>
        private Dictionary<string, string> GetUserInfoForLogging() {
            var currentUser = UserManager.Instance.GetCurrentUser();
            var currentUserRef = currentUser.Username + currentUser.AccountNumber;
            if (string.Equals(lastUserRef, currentUserRef)) {
                // For an unchanged user the cached dictionary is copied into a new instance, which
                // becomes the field and is returned to the caller.
                installerInfo = installerInfo != null ? new Dictionary<string, string>(installerInfo) : null;
            }
            else {
                // A different user drops the cache and records the new key, so the fields are
                // rebuilt below.
                installerInfo = null;
                lastUserRef = currentUserRef;
            }

            if (installerInfo != null) {
                return installerInfo;
            }

            // Without a primary installer contact, only the account key is added.
            var installerContactInfo = ProjectModelView.GetInstance.ContactInformationModelViewCollection.FirstOrDefault(installer => installer.IsPrimaryInstaller);

            installerInfo = new Dictionary<string, string>();
            if (installerContactInfo != null) {
                // The name falls back to the current user's full name and then to UNKNOWN;
                // company, email and phone fall back straight to UNKNOWN.
                if (installerContactInfo.ContactName != null) {
                    installerInfo.Add(NAME_KEY, Base64Encode(installerContactInfo.ContactName));
                } else if (currentUser.FullName != null) {
                    installerInfo.Add(NAME_KEY, Base64Encode(currentUser.FullName));
                } else {
                    installerInfo.Add(NAME_KEY, Base64Encode(UNKNOWN_VALUE));
                }

                if (installerContactInfo.Company != null) {
                    installerInfo.Add(COMPANY_KEY, Base64Encode(installerContactInfo.Company));
                }
                else {
                    installerInfo.Add(COMPANY_KEY, Base64Encode(UNKNOWN_VALUE));
                }

                if (installerContactInfo.EmailAddress != null) {
                    installerInfo.Add(EMAIL_KEY, Base64Encode(installerContactInfo.EmailAddress));
                } else {
                    installerInfo.Add(EMAIL_KEY, Base64Encode(UNKNOWN_VALUE));
                }

                if (installerContactInfo.PhoneNumber != null) {
                    installerInfo.Add(PHONE_KEY, Base64Encode(installerContactInfo.PhoneNumber));
                } else {
                    installerInfo.Add(PHONE_KEY, Base64Encode(UNKNOWN_VALUE));
                }
            }

            // Uses IsNullOrWhiteSpace rather than a null check, so a blank account number is also
            // recorded as UNKNOWN.
            if (!string.IsNullOrWhiteSpace(currentUser.AccountNumber)) {
                installerInfo.Add(ACCOUNT_KEY, Base64Encode(currentUser.AccountNumber));
            }
            else {
                installerInfo.Add(ACCOUNT_KEY, Base64Encode(UNKNOWN_VALUE));
            }

            return installerInfo;
        }
        /// <summary>
        /// Forces both the processor serial and the installer fields to be looked up again on the
        /// next event.
        /// </summary>
        public void ClearCache() {
            mainProcessorSerialNumber = null;
            installerInfo = null;
            lastUserRef = string.Empty;
        }
        /// <summary>
        /// Null input is ignored without logging; the model comes from the full model number and
        /// the type from the device family.
        /// </summary>
        public void LogActivationActivity(ILinkAssignableModelView linkAssignableModelView) {
            if (linkAssignableModelView != null) {
                var serialNumber = linkAssignableModelView.SerialNumber.ToString("X8");
                LogActivationActivity(serialNumber, linkAssignableModelView.ModelInfo.GetFullBelridorModelNumber(), linkAssignableModelView.ModelInfo.DeviceFamilyType.ToString());
            }
        }
        public void LogActivationActivity(ILinkAssignable linkAssignable) {
            if (linkAssignable != null) {
                var serialNumber = linkAssignable.SerialNumber.ToString("X8");

                LogActivationActivity(serialNumber, linkAssignable.ModelInfo.GetFullBelridorModelNumber(), linkAssignable.ModelInfo.DeviceFamilyType.ToString());
            }
        }
        /// <summary>
        /// For a SmartLamp the form factor stands in as the model and the device class as the type.
        /// </summary>
        public void LogActivationActivity(SmartLamp device) {
            if (device != null) {
                var serialNumber = device.SerialNumber.ToString("X8");

                LogActivationActivity(serialNumber, device.FormFactor.ToString(), device.DeviceClassType.ToString());
            }
        }
        /// <summary>
        /// Dispatches each device by its runtime type. Types that are neither DomainDeviceBase nor
        /// SmartLamp are logged as unknown, then reported through form factor and class type. The
        /// error list is sent as a single JSON-serialized event, only when it is non-empty, whether
        /// or not devices is null.
        /// </summary>
        public void LogActivationActivity(IList<IBleapActivatableObject> devices, IList<ActivatableObjectAnalyticsData> activationDataWithError) {
            if (devices != null) {
                foreach (var device in devices) {
                    if (device is DomainDeviceBase deviceBase) {
                        LogActivationActivity(deviceBase);
                    } else if (device is SmartLamp smartLamp) {
                        LogActivationActivity(smartLamp);
                    } else {
                        Log.LogInformation("Unknown device type");
                        var serialNumber = device.SerialNumber.ToString("X8");

                        LogActivationActivity(serialNumber, device.FormFactor.ToString(), device.DeviceClassType.ToString());
                    }
                }
            }

            if (activationDataWithError != null && activationDataWithError.Any()) {
                var activityProperties = new Dictionary<string, string> {
                    { "Device Activation Data", JsonConvert.SerializeObject(activationDataWithError) },
                };

                activationLogger.LogActivityEvent("Device Activation Sync Error", activityProperties);
            }
        }
        /// <summary>
        /// Uses indexer assignment rather than Add, so keys already present in the dictionary from
        /// GetUserInfoForLogging are overwritten instead of throwing.
        /// </summary>
        public void LogActivationActivity(string serial, string modelNumber, string deviceType) {
            var activityProperties = GetUserInfoForLogging();

            activityProperties[BRIDGE_SN_KEY] = GetFirstProcessor();
            activityProperties[DEVICE_SN_KEY] = serial;
            activityProperties[COUNTRY_KEY] = ProjectModelView.GetInstance.SelectedCountry.CountryInfo.ISOName;
            activityProperties[SYSTEM_TYPE_KEY] = GetProductTypeShortName();
            activityProperties[DEVICE_MODEL_KEY] = modelNumber;
            activityProperties[DEVICE_TYPE_KEY] = deviceType;

            // Activations go through LogChannelActivityEvent, while the sync-error event uses
            // LogActivityEvent.
            activationLogger.LogChannelActivityEvent("Device Activated", activityProperties);
        }
        public void SetActivationLogger(IActivationLogger logger) {
            activationLogger = logger;
        }
        /// <summary>
        /// Callers pass only values already checked for null or the UNKNOWN constant, because
        /// Encoding.GetBytes throws on a null string.
        /// </summary>
        private static string Base64Encode(string plainText) {
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(plainTextBytes);
        }
    }
}
