/*
 * Removes duplicate pico models from the bound list so that each localized appearance string
 * appears once. When a group of duplicates contains the currently selected filter's model, that
 * model is the one kept. The list in values[0] is changed in place and the same instance is
 * returned, so the bound source collection itself loses the removed items. If either input is
 * unset or of the wrong type, it returns Binding.DoNothing.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class ModelCollectionToButtonMarkingsConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts from the PicoFilterInfo collection property, and the converter parameter that
        /// specifies the type of PicoFilterInfo property to get and format.
        /// Chains the check for homogeneity for the selectedPicoFilter and filtered selections. Returns unique model infos for edits.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Either binding not yet resolved: leave the target untouched.
            if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
            {
                return Binding.DoNothing;
            }

            if (values[0] is IList<PicoFilterInfo> && values[1] is PicoFilterInfo)
            {
                var modelsToDisplay = (IList<PicoFilterInfo>)values[0];
                var selectedPicoFilter = values[1] as PicoFilterInfo;

                // Iterates over a snapshot because items are removed from modelsToDisplay inside
                // the loop. Items already removed are still visited, but the check is built from
                // the current list, so a group that is already reduced finds only its kept item.
                foreach (var pico in modelsToDisplay.ToList())
                {
                    var modelAppearanceString = BelridorEnum.GetValueString((Enum)pico.ModelInfo.ModelAppearance, typeof(I18NInformationAttribute));
                    // Collects every remaining item whose appearance string matches, including
                    // pico itself; a count above one means duplicates.
                    var check = modelsToDisplay.Where(m => BelridorEnum.GetValueString((Enum)m.ModelInfo.ModelAppearance, typeof(I18NInformationAttribute)) == modelAppearanceString).ToList();
                    if (check.Count > 1)
                    {
                        // Designer has two or more same models (e.g. two different part numbers)
                        // We need to delete every coincidence at the end
                        var modelInfoToKeep = pico.ModelInfo;
                        // However, if the selectedPicoFilter is part of the ones to delete, we need to keep it!
                        if (check.Any(m => m.ModelInfo == selectedPicoFilter.ModelInfo))
                        {
                            modelInfoToKeep = selectedPicoFilter.ModelInfo;
                        }
                        // Delete everything at the end
                        check.ForEach(info =>
                        {
                            if (info.ModelInfo != modelInfoToKeep)
                            {
                                // Removes every other entry in the group, whatever its part
                                // number, while the kept model's entry stays.
                                modelsToDisplay.Remove(info);
                            }
                        });
                    }
                }
                return modelsToDisplay;
            }
            else
            {
                return Binding.DoNothing;
            }

        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
