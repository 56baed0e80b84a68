/*
 * A source of suggestions for a typing box (ModelInfoSuggestionProvider): it takes the data to search, fills the
 * suggestion view for each query and gives the text shown for a suggestion.
 */
using System.Collections;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public interface ISuggestionProvider
    {
        ObservableCollection<object> ProvideDataView(IEnumerable data);

        string GetDisplayValue(object obj);

        void QueryChanged(ObservableCollection<object> view, string query);
    }
}
