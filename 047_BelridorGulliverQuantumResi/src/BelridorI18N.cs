/*
 * String table BelridorI18N: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 033's StringID): each member is a string key equal to its own name.
 * Only the members that the callers name are listed; the one the callers call with a value is a method that formats it.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class BelridorI18N
    {
        public const string AddAnnotationsPropertiesTitle = "AddAnnotationsPropertiesTitle";
        public const string ApproximateTimeFormat = "ApproximateTimeFormat";
        public const string DeleteAnnotationFromFloorPlanConfirmation = "DeleteAnnotationFromFloorPlanConfirmation";
        public const string DeleteAnnotationFromProjectConfirmation = "DeleteAnnotationFromProjectConfirmation";
        public const string EditAnnotationProperties = "EditAnnotationProperties";
        public const string ExportOQTError = "ExportOQTError";
        public const string ExportOQTFailed = "ExportOQTFailed";
        public const string ExportOQTProjectIDError = "ExportOQTProjectIDError";
        public const string ExportOQTQuoteNumberError = "ExportOQTQuoteNumberError";
        /// <summary>The one formatted member: its text with the revision number put in (QuoteDataUploadUtilities).</summary>
        public static string ExporttoOQTSuccessRevisionMessage(object revisionNumber) =>
            Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(nameof(ExporttoOQTSuccessRevisionMessage), revisionNumber);
        public const string InvalidProductInOQT = "InvalidProductInOQT";
        public const string ProjectNumberInvalid = "ProjectNumberInvalid";
        public const string QuoteNumberExistingProjectNumberNewerror = "QuoteNumberExistingProjectNumberNewerror";
        public const string QutoteNumberinvalid = "QutoteNumberinvalid";
    }
}
