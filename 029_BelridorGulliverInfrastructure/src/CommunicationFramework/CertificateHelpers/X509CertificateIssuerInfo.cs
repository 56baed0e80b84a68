/*
 * Holds the issuer attribute values, serial number and validity window that the certificate
 * builder copies into each certificate. The parameterless constructor fills in default names and
 * an expiry 100 years after construction, while the other constructor takes every value. All
 * values are read-only afterwards. The serial number is drawn on first read and then kept, so
 * every certificate built from one instance shares it.
 */
using Org.BouncyCastle.Math;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.CertificateHelpers;

/// <summary>
///  X509 Certificate Issuer Information Class.
/// </summary>
public class X509CertificateIssuerInfo
{
    /// <summary> DefaultCountryName. <c> DefaultCountryName = "US" </c> </summary>
    private const string DefaultCountryName = "US";

    /// <summary> DefaultStateName. <c> DefaultStateName = "PA" </c> </summary>
    private const string DefaultStateName = "PA";

    /// <summary> DefaultLocalityName. <c> DefaultLocalityName = "Sampleton" </c> </summary>
    private const string DefaultLocalityName = "Sampleton";

    /// <summary> DefaultOrganizationName. <c> DefaultOrganizationName = "Belridor Electronics Co., Inc." </c></summary>
    private const string DefaultOrganizationName = @"Belridor Electronics Co., Inc.";

    /// <summary> DefaultCommonName. <c> DefaultCommonName = "Belridor Project SubSystem Certificate Authority" </c> </summary>
    private const string DefaultCommonName = @"Belridor Project SubSystem Certificate Authority";

    /// <summary> DefaultExpiryDurationInYear. <c> DefaultExpiryDurationInYear = 100 </c> </summary>
    private const int DefaultExpiryDurationInYear = 100;

    /// <summary> random serial number. <c> randomSerialNumber </c> </summary>
    private BigInteger randomSerialNumber = null;

    /// <summary> Gets the country name.</summary>
    public string CountryName { get; private set; }

    /// <summary> Gets the state name.</summary>
    public string StateName { get; private set; }

    /// <summary> Gets the locality name.</summary>
    public string LocalityName { get; private set; }

    /// <summary> Gets the organization name.</summary>
    public string OrganizationName { get; private set; }

    /// <summary> Gets the common name.</summary>
    public string CommonName { get; private set; }

    /// <summary> Gets the serial number.</summary>
    public BigInteger SerialNumber
    {
        get
        {
            // Created on first access and returned unchanged afterwards.
            if (randomSerialNumber == null)
            {
                // A 10-bit positive value, so serials fall between 1 and 1023.
                randomSerialNumber = X509CertificateUtilities.GetRandomPositiveValueBigInteger(10);
            }

            return randomSerialNumber;
        }
    }

    /// <summary> Gets the expiry date.</summary>
    public DateTime ExpiryDate { get; private set; }

    /// <summary> Gets the start date.</summary>
    /// <remarks> if it is fixed to constant value then DeviceIdentify table to store the StartDate.</remarks>
    public DateTime StartDate => new DateTime(2019, 3, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>Initializes a new instance of the <see cref="X509CertificateIssuerInfo"/> class.</summary>
    public X509CertificateIssuerInfo()
        : this(DefaultCommonName, DefaultOrganizationName, DefaultLocalityName, DefaultStateName, DefaultCountryName, DateTime.UtcNow.AddYears(DefaultExpiryDurationInYear))
    {
    }

    /// <summary>Initializes a new instance of the <see cref="X509CertificateIssuerInfo"/> class.</summary>
    /// <param name="commonName"> The common name.</param>
    /// <param name="organization"> The organization.</param>
    /// <param name="locality"> The locality.</param>
    /// <param name="state"> The state.</param>
    /// <param name="country"> The country.</param>
    /// <param name="expiryDate"> The expiry date.</param>
    public X509CertificateIssuerInfo(string commonName, string organization, string locality, string state, string country, DateTime expiryDate)
    {
        // No argument is checked; nulls are stored as given and pass into the issuer name.
        CountryName = country;
        StateName = state;
        LocalityName = locality;
        OrganizationName = organization;
        CommonName = commonName;
        // ExpiryDate is taken as given. With the default constructor it is computed from the
        // current UTC time at construction, so each default instance expires at a different
        // moment.
        ExpiryDate = expiryDate;
    }
}
