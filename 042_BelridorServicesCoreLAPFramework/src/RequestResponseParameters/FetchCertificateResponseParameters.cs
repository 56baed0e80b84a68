/*
 * Holds the certificate bytes, the certificate password and the CommonAuthority bytes from a
 * certificate fetch. The constructor stores each value as given, with no null checks, and all
 * three stay settable.
 */
namespace Belridor.Services.Core.LAPFramework.RequestResponseParameters
{
    public class FetchCertificateResponseParameters : IParameters
    {
        public FetchCertificateResponseParameters(byte[] certificateBytes, string certificatePassword, byte[] commonAuthority)
        {
            Certificate = certificateBytes;
            CertificatePassword = certificatePassword;
            CommonAuthority = commonAuthority;
        }
        
        public byte[] Certificate { get; set; }  
        
        public string CertificatePassword { get; set; }

        public byte[] CommonAuthority { get; set; }
    }
}
