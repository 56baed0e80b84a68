/*
 * Supplies the column accessors for the homeowner edits report; each one turns a DataRow into the
 * text and layout of one cell. The abstract base reads fixed columns from the row: ReportText for
 * the value, TabIndex for indentation and BoldText for weight. It also fixes auto width, single
 * spans and no border. Subclasses add only a localized Name looked up by numeric key, and some
 * also take the text colour from ReportTextColor. Every row given to these accessors therefore
 * needs those columns, because the DataRow indexer throws for a column name the table lacks.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System;
    using System.Windows;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// This abstract class defines the basis for all accessors that give access to Homeowner tweaks data
    /// </summary>
    public abstract class HomeOwnerTweaksBaseDataAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Gets the value for this column given a specific element to access
        /// </summary>
        /// <returns>The value as an object</returns>
        public override object GetValue(object parameter)
        {
            // Any parameter that is not a DataRow gives null. Otherwise ReportText is returned as
            // stored, which for an empty field is DBNull.Value rather than null.
            var row = parameter as System.Data.DataRow;
            if (row != null)
            {
                return row["ReportText"];
            }

            return null;
        }

        /// <summary>
        /// Gets a GridLength which is a column width used when add a grid for accessing this column
        /// </summary>
        /// <returns>A GridLength representing the column width</returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // Auto width lets the single column size itself to its content.
            return GridLength.Auto;
        }

        /// <summary>
        /// Gets the number of columns this value should span when rendered in a flow document
        /// </summary>
        /// <returns>A integer number of columns this value should span</returns>
        public override int GetColumnSpan(object parameter)
        {
            // Every cell takes exactly one column, and GetRowSpan below likewise gives one row.
            return 1;
        }

        /// <summary>
        /// Gets the number of rows this value should span when rendered in a flow document
        /// </summary>
        /// <returns>A integer number of rows this value should span</returns>
        public override int GetRowSpan(object parameter)
        {
            return 1;
        }

        /// <summary>
        /// Gets the margin used for this value when rendered in a flow document
        /// </summary>
        /// <returns>A Thickness representing the margin for this value</returns>
        public override Thickness Margin(object parameter)
        {
            // Indent step in device-independent units; it is applied once per TabIndex level and
            // also as the fixed right margin.
            int bulletWidth = 10;
            // The left margin grows with the row's TabIndex, e.g. TabIndex 3 gives Thickness(30,
            // 1, 10, 1). Unlike GetValue, this method needs a DataRow whose TabIndex converts to
            // an integer, because the parameter is cast and read without a check.
            return new Thickness(bulletWidth * Convert.ToInt32((parameter as System.Data.DataRow)["TabIndex"]), 1, bulletWidth, 1);
        }

        /// <summary>
        /// Gets a BorderThickness used when rendered in a flow document
        /// </summary>
        /// <returns>A Border thickness for this rendered column</returns>
        public override Thickness BorderThickness(object parameter)
        {
            // No border is drawn around any cell.
            return new Thickness(0);
        }

        /// <summary>
        /// Gets a value indicating whether this column should display with a bold font
        /// </summary>
        /// <param name="parameter">the parameter to access to determine if this should be bold</param>
        /// <returns>True if bold and false if not</returns>
        public override bool IsBoldText(object parameter)
        {
            var row = parameter as System.Data.DataRow;
            // Only a real bool in BoldText decides the weight; DBNull or any other type falls back
            // to the base rule.
            if (row != null && row["BoldText"] is bool)
            {
                return (bool)row["BoldText"];
            }

            return base.IsBoldText(parameter);
        }
    }

    /// <summary>
    /// This class defines the data accessor that gives access to all Homeowner Edits for buttons.
    /// </summary>
    public class ButtonTweaksDataAccessor : HomeOwnerTweaksBaseDataAccessor
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name of this Homeowner Edits accessor</value>
        public override string Name
        {
            // Get value from VisualId
            get { return VisualIdManager.GetManager().GetString((I18NStringKey)16120); }
        }

        /// <summary>
        /// Get the Text Color
        /// </summary>
        /// <param name="parameter">The parameter to access</param>
        /// <returns>The Text Color</returns>
        public override string GetTextColor(object parameter)
        {
            // When the parameter is a DataRow, its ReportTextColor field is returned as text.
            // DBNull.Value is not a C# null, so an empty field also goes through ToString. A
            // parameter that is not a DataRow gets the base colour.
            var row = parameter as System.Data.DataRow;
            if (row != null && row["ReportTextColor"] != null)
            {
                return row["ReportTextColor"].ToString();
            }

            return base.GetTextColor(parameter);
        }
    }

    /// <summary>
    /// This class defines the data accessor that gives access to all Homeowner Edits for Area.
    /// </summary>
    public class AreaTweaksDataAccessor : HomeOwnerTweaksBaseDataAccessor
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name of this Homeowner Edits accessor</value>
        public override string Name
        {
            // Get value from VisualId
            get { return VisualIdManager.GetManager().GetString((I18NStringKey)18323); }
        }
    }

    /// <summary>
    /// This class defines the data accessor that gives access to all Homeowner Edits for TimeClock Events.
    /// </summary>
    public class TimeClockEventTweaksDataAccessor : HomeOwnerTweaksBaseDataAccessor
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name of this Homeowner Edits accessor</value>
        public override string Name
        {
            // Get value from VisualId
            get { return VisualIdManager.GetManager().GetString((I18NStringKey)16121); }
        }

        /// <summary>
        /// Get the Text Color
        /// </summary>
        /// <param name="parameter">The parameter to access</param>
        /// <returns>The Text Color</returns>
        public override string GetTextColor(object parameter)
        {
            // Same colour rule as ButtonTweaksDataAccessor: the ReportTextColor field as text for
            // a DataRow, or the base colour otherwise.
            var row = parameter as System.Data.DataRow;
            if (row != null && row["ReportTextColor"] != null)
            {
                return row["ReportTextColor"].ToString();
            }

            return base.GetTextColor(parameter);
        }
    }

    /// <summary>
    /// This class defines the data accessor that gives access to all Homeowner Edits for Shared Scenes.
    /// </summary>
    public class SharedSceneTweaksDataAccessor : HomeOwnerTweaksBaseDataAccessor
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name of this Homeowner Edits accessor</value>
        public override string Name
        {
            // Get value from VisualId
            get { return VisualIdManager.GetManager().GetString((I18NStringKey)16311); }
        }

        /// <summary>
        /// Get the Text Color
        /// </summary>
        /// <param name="parameter">The parameter to access</param>
        /// <returns>The Text Color</returns>
        public override string GetTextColor(object parameter)
        {
            // Same colour rule again; the area, shade group, HVAC and zone accessors have no
            // override and always use the base colour.
            var row = parameter as System.Data.DataRow;
            if (row != null && row["ReportTextColor"] != null)
            {
                return row["ReportTextColor"].ToString();
            }

            return base.GetTextColor(parameter);
        }
    }

    /// <summary>
    /// This class defines the data accessor that gives access to all Homeowner Edits for Shade Group.
    /// </summary>
    public class ShadeGroupTweaksDataAccessor : HomeOwnerTweaksBaseDataAccessor
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name of this Homeowner Edits accessor</value>
        public override string Name
        {
            // Get value from VisualId
            get { return VisualIdManager.GetManager().GetString((I18NStringKey)16351); }
        }
    }

    /// <summary>
    /// This class defines the data accessor that gives access to all Homeowner Edits for HVAC Schedules.
    /// </summary>
    public class HvacScheduleTweaksDataAccessor : HomeOwnerTweaksBaseDataAccessor
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name of this HVAC Schedule Homeowner tweaks accessor</value>
        public override string Name
        {
            // Get value from VisualId
            get { return VisualIdManager.GetManager().GetString((I18NStringKey)18315); }
        }
    }

    /// <summary>
    /// This class defines the data accessor that gives access to all Homeowner Edits for Zones.
    /// </summary>
    public class ZoneTweaksDataAccessor : HomeOwnerTweaksBaseDataAccessor
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name of this Homeowner Edits accessor</value>
        public override string Name
        {
            // The column name is the localized string for this key, read through VisualIdManager
            // like the other accessors.
            get { return VisualIdManager.GetManager().GetString((I18NStringKey)23854); }
        }
    }

    /// <summary>
    /// This class defines the data accessor that gives access to all Homeowner Edits for ZoneScenes.
    /// </summary>
    public class DomainObjectNameTweaksDataAccessor : HomeOwnerTweaksBaseDataAccessor
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name of this ZoneScene Homeowner Edits accessor</value>
        public override string Name
        {
            // Unlike the other accessors, this name is read through the BelridorI18NReader instance
            // rather than VisualIdManager.
            get { return BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)35797); }
        }
    }
}
