using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows.Markup;

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting;

/// <summary>
/// MyProjectsImportSummaryView.xaml
/// </summary>
public partial class MyProjectsImportSummaryView : UserControl, IView
{
    /// <summary>
    ///     constructor
    /// </summary>
    public MyProjectsImportSummaryView()
    {
        InitializeComponent();
    }

    /// <summary>
    ///     Event which gets called on auto generation of each column for the myProject import summary datagrid.
    /// </summary>
    /// <param name="sender">datagrid</param>
    /// <param name="dataGridColumnEventArgs">event argument... column information</param>
    private void ImportSummaryDataGrid_OnAutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs dataGridColumnEventArgs)
    {
        // The event exposes the descriptor as object, so it is cast to PropertyDescriptor before
        // its attribute collection is read by type.
        I18NInformationAttribute i18NInformation = (I18NInformationAttribute)((System.ComponentModel.PropertyDescriptor)dataGridColumnEventArgs.PropertyDescriptor).Attributes[typeof(I18NInformationAttribute)];
        // Properties without the attribute keep the header that WPF generated from the property
        // name.
        if (i18NInformation != null)
        {
            dataGridColumnEventArgs.Column.Header = BelridorI18NReader.GetReader().GetInstance().GetString(i18NInformation.StringKey);
        }
    }
}
