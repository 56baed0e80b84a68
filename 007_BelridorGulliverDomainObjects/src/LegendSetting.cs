/*
 * Holds the placement and column layout of a drawing legend. Its values change only through
 * ChangePropertyValue, which updates one property chosen by name and reports whether the value
 * actually changed.
 */
using System;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Legend Setting class
    /// </summary>
    public class LegendSetting
    {
        private const double DefaultLegendColumnWidth = -1.0;

        #region Constructor

    	/// <summary>
    	/// Initializes a new instance of the LegendSetting class
    	/// </summary>
    	public LegendSetting()
    	{
            // Column width starts at -1.0, while every other property starts at zero and
            // SettingType starts at its default enum value.
            this.LegendColumnWidth = DefaultLegendColumnWidth;
    	}

        #endregion

        #region Public methods

        public double LegendLeft { get; private set; }
        public double LegendTop { get; private set; }
        public double LegendHeight { get; private set; }
        public double LegendColumnWidth { get; private set; }
        public int LegendColumnCount { get; private set; }
        public LegendSettingType SettingType { get; private set; }

        #region Internal Functions

        /// <summary>
        /// Unboxes propertyValue to the exact type of the named property, so a boxed int passed for
        /// LegendLeft, or a null value, throws instead of converting. An unknown name changes
        /// nothing and returns false.
        /// </summary>
        internal bool ChangePropertyValue(string propertyName, object propertyValue)
        {
            bool propertyChanged = false;
            switch (propertyName)
            {
                case "LegendLeft":
                    // Double.Equals treats NaN as equal to NaN, so setting NaN twice reports no
                    // change. For example, if LegendLeft is 2.0, passing 2.0 returns false, while
                    // passing 2.5 stores it and returns true.
                    if (!LegendLeft.Equals((Double)propertyValue))
                    {
                        LegendLeft = (Double)propertyValue;
                        propertyChanged = true;
                    }
                    break;
                case "LegendTop":
                    if (!LegendTop.Equals((Double)propertyValue))
                    {
                        LegendTop = (Double)propertyValue;
                        propertyChanged = true;
                    }
                    break;
                case "LegendHeight":
                    if (!LegendHeight.Equals((Double)propertyValue))
                    {
                        LegendHeight = (Double)propertyValue;
                        propertyChanged = true;
                    }
                    break;
                case "LegendColumnWidth":
                    if (!LegendColumnWidth.Equals((Double)propertyValue))
                    {
                        LegendColumnWidth = (Double)propertyValue;
                        propertyChanged = true;
                    }
                    break;
                case "LegendColumnCount":
                    if (!LegendColumnCount.Equals((Int32)propertyValue))
                    {
                        LegendColumnCount = (Int32)propertyValue;
                        propertyChanged = true;
                    }
                    break;
                case "SettingType":
                    if (!this.SettingType.Equals((LegendSettingType)propertyValue))
                    {
                        this.SettingType = (LegendSettingType)propertyValue;
                        propertyChanged = true;
                    }
                    break;
            }
            // True only when the named property took a different value; identical values and
            // unknown names return false.
            return propertyChanged;
        }

        #endregion Internal Functions

        #endregion
    }
}
