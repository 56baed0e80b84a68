/*
 * Turns a wizard step into a line of load-status text by counting the files that the shared wizard
 * data marks as successfully loaded for that step. It is one-way, so ConvertBack throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi
{
	public class FileUploadStepStatusConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Only the second binding value is read; anything other than two values with a step in
			// the second slot yields an empty string.
			if (values != null && values.Length == 2 && values[1] is AsBuiltWizardStep)
			{
				AsBuiltWizardStep asBuiltWizardStep = (AsBuiltWizardStep)values[1];
				List<ProjectFileDisplayInfo> list = null;
				if (asBuiltWizardStep.AsBuiltStepType == AsBuiltStepType.LoadQFile)
				{
					list = (from fileInfo in Singleton<AsBuiltWizardViewCommonData>.Instance.QFileDisplayInfos
						where fileInfo.FileLoadActionStatus == ActionStatus.Successful
						select fileInfo).ToList();
				}
				else if (asBuiltWizardStep.AsBuiltStepType == AsBuiltStepType.LoadLDFile)
				{
					list = (from fileInfo in Singleton<AsBuiltWizardViewCommonData>.Instance.BelridorDesignerFileInfos
						where fileInfo.FileLoadActionStatus == ActionStatus.Successful
						select fileInfo).ToList();
				}
				if (list != null)
				{
					// Example: three successful Q files give the count message formatted with 3,
					// one gives the single-file message, and none, or a step of another type,
					// gives an empty string.
					if (list.Count == 1)
					{
						return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Text_AsBuiltWizard_FileAddedSuccessfully);
					}
					if (list.Any())
					{
						return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Text_AsBuiltWizard_SuccessFileCount, list.Count);
					}
				}
			}
			return string.Empty;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new System.NotSupportedException();
		}
	}
}
