/*
 * Carries what discovery learned about one tracker and renders it as single-line text. Values
 * arrive either all at once through the full constructor or one by one through property setters
 * after the parameterless constructor; nothing is checked on the way in. ToString builds the log
 * form, which includes the OS signature and its address. ToStringForDisplay builds the screen
 * form, which drops the signature and can add the CSV model number and, in engineering mode, the
 * unique identifier. In both forms the boot state decides whether the OS revision is printed or
 * replaced by a placeholder. The Description attributes attach human-readable labels to the
 * properties.
 */
using System.ComponentModel;
using System.Text;

namespace QsDeviceManager {
    /// <summary>
    /// Holds basic information about the queried tracker device.
    /// </summary>
    public class DeviceInfo {
        /// <summary>
        /// Sets the limit on the number of bytes per packet specified in a memory read request.
        /// Note the length could be less than this, but never greater than.
        /// </summary>
        #region Constants

        public const int DEFAULT_MEMORY_READ_LENGTH = 64;

        #endregion Constants

        /// <summary>
        /// Device description could include tracker model information.
        /// </summary>
        #region Public Properties

        [Description("Device Description")]
        public string DeviceDescription { get; set; }

        /// <summary>
        /// Serial Number of the tracker device.
        /// </summary>
        [Description("Serial Number")]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Product ID of embedded software running on the tracker device.
        /// </summary>
        /// <remarks>
        /// This value comes from the GetDeviceInfo Response. It will not match the value in the CSV
        /// file in some cases (such as pre-production).
        /// </remarks>
        [Description("Product ID")]
        public string ProductIdFromResponse { get; set; }

        /// <summary>
        /// Product ID reported in the CSV product description file that matches this serial number.
        /// </summary>
        /// <remarks>
        /// This value comes from the CSV products file. It can differ from the Product ID
        /// device reports back to us.
        /// </remarks>
        public string ProductIdFromCsv { get; set; }

        /// <summary>
        /// Major Revision number of the embedded firmware OS (Operating System).
        /// </summary>
        [Description("OS Major Rev")]
        public int OsMajorRev { get; set; }

        /// <summary>
        /// Minor Revision number of the embedded firmware OS (Operating System).
        /// </summary>
        [Description("OS Minor Rev")]
        public int OsMinorRev { get; set; }

        /// <summary>
        /// Major Revision number of the embedded firmware BOOT.
        /// </summary>
        [Description("Boot Major Rev")]
        public int BootMajorRev { get; set; }

        /// <summary>
        /// Minor Revision number of the embedded firmware BOOT.
        /// </summary>
        [Description("Boot Minor Rev")]
        public int BootMinorRev { get; set; }

        /// <summary>
        /// Whether the Tracker device is stuck in the Boot state.
        /// </summary>
        [Description("Device In Boot?")]
        public bool DeviceInBoot { get; set; }

        /// <summary>
        /// Stores the unique identifier of the device on which we're performing the update.
        /// </summary>
        [Description("Unique Identifier")]
        public string UniqueIdentifier { get; set; }

        /// <summary>
        /// Model number of the device, as read from the .csv file holding product descriptions.
        /// </summary>
        public string ModelNumberFromCsv { get; set; }

        /// <summary>
        /// OS signature string of the product.
        /// </summary>
        public string OperateSignature { get; set; }

        /// <summary>
        /// OS signature address of the product.
        /// </summary>
        public string OperateSignatureAddress { get; set; }

        /// <summary>
        /// Whether the device supports STM32 shade constants.
        /// </summary>
        public bool Stm32ShadeConstantsSupported { get; set; }

        /// <summary>
        /// Address where validity of STM32 shade constants is specified.
        /// </summary>
        public string Stm32ShadeConstantsValidAddress { get; set; }

        /// <summary>
        /// Address where STM32 shade constant hardware byte is specified.
        /// </summary>
        public string Stm32ShadeHwByteAddress { get; set; }

        /// <summary>
        /// EEPROM's Address Width (16 or 32 bits).
        /// </summary>
        [Description("EEPROM Address Width")]
        public AddressWidth EepromAddressWidth { get; set; }

        /// <summary>
        /// Maximum Memory Read size that the device supports.
        /// </summary>
        [Description("Max Memory Read Length")]
        public int MaxMemoryReadLength { get; set; }

        #endregion Public Properties

        #region Nested Types

        /// <summary>
        /// Each named value equals its width in bits, so casting to int gives 16 or 32. EE_Unknown
        /// is 0, which is also what an unset property holds.
        /// </summary>
        public enum AddressWidth {
            EE_Unknown = 0,
            EE_16BIT = 16,
            EE_32BIT = 32
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Leaves every property at its type default for callers to fill through setters: strings
        /// null, revisions 0, flags false, EepromAddressWidth EE_Unknown. UniqueIdentifier
        /// therefore starts as null here, not string.Empty as in the full constructor.
        /// </summary>
        public DeviceInfo() {
        }

        /// <summary>
        /// Stores each argument unchanged. MaxMemoryReadLength is not limited to
        /// DEFAULT_MEMORY_READ_LENGTH here, and empty or null strings are accepted as given.
        /// </summary>
        public DeviceInfo(string serialNumber,
                          string productIdFromResponse,
                          string productIdFromCsv,
                          int osMajorRev,
                          int osMinorRev,
                          int bootMajorRev,
                          int bootMinorRev,
                          bool deviceInBoot,
                          string deviceDescription,
                          string modelNumberFromCsv,
                          string operateSignature,
                          string operateSignatureAddress,
                          bool stm32ShadeConstantsSupported,
                          string stm32ShadeConstantsValidAddress,
                          string stm32ShadeHwByteAddress,
                          AddressWidth eepromAddressWidth,
                          int maxMemoryReadLength) {
            SerialNumber                  = serialNumber;
            ProductIdFromResponse         = productIdFromResponse;
            ProductIdFromCsv              = productIdFromCsv;
            OsMajorRev                    = osMajorRev;
            OsMinorRev                    = osMinorRev;
            BootMajorRev                  = bootMajorRev;
            BootMinorRev                  = bootMinorRev;
            DeviceInBoot                  = deviceInBoot;
            DeviceDescription             = deviceDescription;
            ModelNumberFromCsv            = modelNumberFromCsv;
            OperateSignature              = operateSignature;
            OperateSignatureAddress       = operateSignatureAddress;
            Stm32ShadeConstantsSupported  = stm32ShadeConstantsSupported;
            Stm32ShadeConstantsValidAddress = stm32ShadeConstantsValidAddress;
            Stm32ShadeHwByteAddress       = stm32ShadeHwByteAddress;
            EepromAddressWidth            = eepromAddressWidth;
            MaxMemoryReadLength           = maxMemoryReadLength;
            // UniqueIdentifier is not a constructor argument and starts empty, so
            // ToStringForDisplay omits the UID until a caller sets it.
            UniqueIdentifier              = string.Empty;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Log form, covering name, serial, reported product ID, OS and boot versions, signature
        /// and state, with each field preceded by two spaces. The CSV product ID is never printed;
        /// only the value the device reported is shown.
        /// </summary>
        public override string ToString() {
            var sb = new StringBuilder();

            sb.Append("Device Name: " + DeviceDescription);
            sb.Append("  Serial: " + SerialNumber);
            sb.Append("  Product ID: " + ProductIdFromResponse);

            // While the device is in boot, the OS revision fields are not printed, and the
            // placeholder xx.xx stands in their place.
            if (DeviceInBoot) {
                sb.Append("  OS: xx.xx");
            } else {
                // PadLeft only widens a number to two characters and never cuts it. For example, 3
                // and 7 give 03.07, while 100 and 5 give 100.05.
                sb.Append("  OS: " + OsMajorRev.ToString().PadLeft(2, '0') + "." + OsMinorRev.ToString().PadLeft(2, '0'));
            }

            // The boot version is printed in both states, with the same two-digit padding as the
            // OS version.
            sb.Append("  Boot: " + BootMajorRev.ToString().PadLeft(2, '0') + "." + BootMinorRev.ToString().PadLeft(2, '0'));

            sb.Append("  Op Sig: " + OperateSignature);
            // The 0x prefix is a literal, and the stored address string follows it unchanged. A
            // null or empty address leaves just 0x.
            sb.Append("  Op Sig Addr: 0x" + OperateSignatureAddress);

            if (DeviceInBoot) {
                sb.Append("  (In Boot)");
            } else {
                sb.Append("  (In OS)");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Screen form. Compared with ToString, it leads with the serial, uses ??.?? rather than
        /// xx.xx as the boot-state OS placeholder, prints BOOT in capitals, omits the signature
        /// fields, and may add Model and UID. With the default argument, the UID is never shown.
        /// </summary>
        public string ToStringForDisplay(bool engineering_mode_enabled = false) {
            var sb = new StringBuilder();

            sb.Append("Serial: " + SerialNumber);
            sb.Append("  Product ID: " + ProductIdFromResponse);

            if (DeviceInBoot) {
                sb.Append("  OS: ??.??");
            } else {
                sb.Append("  OS: " + OsMajorRev.ToString().PadLeft(2, '0') + "." + OsMinorRev.ToString().PadLeft(2, '0'));
            }

            sb.Append("  Boot: " + BootMajorRev.ToString().PadLeft(2, '0') + "." + BootMinorRev.ToString().PadLeft(2, '0'));

            sb.Append("  Device: " + DeviceDescription);

            // Model appears only when the CSV lookup produced a non-empty value; otherwise the
            // field and its label are left out entirely.
            if (!string.IsNullOrEmpty(ModelNumberFromCsv)) {
                sb.Append("  Model: " + ModelNumberFromCsv);
            }

            if (DeviceInBoot) {
                sb.Append("  (In BOOT)");
            } else {
                sb.Append("  (In OS)");
            }

            // Both conditions must hold for the UID to appear: engineering mode must be requested
            // and UniqueIdentifier must differ from string.Empty. The comparison is against
            // string.Empty specifically, not through IsNullOrEmpty.
            if (engineering_mode_enabled && UniqueIdentifier != string.Empty) {
                sb.Append("  UID: " + UniqueIdentifier);
            }

            return sb.ToString();
        }

        #endregion Public Methods
    }
}
