/*
 * Decides a device's firmware state by comparing dotted revision strings: the processor's running
 * revision, the revision available for install, a minimum required revision and a minimum
 * upgradable revision. Each constructor fills a different subset of these fields. Every Is...
 * property compares one pair through CompareFirmwareRevs, which folds the dotted parts into one
 * weighted integer. GetFirmwareRevStatusForGivenDevice builds an instance from the first available
 * firmware entry. When there is none, it keeps only the display revision and device info, and
 * DisplayAvailableFirmwareRev then builds a localized not-found text from that device info. The
 * alphanumeric comparers instead compare part by part as zero-padded strings.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Text;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{

    public class FirmwareRevStatus
    {
        /// <summary>
        /// Revision strings that reach CompareFirmwareRevs are expected in dotted numeric form such
        /// as "1.2.03", because each part is parsed with int.Parse.
        /// </summary>
        private string processorFirmwareRev;
        private string availableFirmwareRev;
        private string processorBootFirmwareRev;
        private string availableBootFirmwareRev;
        private string minimumRequiredFirmwareRev;
        private string displayAvailableFirmwareRev;
        private string displayProcessorFirmwareRev;
        /// <summary>
        /// Only set by the display-revision constructors; DisplayAvailableFirmwareRev reads it to
        /// build the not-found text.
        /// </summary>
        private DeviceInfo deviceInfo;
        private string minimumUpgradableFirmwareRev;
        /// <summary>
        /// The update time and delta time are carried values with no logic here; they come from the
        /// firmware info and can be changed through their setters.
        /// </summary>
        private Int64 timeRequiredToUpdateFirmware;
        private Int64 deltaTimeForFirmwareUpdate;
        /// <summary>
        /// Stays 0 unless a constructor taking modelInfoId is used; ModelInfo then reads
        /// "0x00000000".
        /// </summary>
        private uint modelInfoId;

        /// <summary>
        /// Fills only the processor boot revision and the display processor revision from the one
        /// argument; all other fields keep their defaults.
        /// </summary>
        public FirmwareRevStatus(string processorFirmwareRev)
        {
            this.processorBootFirmwareRev = processorFirmwareRev;
            this.displayProcessorFirmwareRev = processorFirmwareRev;
        }

        /// <summary>
        /// Leaves both boot revisions null, so IsBootFirmwareUpgradeAvailable returns false for
        /// instances built here.
        /// </summary>
        public FirmwareRevStatus(string processorFirmwareRev, string availableFirmwareRev)
        {
            this.availableFirmwareRev = availableFirmwareRev;
            this.processorFirmwareRev = processorFirmwareRev;
            this.processorBootFirmwareRev = null!;
            this.availableBootFirmwareRev = null!;
        }

        public FirmwareRevStatus(string processorFirmwareRev, string availableFirmwareRev, string processorBootFirmwareRev, string availableBootFirmwareRev)
        {
            this.availableFirmwareRev = availableFirmwareRev;
            this.processorFirmwareRev = processorFirmwareRev;
            this.processorBootFirmwareRev = processorBootFirmwareRev;
            this.availableBootFirmwareRev = availableBootFirmwareRev;
        }


        /// <summary>
        /// Full form used by GetFirmwareRevStatusForGivenDevice; deviceInfo and modelInfoId are not
        /// set here.
        /// </summary>
        public FirmwareRevStatus(string processorFirmwareRev, string availableFirmwareRev, string processorBootFirmwareRev, string availableBootFirmwareRev, string displayProcessorFirmwareRev, string displayAvailableFirmwareRev, string minimumRequiredFirmwareRev, string minimumUpgradableFirmwareRev, Int64 timeToUpdate, Int64 deltaTime)
        {
            this.availableFirmwareRev = availableFirmwareRev;
            this.processorFirmwareRev = processorFirmwareRev;
            this.processorBootFirmwareRev = processorBootFirmwareRev;
            this.availableBootFirmwareRev = availableBootFirmwareRev;
            this.minimumRequiredFirmwareRev = minimumRequiredFirmwareRev;
            this.displayAvailableFirmwareRev = displayAvailableFirmwareRev;
            this.displayProcessorFirmwareRev = displayProcessorFirmwareRev;
            this.minimumUpgradableFirmwareRev = minimumUpgradableFirmwareRev;
            this.timeRequiredToUpdateFirmware = timeToUpdate;
            this.deltaTimeForFirmwareUpdate = deltaTime;
        }

        public FirmwareRevStatus(string processorFirmwareRev, string availableFirmwareRev, string processorBootFirmwareRev, string availableBootFirmwareRev, string displayProcessorFirmwareRev, string displayAvailableFirmwareRev, string minimumRequiredFirmwareRev, string minimumUpgradableFirmwareRev, Int64 timeToUpdate, Int64 deltaTime, uint modelInfoId)
    : this(processorFirmwareRev, availableFirmwareRev, processorBootFirmwareRev, availableBootFirmwareRev, displayProcessorFirmwareRev, displayAvailableFirmwareRev, minimumRequiredFirmwareRev, minimumUpgradableFirmwareRev, timeToUpdate, deltaTime)
        {
            this.modelInfoId = modelInfoId;
        }

        /// <summary>
        /// Used when no firmware is available for install. availableFirmwareRev stays null, which
        /// makes IsFirmwareUpgradeAvailable false and makes DisplayAvailableFirmwareRev return the
        /// localized not-found text.
        /// </summary>
        public FirmwareRevStatus(string displayProcessorFirmwareRev, DeviceInfo deviceInfo)
        {
            this.displayProcessorFirmwareRev = displayProcessorFirmwareRev;
            this.deviceInfo = deviceInfo;
        }

        public FirmwareRevStatus(string displayProcessorFirmwareRev, DeviceInfo deviceInfo, uint modelInfoId) : this(displayProcessorFirmwareRev, deviceInfo)
        {
            this.modelInfoId = modelInfoId;
        }

        public bool IsFirmwareUpgradeAvailable
        {
            get
            {
                // With nothing available there is nothing to upgrade to; the guard also keeps an
                // empty string away from int.Parse.
                if (string.IsNullOrEmpty(this.availableFirmwareRev)) return false;
                // True only when the running revision is strictly lower. For example, "1.2.3"
                // (10203) against "1.3.0" (10300) gives -1.
                return CompareFirmwareRevs(this.processorFirmwareRev, this.availableFirmwareRev) == -1;
            }
        }
        public bool IsBootFirmwareUpgradeAvailable
        {
            get
            {
                // Same rule as the main firmware, applied to the boot revisions; a null or empty
                // available boot revision means no boot upgrade.
                if (string.IsNullOrEmpty(this.availableBootFirmwareRev)) return false;
                return CompareFirmwareRevs(this.processorBootFirmwareRev, this.availableBootFirmwareRev) == -1;
            }
        }
        /// <summary>
        /// The device is required to do a firmware update.
        /// Returns true if the processor firmware rev is less than the minimum firmware rev required.
        /// </summary>
        public bool IsFirmwareUpdateRequired
        {
            get
            {
                // With no published minimum, no update is forced.
                if (string.IsNullOrEmpty(this.minimumRequiredFirmwareRev)) return false;
                return CompareFirmwareRevs(this.processorFirmwareRev, this.minimumRequiredFirmwareRev) == -1;
            }
        }

        /// <summary>
        /// Indicates whether the processor firmware rev is at least the minimum upgradable firmware rev.
        /// </summary>
        public bool IsFirmwareUpgradable
        {
            get
            {
                // With no lower bound, any running revision may be upgraded.
                if (string.IsNullOrEmpty(this.minimumUpgradableFirmwareRev)) return true;
                // The minimum is passed first, so <= 0 reads as processor at or above the minimum.
                // For example, minimum "2.0.0" and processor "2.0.0" give 0, so the property
                // returns true.
                return CompareFirmwareRevs(this.minimumUpgradableFirmwareRev, this.processorFirmwareRev) <= 0;
            }
        }

        public bool IsFirmwareUptodate
        {
            get
            {
                // With nothing available there is nothing to compare against.
                if (string.IsNullOrEmpty(this.availableFirmwareRev)) return false;
                // Equality is by weighted value, so "1.2" and "1.2.00" count as the same revision.
                return CompareFirmwareRevs(this.availableFirmwareRev, this.processorFirmwareRev) == 0;
            }
        }

        public bool IsAvailableFirmwareRevLessThanProcessorFirmwareRev
        {
            get
            {
                // True when the running revision is newer than the one offered. For example,
                // available "1.0.5" (10005) against processor "1.1.0" (10100) gives -1.
                return CompareFirmwareRevs(this.availableFirmwareRev, this.processorFirmwareRev) == -1;
            }
        }
        public string MinimumRequiredFirmwareRev
        {
            get
            {
                return this.minimumRequiredFirmwareRev;
            }
        }

        public string AvailableFirmwareRev
        {
            get
            {
                return this.availableFirmwareRev;
            }
        }

        public string ProcessorFirmwareRev
        {
            get { return this.processorFirmwareRev; }

        }

        public string DisplayAvailableFirmwareRev
        {
            get
            {
               // While no available revision is known, each read rebuilds a localized not-found
               // text from the device's family, product type, hardware revision and custom type,
               // and stores it in the field. Otherwise the display string given at construction is
               // returned.
               if (this.AvailableFirmwareRev == null)
                {
                    this.displayAvailableFirmwareRev = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FirmwareRevNotFound_d6d4, (byte)this.deviceInfo.DeviceFamilyType, (byte)this.deviceInfo.DeviceProductType, this.deviceInfo.DeviceHardwareRevision, this.deviceInfo.DeviceTypeCustom);
                }                
                return this.displayAvailableFirmwareRev;
            }
        }
        public string DisplayProcessorFirmwareRev
        {
            get
            {
                // Any revision whose weighted value is zero, such as "0.0.00", "0" or "0.0", marks
                // a processor that gave no answer. A localized not-responding text is shown
                // instead of the number.
                if (CompareFirmwareRevs(this.displayProcessorFirmwareRev, "0.0.00") == 0)
                {
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ProcessorIsNotResponding);
                }
                else
                {
                    return this.displayProcessorFirmwareRev;
                }
            }
        }
        public string AvailableBootFirmwareRev
        {
            get
            {
                return this.availableBootFirmwareRev;
            }
        }
        public string ProcessorBootFirmwareRev
        {
            get
            {
                return this.processorBootFirmwareRev;
            }
        }

        public Int64 TimeRequiredToUpdateFirmware
        {
            get
            {
                return this.timeRequiredToUpdateFirmware;
            }
            set
            {
                this.timeRequiredToUpdateFirmware = value;
            }
        }
        public Int64 DeltaTimeForFirmwareUpdate
        {
            get
            {
                return this.deltaTimeForFirmwareUpdate;
            }
            set
            {
                this.deltaTimeForFirmwareUpdate = value;
            }
        }

        public string ModelInfo
        {
            get
            {
                // X8 gives eight upper-case hex digits with leading zeros, so 255 becomes
                // "0x000000FF".
                string formatedModelInfoId = "0x" + modelInfoId.ToString("X8");
                return formatedModelInfoId;
            }
        }

        /// <summary>
        /// Returns -1, 0 or 1 after folding each revision into major*10000 + minor*100 + patch.
        /// Parts after the third are ignored and missing parts count as 0. For example, "1.10.2"
        /// gives 11002 and "1.9.15" gives 10915, so the result is 1: a numeric order, not a textual
        /// one. Minor and patch parts are expected below 100 so the weights do not overlap. A
        /// non-numeric or empty part makes int.Parse throw FormatException.
        /// </summary>
        public static int CompareFirmwareRevs(string firmwareRev1, string firmwareRev2)
        {
            string[] rev1SplitStrings = firmwareRev1.Split('.');
            string[] rev2SplitStrings = firmwareRev2.Split('.');
            // Split on a non-null string always returns at least one element, so the Length > 0
            // branch is always taken.
            int parsedRev1 = rev1SplitStrings.Length > 0 ? int.Parse(rev1SplitStrings[0]) * 10000 : 0;
            parsedRev1 += rev1SplitStrings.Length > 1 ? int.Parse(rev1SplitStrings[1]) * 100 : 0;
            parsedRev1 += rev1SplitStrings.Length > 2 ? int.Parse(rev1SplitStrings[2]) : 0;

            int parsedRev2 = rev2SplitStrings.Length > 0 ? int.Parse(rev2SplitStrings[0]) * 10000 : 0;
            parsedRev2 += rev2SplitStrings.Length > 1 ? int.Parse(rev2SplitStrings[1]) * 100 : 0;
            parsedRev2 += rev2SplitStrings.Length > 2 ? int.Parse(rev2SplitStrings[2]) : 0;

            if (parsedRev1 < parsedRev2)
            {
                return -1;
            }
            if (parsedRev1 > parsedRev2)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Compares part by part with CompareRevParts and stops at the first part that differs. The
        /// loop runs over the first revision's parts, so the second revision must have at least as
        /// many parts, and any extra parts of the second are not looked at. If all compared parts
        /// are equal, the result is 0.
        /// </summary>
        public static int CompareProcessorAlphanumericFirmwareRev(string firmwareRev1, string firmwareRev2)
        {
            string[] firmwareRev1SplitStr = firmwareRev1.Split('.');
            string[] firmwareRev2SplitStr = firmwareRev2.Split('.');

            int result = 0;
            for (int i = 0; i < firmwareRev1SplitStr.Length; i++)
            {
                result = CompareRevParts(firmwareRev1SplitStr[i], firmwareRev2SplitStr[i]);
                if (result != 0)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Left-pads the shorter part with zeros so both parts have the same length, then compares
        /// them as strings. For example, "9" and "10" become "09" and "10", giving a negative
        /// result as numbers would. "1A" and "2" become "1A" and "02", giving a positive result.
        /// The return value is whatever String.CompareTo gives under the current culture, so it is
        /// not limited to -1, 0 or 1.
        /// </summary>
        public static int CompareRevParts(string firmwareRev1SplitPart, string firmwareRev2SplitPart)
        {
            StringBuilder firmwareRev1PartSb = new StringBuilder(firmwareRev1SplitPart);
            StringBuilder firmwareRev2PartSb = new StringBuilder(firmwareRev2SplitPart);

            int rev1PartLen = firmwareRev1PartSb.Length;
            int rev2PartLen = firmwareRev2PartSb.Length;

            if (rev1PartLen != rev2PartLen)
            {
                // The absolute length difference; for "7" against "1007" it is 3, which yields
                // "0007".
                int diff = rev1PartLen > rev2PartLen ? rev1PartLen - rev2PartLen : rev2PartLen - rev1PartLen;
                StringBuilder zeroes = new StringBuilder();
                while (diff-- > 0)
                {
                    zeroes.Append("0");
                }
                // The zeros go in front of whichever part is shorter, and the padded builder then
                // replaces that part.
                if (rev1PartLen > rev2PartLen)
                {
                    zeroes.Append(firmwareRev2PartSb);
                    firmwareRev2PartSb = zeroes;
                }
                else
                {
                    zeroes.Append(firmwareRev1PartSb);
                    firmwareRev1PartSb = zeroes;
                }
            }
            return firmwareRev1PartSb.ToString().CompareTo(firmwareRev2PartSb.ToString());
        }

        /// <summary>
        /// Only the first entry of the available list is used. When the list is null or empty, or
        /// its first entry is null, the result holds only the processor display revision and the
        /// device info. Otherwise it holds the processor and available revisions, their display
        /// forms, both minimums and the update times, with boot revisions null and modelInfoId 0.
        /// processorDeviceFirmwareInfo is dereferenced in both branches.
        /// </summary>
        public static FirmwareRevStatus GetFirmwareRevStatusForGivenDevice(DeviceInfo processorDeviceInfo, DeviceFirmwareInfo processorDeviceFirmwareInfo, System.Collections.Generic.List<DeviceFirmwareInfo> AvailableQSDeviceFirmwareInfo)
        {
            FirmwareRevStatus firmwareRevStatus;
            {
                if (AvailableQSDeviceFirmwareInfo != null && AvailableQSDeviceFirmwareInfo.Count > 0 && AvailableQSDeviceFirmwareInfo[0] != null)
                {
                    firmwareRevStatus = new FirmwareRevStatus(processorDeviceFirmwareInfo.DeviceOSInformation.RevString, AvailableQSDeviceFirmwareInfo[0].DeviceOSInformation.RevString, null, null,
                        processorDeviceFirmwareInfo.DeviceOSInformation.RevStringForDisplay, AvailableQSDeviceFirmwareInfo[0].DeviceOSInformation.RevStringForDisplay, AvailableQSDeviceFirmwareInfo[0].DeviceOSInformation.MinimumRequiredRevString,
                        AvailableQSDeviceFirmwareInfo[0].DeviceOSInformation.MinimumUpgradableRevString, AvailableQSDeviceFirmwareInfo[0].DeviceOSInformation.TimeRequiredToUpdateFirmware, AvailableQSDeviceFirmwareInfo[0].DeviceOSInformation.DeltaTimeForFirmwareUpdate);
                }
                else
                {
                    firmwareRevStatus = new FirmwareRevStatus(processorDeviceFirmwareInfo.DeviceOSInformation.RevStringForDisplay, processorDeviceInfo);
                }
            }
            return firmwareRevStatus;
        }
    }
}
