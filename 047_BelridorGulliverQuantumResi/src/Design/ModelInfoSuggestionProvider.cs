/*
 * Offers model-number suggestions for a typing box. The list given to ProvideDataView is kept, and
 * each QueryChanged refills the returned view with the model number bases of the first matching
 * ModelInfo entries.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class ModelInfoSuggestionProvider : ISuggestionProvider
    {
        /// <summary>
        /// Set by ProvideDataView; until then, QueryChanged does nothing.
        /// </summary>
        private IEnumerable sourceData;

        public ObservableCollection<object> ProvideDataView(IEnumerable data)
        {
            sourceData = data;
            // Starts empty; QueryChanged clears and fills this same instance on later queries.
            var modelInfoCollection = new ObservableCollection<object>();
            return modelInfoCollection;
        }

        public string GetDisplayValue(object obj)
        {
            // Suggestions are stored as strings, so any other object displays as an empty string.
            var displayValue = obj as string;
            return displayValue ?? string.Empty;
        }

        public void QueryChanged(ObservableCollection<object> view, string query)
        {
            if (sourceData == null)
            {
                return;
            }
            view.Clear();
            try
            {
                // A model matches when its Id text or its model number base begins with the query,
                // ignoring case. All only drives the loop, since the lambda always returns true.
                // If an entry is not a ModelInfo, the cast throws partway through, and the entries
                // added before it stay in the view.
                sourceData.Cast<ModelInfo>().Where(model => model.Id.ToString().StartsWith(query, StringComparison.OrdinalIgnoreCase) 
                                                            || model.BelridorModelNumberBase.StartsWith(query, StringComparison.OrdinalIgnoreCase)).Take(NumberOfResults).All(obj =>
                {
                    view.Add(obj.BelridorModelNumberBase);
                    return true;
                });
            }
            catch (InvalidCastException)
            {
            }
        }

        /// <summary>
        /// Caps the number of suggestions; if left at 0, Take yields none.
        /// </summary>
        public int NumberOfResults { get; set; }
    }
}
