/*
 * Opens a certificate installation guide PDF for the user. The file name is chosen by product
 * type, and the file is copied once from an embedded resource into the app data directory. Later
 * calls reuse that copy and open it through the shell. Failures are reported in an error dialog,
 * and a missing PDF application gets its own localized message.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public class CertificateGuideViewModel : ViewModelBase
	{
		public ICommand OpenPdfLinkCommand { get; private set; }
		private const string HomeWorksPDFName = "CertificateInstallationGuide.pdf";
		private const string QuantumPDFName = "QuantumCertificateInstallationGuide.pdf";
		private const int FileNotFoundErrorCode = 2;
		private const int ApplicationNotFoundErrorCode = -2147221003;

		protected override void ConfigureCommands()
		{
			base.ConfigureCommands();
			OpenPdfLinkCommand = new DelegateCommand<object>(OpenPdf);
		}

		public override void Initialize()
		{
			base.Initialize();
		}

		private void OpenPdf(object obj)
		{
			try
			{
				string sourcePDFName = QuantumPDFName;
				// For QuantumResi or RadioRa3 products the HomeWorksPDFName guide is used, and
				// every other product gets QuantumPDFName.
				if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
				{
					sourcePDFName = HomeWorksPDFName;
				}

				FileInfo destinationFileInfo = new FileInfo(Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, sourcePDFName));
				// An existing copy is never overwritten, so a changed embedded guide only takes
				// effect once the old copy is deleted.
				if (!destinationFileInfo.Exists)
				{
					try
					{
						// The resource name is the namespace-style prefix plus the file name. An
						// unknown name gives a null stream; the partial copy is then deleted and the
						// exception reaches the general catch below.
						using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.CertificateInstallationGuide." + sourcePDFName))
						{
							using (FileStream output = new FileStream(destinationFileInfo.FullName, FileMode.Create))
							{
								// The copy runs one byte at a time for exactly stream.Length bytes.
								for (int i = 0; i < stream.Length; i++)
								{
									output.WriteByte((byte)stream.ReadByte());
								}
							}
						}
					}
					catch
					{
						destinationFileInfo.Delete();
						throw;
					}
				}

				// UseShellExecute hands the file to whatever application the system associates
				// with PDF files.
				Process.Start(new ProcessStartInfo() { FileName = destinationFileInfo.FullName, UseShellExecute = true });
			}
			catch (System.ComponentModel.Win32Exception e)
			{
				// Only ApplicationNotFoundErrorCode gets a localized message, and every other code
				// shows the exception text.
				switch (e.NativeErrorCode)
				{
					case ApplicationNotFoundErrorCode:
						{
							this.MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.ApplicationForPDFNotFound, null));
						}
						break;
					case FileNotFoundErrorCode:
						{
							this.MessageDialogService.ShowError(e.Message);
						}
						break;
					default:
						{
							this.MessageDialogService.ShowError(e.Message);
						}
						break;
				}
			}
			catch (Exception ex)
			{
				this.MessageDialogService.ShowError(ex.Message);
			}
		}
	}
}
