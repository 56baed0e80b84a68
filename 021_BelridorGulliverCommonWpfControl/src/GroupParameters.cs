/*
 * Keeps one ParametersValue per row item, each bound to the shared Parameters list and to any
 * binding set on EnableGrouping. Their value-change events are forwarded through a single
 * ParameterValueChanged event. Items are registered with AddDataItem, looked up with
 * GetParameterValue, and released with RemoveDataItem or ClearDataItems, which also unhook the
 * event and clear each item's binding.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class GroupParameters : DependencyObject
    {
        public List<Parameter> Parameters { get; set; }
        /// <summary>
        /// Keyed by the row item itself, so item equality decides duplicates, and a null item makes
        /// the dictionary throw.
        /// </summary>
        private Dictionary<object, ParametersValue> parameterValues;

        public GroupParameters()
        {
            this.Parameters = new List<Parameter>();
            this.parameterValues = new Dictionary<object, ParametersValue>();
        }

        #region EnableGrouping property

        public static readonly DependencyProperty EnableGroupingProperty = DependencyProperty.Register(
            "EnableGrouping", typeof(bool), typeof(GroupParameters));

        public bool EnableGrouping
        {
            get { return (bool)GetValue(EnableGroupingProperty); }
            set { SetValue(EnableGroupingProperty, value); }
        }

        #endregion


        #region Internal methods

        internal event ParameterValueChangedCallBack ParameterValueChanged;

        internal void AddDataItem(int columnHashCode, object dataItem)
        {
            // A second add for the same item is ignored, keeping the first ParametersValue and its
            // column hash code.
            if (!parameterValues.ContainsKey(dataItem))
            {
                ParametersValue values = new ParametersValue(columnHashCode, dataItem);
                values.ParameterValueChanged += ParametersValueChanged;
                parameterValues.Add(dataItem, values);
                // Null when EnableGrouping is set directly rather than bound; CreateBinding
                // receives it as it is.
                BindingBase valueBinding =
                    BindingOperations.GetBindingBase(this, GroupParameters.EnableGroupingProperty);
                values.CreateBinding(this.Parameters, valueBinding);
            }
        }

        internal void RemoveDataItem(int columnHashCode, object dataItem)
        {
            // An item that was never added gives null here, so only the dictionary removal runs,
            // and that does nothing for a missing key.
            ParametersValue parametersValue = GetParameterValue(dataItem);
            if (parametersValue != null)
            {
                parametersValue.ParameterValueChanged -= ParametersValueChanged;
                parametersValue.ClearBinding();
            }
            parameterValues.Remove(dataItem);
        }

        /// <summary>
        /// Routes every item through RemoveDataItem so each one's handler and binding are released,
        /// not just dropped from the dictionary.
        /// </summary>
        internal void ClearDataItems(int columnHashCode)
        {
            //Copy keys of dictionary to list to avoid exception of change on collection during enumeration
            List<object> keys = this.parameterValues.Keys.ToList();

            //Remove each binding one by one and clear parameter values
            keys.ForEach(dataItem => RemoveDataItem(columnHashCode, dataItem));
        }

        internal ParametersValue GetParameterValue(object dataItem)
        {
            // Gives null instead of throwing for an unknown item.
            return parameterValues.ContainsKey(dataItem) ? parameterValues[dataItem] : null;
        }

        private void ParametersValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Passes the sender and arguments from the ParametersValue straight to subscribers;
            // with none attached, the change is dropped.
            if (ParameterValueChanged != null)
                ParameterValueChanged(sender, e);
        }

        #endregion
    }
}
