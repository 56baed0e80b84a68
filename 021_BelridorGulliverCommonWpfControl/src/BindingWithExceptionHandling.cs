/*
 * A Binding that, when writing to the source fails because of a business rule, shows the rule's
 * message in a warning box and puts the target back to the source's value. All other exceptions
 * are rethrown.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.CommonWpfControls
{
	public class BindingWithExceptionHandling : Binding
	{
		/// <summary>
		/// One filter delegate is shared by every instance of this binding.
		/// </summary>
		private static UpdateSourceExceptionFilterCallback callback = new UpdateSourceExceptionFilterCallback(BindingWithExceptionHandling.SourceExceptionHandler);

		public BindingWithExceptionHandling()
			: base()
		{
			InitializeBinding();
		}

		public BindingWithExceptionHandling(string path)
			: base(path)
		{
			InitializeBinding();
		}

		private void InitializeBinding()
		{
			this.UpdateSourceExceptionFilter = callback;
		}

		/// <summary>
		/// Returning null tells WPF to ignore the exception, so no validation error appears.
		/// UpdateTarget first restores the value the source kept, so the rejected input does not
		/// stay on screen.
		/// </summary>
		private static object SourceExceptionHandler(object bindingExpression, Exception exception)
		{
			if (exception.InnerException is BusinessRuleException)
			{
				IBelridorI18NReaderInstance instance = BelridorI18NReader.GetReader().GetInstance();
				MessageBox.Show(exception.InnerException.Message, instance.GetString(I18NStringKey.infobuilder_dialog_title, null), MessageBoxButton.OK, MessageBoxImage.Warning);
				(bindingExpression as BindingExpression).UpdateTarget();
				return null;
			}

			throw exception;
		}
	}
}
