/*
 * Builds a model picker's item list from a List<ModelInfo>. It drops models by search mode, by the
 * keystroke-hidden preference, by the selected toolbox platforms and by user channel, and sorts
 * them by base model number when ProductType.IsQuantumResiOrRadioRa3() holds. Filtering works on
 * a copy of the list it is given, and the result is copied into a CompositeCollection. That
 * collection may start with a bare true entry, which a bool-aware ConvertBack such as
 * DeviceSelectedModelInfoConverter's can tell apart from a ModelInfo. Any exception is logged, and
 * whatever was added before it is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Windows;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure;
using System.Collections;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.DomainObjects.Preferences;
using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;



namespace Belridor.Gulliver.QuantumResi.Design
{
    [BelridorLogging]
    public class ModelInfoListConverter : IValueConverter, IMultiValueConverter
    {
        #region Implementation of IMultiValueConverter
        /// <summary>
        /// values[0] must be a List&lt;ModelInfo&gt;. values[1] is a bool that drops
        /// keystroke-hidden models when false. values[2] is a ToolboxPlatformTypes mask. The
        /// parameter is parsed as a bool that turns on search mode.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null parameter counts as false, so parameter.ToString() below never sees null.
            if(parameter == null)
            {
                parameter = false;
            }

            // Use CompositeCollection instead of ObservableCollection... Have to use CompositeCollection for list items to show properly...
            CompositeCollection collection = new CompositeCollection();

            try
            {
                // Anything in values[0] that is not a List<ModelInfo> yields an empty collection.
                if (values.Any() && values[0] is List<ModelInfo>)
                {
                    var input = new List<ModelInfo>((List<ModelInfo>)values[0]);
                    if (input != null)
                    {
                        bool IsSearch = false;
                        // Only text that parses as true, such as "True" or "true", enables search;
                        // any other text leaves IsSearch false.
                        bool.TryParse(parameter.ToString(), out IsSearch);
                        if (IsSearch)
                        {
                            // remove obsolete models from search
                            input.RemoveAll(modelInfo => modelInfo.IsObsolete == true);
                        }
                        if (values.Length > 1)
                        {
                            // Remove hidden behind keystroke models (AppSwitch, Scene)
                            if (values[1] is bool && !(bool)values[1])
                            {
                                // IsDeviceHiddenBehindKeystroke checks each model against the
                                // ExcludeDevicesPreference list; a true values[1] keeps all of
                                // them.
                                input.RemoveAll(modelInfo => ProjectModelView.GetInstance.IsDeviceHiddenBehindKeystroke(PreferenceInfoType.ExcludeDevicesPreference, modelInfo));
                            }

                            // Filter the modelInfos by Selected toolbox platform types(Check if any one selected platform type belongs to that mode)
                            if (values[2] is ToolboxPlatformTypes)
                            {
                                ToolboxPlatformTypes selectedToolboxPlatformTypes = (ToolboxPlatformTypes)values[2];
                                if (selectedToolboxPlatformTypes!= ToolboxPlatformTypes.None)
                                {
                                    // A model stays if it shares at least one flag with the
                                    // selection, so a model marked with either of two selected
                                    // platforms is kept; a selection of None disables this filter.
                                    input.RemoveAll(modelInfo => (modelInfo.ToolboxPlatformTypes & selectedToolboxPlatformTypes) == 0);
                                }
                            }

                        }

                        // To Add Auto ModelInfo
                        if (input.Count > 1 && ApplicationViewModel.Instance.CurrentApplicationView == ApplicationView.ModelView)
                        {
                            // The leading true entry is added only in ModelView, when more than
                            // one model remains and the first model supports an auto model for
                            // load controllers or is in a generic load controller category. Only
                            // input[0] is inspected.
                            if (input[0].IsAutoModelSupportedForLoadController() || input[0].FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.GenericLoadController || input[0].FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.GenericLoadControllerNonDimmed)
                            {
                                collection.Add(true);
                            }
                        }

                        if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                        {
                            // DPM kit appearances, QS numpad categories and, when
                            // IsRadioRa3Product() holds, models with an EnclosureInfo keep their
                            // incoming order, judged by input[0] alone. An empty list makes
                            // input[0] throw, and the catch then returns an empty collection.
                            if (!(input[0].ModelAppearance is ModelAppearanceType.DPMKits) && input[0].FamilyCategoryInfoList[0].FamilyCategoryType != FamilyCategoryType.QsNumpad && !(GulliverConfiguration.Instance.ProductType.IsRadioRa3Product() && /* Radio Ra3 Panel */ input[0].EnclosureInfo != null))
                            {
                                // Sort the models alphabetically
                                SortedList<string, List<ModelInfo>> sortedList = new SortedList<string, List<ModelInfo>>(new AlphaNumericStringComparer());

                                foreach (var modelInfo in input)
                                {
                                    // Models that share a BelridorModelNumberBase are grouped
                                    // under one key and keep their incoming order.
                                    if (!sortedList.ContainsKey(modelInfo.BelridorModelNumberBase))
                                    {
                                        sortedList.Add(modelInfo.BelridorModelNumberBase, new List<ModelInfo>());
                                    }
                                    sortedList[modelInfo.BelridorModelNumberBase].Add(modelInfo);
                                }

                                // input now refers to a new list, so the channel filter below no
                                // longer changes the bound list.
                                input = sortedList.SelectMany(modelInfo => modelInfo.Value).ToList();
                            }
                        }


                        // Iterating over a ToList copy lets input.Remove run inside the loop
                        // without breaking the enumerator.
                        foreach (var modelInfo in input.ToList())
                        {
                            if (!ProductInfoHelper.IsModelInfoAllowedForUserChannel(modelInfo))
                            {
                                input.Remove(modelInfo);
                            }
                        }
                            foreach (var modelInfo in input)
                            {
                                collection.Add(modelInfo);
                            }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so the binding still receives a collection.
                Log.LogError(e, "Error in ModelInfoListConverter");
            }
            return collection;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The single-value path wraps the value in a one-element array, so values.Length is 1
            // and the keystroke and platform filters are skipped.
            return this.Convert(new object[] { value }, targetType, parameter, culture);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// The logger is fetched from BelridorLogging on each access rather than held in a field.
        /// </summary>
        private static ILogger<ModelInfoListConverter> Log
        {
            get { return BelridorLogging<ModelInfoListConverter>.Log; }
        }
    }
}
