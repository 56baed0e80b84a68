/*
 * Supplies the vacation-mode report's single auto-width column, which shows each row's EventInfo
 * indented by its TabIndex.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System;
    using System.Windows;
    using System.Data;

    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReportingFramework;

    /// <summary>
    /// Summary description for VacationModeTimeClockEventsDataAccessor.
    /// </summary>
    public class VacationModeTimeClockEventsDataAccessor : ReportColumnAccessor 
    {
        private const int One = 1;
        private const int DefaultMargin = 10;

        public override string Name 
        {
			get 
            {
				return VisualIdManager.GetManager().GetString( I18NStringKey.TimeClockEvents );
			}
		}

        /// <summary>
        /// Any parameter that is not a DataRow yields null.
        /// </summary>
        public override object GetValue(object parameter)
        {
            if (parameter is DataRow)
            {
                return ((DataRow)parameter)["EventInfo"];
            }

			return null;
		}

        public override GridLength GetColumnWidth(object parameter)
        {
            return GridLength.Auto;
        }

		public override int GetColumnSpan(object parameter) {
			return One;
		}

		public override int GetRowSpan(object parameter) {
			return One;
		}
        public override Thickness Margin(object parameter)
		{
            // The left indent is DefaultMargin times TabIndex. A row with TabIndex 2 gets 20 on
            // the left, 10 on the right and 1 above and below; a TabIndex of 0 gives no left
            // indent.
            return new Thickness(DefaultMargin * Convert.ToInt32(((DataRow)parameter)["TabIndex"]), 1, DefaultMargin, 1);
		}
    }
}
