/*
 * Computes one row's group value for one column as an int Value, bound through a MultiBinding of
 * the column's parameter bindings and combined by ParametersValueConverter. An optional grouping
 * binding, re-pointed at the row, drives GroupingEnabled, and its change callback attaches or
 * detaches the Value binding. Each Value change stores the previous value as OldValue and sets
 * IsDirty, raises ParameterValueChanged synchronously, and then clears IsDirty, so OldValue can be
 * read afterwards but IsDirty is true only during that event.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.CommonWpfControls
{
    class ParametersValue : DependencyObject
    {
        #region Data Members

        /// <summary>
        /// Defaults to 0, which the grouping code treats as "no group value".
        /// </summary>
        static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(int), typeof(ParametersValue), new PropertyMetadata(0, ValueChanged));

        /// <summary>
        /// No default is given, so it starts as false and its callback runs only when a bound value
        /// turns it true or back.
        /// </summary>
        static readonly DependencyProperty GroupingEnabledProperty = DependencyProperty.Register(
            "GroupingEnabled", typeof(bool), typeof(ParametersValue),
            new PropertyMetadata(GroupingEnabledChanged));

        #endregion

        #region Private Members

        private MultiBinding parameterValueBinding;

        #endregion

        #region Constructor

        public ParametersValue(int columnHashCode, object source)
        {
            ColumnHashCode = columnHashCode;
            Source = source;
        }

        public ParametersValue(object source)
        {
            Source = source;
        }

        #endregion

        #region Properties

        internal event ParameterValueChangedCallBack ParameterValueChanged;

        public object Source { get; private set; }

        public int ColumnHashCode { get; private set; }

        internal int OldValue { get; private set; }

        internal bool IsDirty { get; private set; }

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        internal bool GroupingEnabled
        {
            get { return (bool)GetValue(GroupingEnabledProperty); }
            private set { SetValue(GroupingEnabledProperty, value); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each parameter's binding is created for this row. Without a grouping binding, grouping
        /// is on and Value is bound at once. With one, Value is bound only when GroupingEnabled
        /// changes to true; a copied binding that yields false changes nothing, so Value stays
        /// unbound at 0.
        /// </summary>
        public void CreateBinding(List<Parameter> parameters, BindingBase groupingBinding)
        {
            parameterValueBinding = new MultiBinding();
            parameterValueBinding.Converter = new ParametersValueConverter();
            parameters.ForEach(delegate (Parameter property)
            {
                parameterValueBinding.Bindings.Add(property.GetBinding(Source));
            });

            if (groupingBinding != null)
            {
                SetBinding(this, GroupingEnabledProperty, CopyBinding(groupingBinding, Source));
            }
            else
            {
                // Setting this to true runs GroupingEnabledChanged, which attaches the Value
                // binding.
                GroupingEnabled = true;
                SetBinding(this, ValueProperty, parameterValueBinding);
            }
        }

        /// <summary>
        /// Clearing the Value binding returns it to the default 0. A non-zero value therefore
        /// raises ValueChanged and ParameterValueChanged with a new value of 0.
        /// </summary>
        public void ClearBinding()
        {
            SetBinding(this, ValueProperty, null);
            SetBinding(this, GroupingEnabledProperty, null);
        }

        private static void ValueChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            ParametersValue parametersValue = dp as ParametersValue;
            parametersValue.OldValue = (e.OldValue != null ? (int)e.OldValue : 0);
            parametersValue.IsDirty = true;
            if (parametersValue.ParameterValueChanged != null)
                parametersValue.ParameterValueChanged(dp, e);
            parametersValue.IsDirty = false;
        }

        private static void GroupingEnabledChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            bool result = true;
            // TryParse writes false to result whenever parsing fails, so any value that is not a
            // boolean string turns the Value binding off.
            Boolean.TryParse(e.NewValue.ToString(), out result);
            (dp as ParametersValue).SetValuePropertyBinding(result);
        }

        private void SetValuePropertyBinding(bool enableBindingValue)
        {
            if (enableBindingValue)
            {
                SetBinding(this, ValueProperty, parameterValueBinding);
            }
            else
            {
                SetBinding(this, ValueProperty, null);
            }
        }

        private static void SetBinding(DependencyObject target, DependencyProperty property, BindingBase binding)
        {
            if (binding != null)
                BindingOperations.SetBinding(target, property, binding);
            else
                BindingOperations.ClearBinding(target, property);
        }

        /// <summary>
        /// Rebuilds the binding against the given source, copying only the path, converter and
        /// converter parameter. For a MultiBinding, each child must be a Binding with a Path, and
        /// only its path is kept. Any other binding kind gives null, which SetBinding treats as
        /// clearing.
        /// </summary>
        public static BindingBase CopyBinding(BindingBase bindingBase, object source)
        {
            Binding binding = bindingBase as Binding;
            if (binding != null && binding.Path != null)
            {
                return new Binding(binding.Path.Path)
                {
                    Source = source,
                    Converter = binding.Converter,
                    ConverterParameter = binding.ConverterParameter
                };
            }
            else
            {
                MultiBinding multiBinding = bindingBase as MultiBinding;
                if (multiBinding != null)
                {
                    MultiBinding multiBindingCopy = new MultiBinding();
                    multiBindingCopy.Converter = multiBinding.Converter;
                    multiBindingCopy.ConverterParameter = multiBinding.ConverterParameter;
                    foreach (var childBinding in multiBinding.Bindings)
                    {
                        Binding childBindingCopy = new Binding(((Binding)childBinding).Path.Path);
                        childBindingCopy.Source = source;
                        multiBindingCopy.Bindings.Add(childBindingCopy);
                    }
                    return multiBindingCopy;
                }
            }

            return null;
        }

        #endregion
    }
}
