/*
 * Extension methods that resolve an agreement type's files through its AgreementFileAttribute,
 * read its current version, and open its document. Paths are relative to the application folder.
 */
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Main
{
	[BelridorLogging]
	public static class AgreementTypeExtensions
	{
		private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
		private class LogT { }

		public static Version GetCurrentVersion(this AgreementType type)
		{
			// A zero version is returned when the attribute, file or text is missing or
			// unreadable, so callers always get a non-null Version.
			Version version = new Version();
			try
			{
				AgreementFileAttribute attribute = type.GetAttribute<AgreementFileAttribute>()!;
				string versionFilePath = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPath, attribute.VersionFile);
				// Only the first line of the file is used as the version text, and text that
				// Version cannot parse throws and is logged below.
				string content = File.ReadLines(versionFilePath).FirstOrDefault();
				if (content != null)
				{
					version = new Version(content);
				}
			}
			catch (Exception e)
			{
				Log.LogError(e, "Failed to read version of Agreement: {AgreementType}", type);
			}
			return version;
		}

		private static string GetDocumentFilePath(this AgreementType type)
		{
			AgreementFileAttribute attribute = type.GetAttribute<AgreementFileAttribute>()!;
			// When no DocumentFile is set, the result is the application folder itself, which
			// File.Exists reports as missing.
			string documentFilePath = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPath, attribute?.DocumentFile ?? string.Empty);
			return documentFilePath;
		}

		public static void OpenDocumentDependingOnType(this AgreementType type)
		{
			switch (type)
			{
				case AgreementType.PrivacyNotice:
				{
					// The privacy notice opens as a web address taken from the service connection
					// settings rather than as a local file.
					string privacyNoticeLink = BelridorServiceConnectionUrlProvider.GetConnectionString("PrivacyNoticeUrl")!;
					QuantumResiUtilities.StartProcessWithURL(privacyNoticeLink, null);
					break;
				}
				case AgreementType.Eula:
				{
					string filePath = type.GetDocumentFilePath();
					if (File.Exists(filePath))
					{
						QuantumResiUtilities.LaunchSelectedFile(filePath, false);
					}
					else
					{
						// A missing document is only logged, and the user sees nothing.
						Log.LogInformation("{AgreementType} document is not found at {FilePath}", type, filePath);
					}
					break;
				}
			}
		}
	}
}
