/*
 * Turns a processor model view into a display name built from its area, its device group and the
 * full model number of the enclosure that holds it. If the processor is not held by an enclosure
 * whose model lists the processor's model, the processor's own display name is used instead. When
 * the group has more than one device, the processor's index is added so that otherwise identical
 * names differ.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    internal class ProcessorDisplayNameConverter : IValueConverter
    {
        /// <summary>
        /// Both constants are cast to I18NStringKey: the first is formatted with area, group and
        /// model number, the second also takes the processor index between group and model number.
        /// </summary>
        private const int deviceLocationDisplayNameMessage = 21434;
        private const int deviceLocationDisplayNameWithDeviceIndexMessage = 10066;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ProcessorModelView? processorModelView = value as ProcessorModelView;

            if (processorModelView is null)
            {
                return null;
            }

            if (!TryGetEnclosureModelInfo(processorModelView, out ModelInfo? enclosureModelInfo))
            {
                return processorModelView.DisplayName;
            }

            // For example, a group with two devices gets the index in the name, while a group with
            // a single device does not.
            if (processorModelView.DeviceGroupModelView.DeviceModelViewCollection.Count > 1)
            {
                return ProjectModelView.GetI18NString((I18NStringKey)deviceLocationDisplayNameWithDeviceIndexMessage, processorModelView.AreaModelView.Name, processorModelView.DeviceGroupModelView.Name, processorModelView.Index, enclosureModelInfo.GetFullBelridorModelNumber());
            }

            return ProjectModelView.GetI18NString((I18NStringKey)deviceLocationDisplayNameMessage, processorModelView.AreaModelView.Name, processorModelView.DeviceGroupModelView.Name, enclosureModelInfo.GetFullBelridorModelNumber());
        }

        public object? ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        internal static bool TryGetEnclosureModelInfo(ProcessorModelView processorModelView, [MaybeNullWhen(false)] out ModelInfo enclosureModelInfo)
        {
            enclosureModelInfo = null;

            // The checks run in order: the parent must be an EnclosureModelView, its ModelInfo
            // must not be null, and one contained entry must hold exactly the processor's
            // ModelInfo, compared with ==.
            if (processorModelView.ParentModelView is not EnclosureModelView enclosureModelView
                || enclosureModelView.ModelInfo is not ModelInfo modelInfo
                || !modelInfo.ContainedModelInfoList.Any(contained => contained.HeldModelInfo == processorModelView.ModelInfo))
            {
                return false;
            }

            enclosureModelInfo = modelInfo;
            return true;
        }
    }
}
