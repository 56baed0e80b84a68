/*
 * Turns a schedule row's comma-separated note GUIDs into per-kind index lists for errors, warnings
 * and notices, using the shade validation notes manager. It then renders them in one of two ways,
 * each kind shown only when its system preference is on. For screen display it builds a horizontal
 * panel of icon-plus-text groups. For CSV export it builds a comma-joined StringBuilder. The
 * output mode is fixed when the accessor is constructed, and the column is always 65 pixels wide.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ShadeScheduleNotesColumnAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Stays false with the parameterless constructor, so that form renders the on-screen
        /// panel.
        /// </summary>
        private bool isWriteToCSV;
        public ShadeScheduleNotesColumnAccessor() { }
        public ShadeScheduleNotesColumnAccessor(bool isWriteToCSV)
        {
            this.isWriteToCSV = isWriteToCSV;
        }
        public override string Name
        {
            get { return VisualIdManager.GetManager().GetString(I18NStringKey.ShadeSchedullReportNoteColumnHeader, ReportUtilities.ReportCultureInfo); }
        }
        public double Width
        {
            get;
            set;
        }
        public override object GetValue(object parameter)
        {
            if (parameter is DataRow dataRow)
            {
                // A DBNull cell's ToString gives an empty string, so a missing value takes the
                // empty path below.
                string notes = dataRow["Notes"].ToString();
                string errors = null;
                string warnings = null;
                string notices = null;
                // With empty notes, errors, warnings and notices all stay null, so every kind is
                // skipped and the result is an empty StringBuilder or an empty panel.
                if (!string.IsNullOrEmpty(notes))
                {
                    IList<Guid> guids = new List<Guid>();
                    // Every piece must parse as a GUID; an empty piece, such as one from a doubled
                    // comma, makes Guid.Parse throw a FormatException.
                    foreach (string note in notes.Split(','))
                    {
                        guids.Add(Guid.Parse(note));
                    }
                    // Each list is the Index values of the matching infos joined by commas, for
                    // example indexes 2 and 5 give "2,5". An empty match gives "", which the
                    // IsNullOrEmpty checks treat like null.
                    errors = string.Join(",", Singleton<ShadeValidationNotesManager>.Instance.GetErrorsInfos(guids).Select(info => info.Index));
                    warnings = string.Join(",", Singleton<ShadeValidationNotesManager>.Instance.GetWarningsInfos(guids).Select(info => info.Index));
                    notices = string.Join(",", Singleton<ShadeValidationNotesManager>.Instance.GetNoticesInfos(guids).Select(info => info.Index));
                }

                if (isWriteToCSV)
                {
                    StringBuilder sb = new StringBuilder();
                    // The preference value is unboxed straight to bool, so it must be stored as a
                    // boolean.
                    if (!string.IsNullOrEmpty(errors) && (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsErrorVisibleInShadeScheduleReport, PreferenceTypes.System))
                    {
                        sb.Append(errors);
                        // The separator depends on whether a later list is non-empty and shown. For
                        // example, errors "1,4" and warnings "2", with both shown, give "1,4,2".
                        if ((!string.IsNullOrEmpty(warnings) && (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsWarningVisibleInShadeScheduleReport, PreferenceTypes.System))
                            || (!string.IsNullOrEmpty(notices) && (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ShadeScheduleReportShowNoteColumn_Notice, PreferenceTypes.System)))
                            sb.Append(",");
                    }
                    if (!string.IsNullOrEmpty(warnings) && (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsWarningVisibleInShadeScheduleReport, PreferenceTypes.System))
                    {
                        sb.Append(warnings);
                        if (!string.IsNullOrEmpty(notices) && (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ShadeScheduleReportShowNoteColumn_Notice, PreferenceTypes.System))
                            sb.Append(",");
                    }
                    if (!string.IsNullOrEmpty(notices) && (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ShadeScheduleReportShowNoteColumn_Notice, PreferenceTypes.System))
                    {
                        sb.Append(notices);
                    }
                    // The StringBuilder itself is returned rather than a string; it is empty when
                    // nothing qualifies.
                    return sb;
                }
                else
                {
                    // Children are added in fixed order: errors, then warnings, then notices.
                    StackPanel stackPanel = new StackPanel();
                    stackPanel.Orientation = Orientation.Horizontal;
                    if (!string.IsNullOrEmpty(errors) && (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsErrorVisibleInShadeScheduleReport, PreferenceTypes.System))
                    {
                        // The string is a resource key, resolved later by GetIconAndTextInControl
                        // through SetResourceReference.
                        stackPanel.Children.Add(GetIconAndTextInControl("ErrorInCircle", errors));
                    }
                    if (!string.IsNullOrEmpty(warnings) && (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsWarningVisibleInShadeScheduleReport, PreferenceTypes.System))
                    {
                        stackPanel.Children.Add(GetIconAndTextInControl("WarningInCircle", warnings));
                    }
                    if (!string.IsNullOrEmpty(notices) && (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ShadeScheduleReportShowNoteColumn_Notice, PreferenceTypes.System))
                    {
                        stackPanel.Children.Add(GetIconAndTextInControl("NoticeInCircle", notices));
                    }
                    return stackPanel;
                }
            }
            // Any parameter that is not a DataRow yields null.
            return null;
        }

        /// <summary>
        /// Get the table columns default width
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // Fixed at 65 pixels whatever the parameter, so long index lists wrap inside the cell.
            return new GridLength(65, GridUnitType.Pixel);
        }

        /// <summary>
        /// Get Icon And Text in Control
        /// </summary>
        /// <param name="iconName"></param>
        /// <param name="messageId"></param>
        /// <returns></returns>        
        private WrapPanel GetIconAndTextInControl(string iconName, string messageId)
        {
            //Setting the Icon
            WrapPanel wrapPanel = new WrapPanel();
            Label iconLabel = new Label();
            // A resource reference looks the key up in the element's resource scope once it is in
            // the tree, and follows later changes to that resource.
            iconLabel.SetResourceReference(ContentControl.ContentProperty, iconName);
            iconLabel.MaxHeight = iconLabel.MaxWidth = 25;
            iconLabel.VerticalAlignment = VerticalAlignment.Top;
            wrapPanel.Children.Add(iconLabel);

            //Setting the Text
            Label textLabel = new Label();
            TextBlock textBlock = new TextBlock();
            // Strips any trailing commas so the label never ends with a separator.
            textBlock.Text = messageId.TrimEnd(',');
            // The -5 left margin pulls the text 5 pixels toward the icon.
            textBlock.Margin = new Thickness(-5, 0, 0, 0);
            textBlock.TextWrapping = TextWrapping.Wrap;
            textBlock.TextAlignment = TextAlignment.Left;
            textBlock.FontSize = 12;
            textBlock.Foreground = Brushes.Black;
            // The font family comes from the shared report style, matching the other report text.
            textBlock.FontFamily = ReportUtility.GetFontFamily("ReportFontFamilyStyle");
            textLabel.VerticalAlignment = VerticalAlignment.Top;
            textLabel.Content = textBlock;
            wrapPanel.Children.Add(textLabel);
            return wrapPanel;
        }
    }
}
