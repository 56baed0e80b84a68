/*
 * The agreements a user accepts before working: the licence agreement and the privacy notice, each
 * with the file beside the program that holds its current version (written from its callers; the
 * first commit lacks it). The privacy notice opens from its web address, the licence agreement
 * from its document file.
 */
namespace Belridor.Gulliver.QuantumResi.Main
{
	public enum AgreementType
	{
		[AgreementFile(VersionFile = "Agreements/EulaVersion.txt", DocumentFile = "Agreements/EULA.rtf")]
		Eula = 0,

		[AgreementFile(VersionFile = "Agreements/PrivacyNoticeVersion.txt")]
		PrivacyNotice = 1,
	}
}
