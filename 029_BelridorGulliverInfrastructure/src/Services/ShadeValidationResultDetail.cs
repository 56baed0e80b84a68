/*
 * Wraps a deserialized shade validation result and derives one validation state from its errors,
 * warnings, status text and generated notices. Every getter falls back to an empty collection or
 * string when the underlying value is null, so callers never receive null from them. Notices are
 * not stored; each access rebuilds them by matching feature keys against the result's
 * additional-warning keys and turning each match into localized text. Parse and ToString
 * round-trip the result through JSON, and Clone uses that round trip to make an independent copy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;

using Belridor.Common.DTO;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;

using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.Services
{
    [BelridorLogging]
    public class ShadeValidationResultDetail
    {
        /// <summary>
        /// The deserialized result that every property reads from, assigned only in the
        /// constructor.
        /// </summary>
        private ShadeValidationResult shadeValidationResult;
        /// <summary>
        /// Keys of deviating features; only a feature whose key appears here can produce a notice.
        /// </summary>
        private IList<string> DeviationKeys
        {
            get
            {
                return shadeValidationResult.AdditionalWarnings ?? new List<string>();
            }
        }

        public ShadeValidationResultDetail(ShadeValidationResult shadeValidationResult)
        {
            this.shadeValidationResult = shadeValidationResult;
        }

        public IList<ConfigurationError> Errors
        {
            get { return shadeValidationResult.Errors ?? new List<ConfigurationError>(); }
        }

        public IList<ConfigurationWarning> Warnings
        {
            get { return shadeValidationResult.Warnings ?? new List<ConfigurationWarning>(); }
        }

        public string ConfigurationStatus
        {
            get { return shadeValidationResult.ConfigurationStatus ?? string.Empty; }
        }

        public IDictionary<string, FeatureBase> Features
        {
            get { return this.shadeValidationResult.Features ?? new Dictionary<string, FeatureBase>(); }
        }

        /// <summary>
        /// The checks run in a fixed order and the first match wins, with status comparisons
        /// ignoring case. Example: status "VALID" with no errors and one warning fails the Valid
        /// branch and returns ValidWithWarnings, while status "ldnotsupported" with one notice
        /// returns ValidWithNotices because notices are checked first.
        /// </summary>
        public ShadeValidationState ValidationState
        {
            get
            {

                // Each read of Notices rebuilds the list through GetNotices, so this getter can
                // build it twice.
                if (!Errors.Any() && !Warnings.Any() && !Notices.Any() && Equals(ConfigurationStatus.ToLowerInvariant(), "valid"))
                {
                    return ShadeValidationState.Valid;
                }
                else if (Errors.Any() || Equals(ConfigurationStatus.ToLowerInvariant(), "invalid"))
                {
                    return ShadeValidationState.Invalid;
                }
                else if (Warnings.Any())
                {
                    return ShadeValidationState.ValidWithWarnings;
                }
                else if (Notices.Any())
                {
                    return ShadeValidationState.ValidWithNotices;
                }
                else if (Equals(ConfigurationStatus.ToLowerInvariant(), "ldnotsupported"))
                {
                    return ShadeValidationState.ValidationNotSupported;
                }

                // Reached when nothing is recorded and the status is empty or some other text.
                return ShadeValidationState.Unknown;

            }
        }

        /// <summary>
        /// Recomputed on every read, returning a new list each time.
        /// </summary>
        public List<string> Notices => GetNotices();
        public bool HasErrors => Errors.Any();
        public bool HasWarnings => Warnings.Any();
        public bool HasNotices => Notices.Any();
        

        /// <summary>
        /// On any failure, such as a null string or malformed JSON, the error is logged and the
        /// detail wraps an empty result. That result reports no errors, warnings or features and an
        /// empty status, so its state is Unknown.
        /// </summary>
        public static ShadeValidationResultDetail Parse(string jsonStr)
        {
            ShadeValidationResult validationResult = new ShadeValidationResult();

            try
            {
                // The string reaches the serializer as UTF-16 bytes.
                using (MemoryStream mStream = new MemoryStream(Encoding.Unicode.GetBytes(jsonStr)))
                {
                    DataContractJsonSerializer deserializer = new DataContractJsonSerializer(typeof(ShadeValidationResult));
                    validationResult = (ShadeValidationResult)deserializer.ReadObject(mStream);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred while trying to parse ZoomResultDetail: {JsonString}", jsonStr);
            }

            return new ShadeValidationResultDetail(validationResult);
        }

        /// <summary>
        /// Writes the wrapped result as UTF-8 JSON, or logs and returns an empty string if
        /// serialization fails.
        /// </summary>
        public override string ToString()
        {
            String shadeValidationString = String.Empty;
            try
            {
                using (MemoryStream mStream = new MemoryStream())
                {
                    new DataContractJsonSerializer(typeof(ShadeValidationResult)).WriteObject(mStream, this.shadeValidationResult);
                    shadeValidationString = Encoding.UTF8.GetString(mStream.ToArray());
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred while trying to convert ZoomResultDetail to string");
            }

            return shadeValidationString;
        }

        /// <summary>
        /// Serializes and parses again, so the clone shares no objects with this instance; if
        /// serialization fails, Parse receives an empty string and the clone wraps an empty result.
        /// </summary>
        public ShadeValidationResultDetail Clone()
        {
            return Parse(this.ToString());
        }

        #region Private Methods

        /// <summary>
        /// Builds one notice per deviating feature. Range-list features contribute the current
        /// value of every range joined by commas, so ranges with values 2 and 3 give "2, 3", and
        /// other features pass their single CurrentValue. Blank texts, such as those for keys
        /// without a message, are dropped.
        /// </summary>
        private List<string> GetNotices()
        {
            var notices = new List<string>();
            var filteredFeatures = Features.Where(p => DeviationKeys.Contains(p.Key));

            string notice = null;

            foreach (var keyValue in filteredFeatures)
            {
                var featureBase = keyValue.Value;
                notice = null;

                if (featureBase is ListNumberRangeFeature)
                {
                    var feature = (ListNumberRangeFeature)featureBase;
                    var rangeValues = new List<string>();
                    foreach (var rangeFeature in feature.RangeFeatures)
                    {
                        rangeValues.Add(Convert.ToString(rangeFeature.CurrentValue));
                    }
                    if (rangeValues.Any())
                    {
                        notice = GetFeatureDeviationString(keyValue.Key, string.Join(", ", rangeValues));
                    }
                }
                else if (featureBase is ListDoubleRangeFeature)
                {
                    var feature = (ListDoubleRangeFeature)featureBase;
                    var rangeValues = new List<string>();
                    foreach (var rangeFeature in feature.RangeFeatures)
                    {
                        rangeValues.Add(Convert.ToString(rangeFeature.CurrentValue));
                    }
                    if (rangeValues.Any())
                    {
                        notice = GetFeatureDeviationString(keyValue.Key, string.Join(", ", rangeValues));
                    }
                }
                else
                {
                    notice = GetFeatureDeviationString(keyValue.Key, keyValue.Value.CurrentValue);
                }

                if (!string.IsNullOrWhiteSpace(notice))
                {
                    notices.Add(notice);
                }
            }
            return notices;
        }

        private bool StringValueEquals(object v1, object v2)
        {
            var string1 = Convert.ToString(v1);
            var string2 = Convert.ToString(v2);
            return Equals(string1, string2);
        }

        /// <summary>
        /// Maps a feature key and value to localized notice text; an unlisted key returns an empty
        /// string, which GetNotices discards.
        /// </summary>
        private string GetFeatureDeviationString(string featureKey, object featureValue)
        {
            var featureString = string.Empty;
            switch (featureKey)
            {
                case "SeamLocations":
                    // Seam locations always give the general notice, whatever the value.
                    featureString = languageManager.GetString(I18NStringKey.Veloce_GeneralValidationNotice, (CultureInfo)null);
                    break;
                case "HasBattens":
                    // Battens and railroading are reported only when the value converts to true.
                    if (Convert.ToBoolean(featureValue))
                    {
                        featureString = languageManager.GetString(I18NStringKey.Veloce_HasBattens, (CultureInfo)null);
                        
                    }
                    break;
                case "IsRailRoaded":
                    if (Convert.ToBoolean(featureValue))
                    {
                        featureString = languageManager.GetString(I18NStringKey.Veloce_IsRailRoaded, (CultureInfo)null);
                        
                    }
                    break;
                case "Hembar":
                    // The default model for this product supplies an option label for the stored
                    // Hembar value. Example: value "A" with option "A" mapped to "Round" formats
                    // the notice with "Round", while an empty label keeps "A".
                    var defaultShadeValidation = ShadeValidationServiceManager.Instance.GetDefaultProductModel(shadeValidationResult.Product);
                    if (defaultShadeValidation != null && defaultShadeValidation.Features != null && defaultShadeValidation.Features.Any())
                    {
                        if (defaultShadeValidation.Features[featureKey] != null)
                        {
                            var userOption = ((OptionFeature<string>)defaultShadeValidation.Features[featureKey]).Options[featureValue.ToString()]; 
                            if(!string.IsNullOrEmpty(userOption))
                            {
                                featureValue = userOption;
                            }
                        }
                    }
                        featureString = languageManager.GetString(I18NStringKey.Veloce_Hembar, new object[] { featureValue });
                    break;
            }

            return featureString;
        }
        #endregion Private Methods

        #region Private Properties
        /// <summary>
        /// Fetched from the shared logger on each access.
        /// </summary>
        private static Microsoft.Extensions.Logging.ILogger<ShadeValidationResultDetail> Log => BelridorLogging<ShadeValidationResultDetail>.Log;
        /// <summary>
        /// Created once for the type and shared by all instances.
        /// </summary>
        private static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();
        #endregion
    }
}
