/*
 * Chooses the picture shown during a transfer from three bound values: the transfer state, the
 * processor's device class and whether the transfer is online. Each state maps to an image key.
 * PC-side states use one shared table, while processor states look up the same keys in the Janus
 * table when IsRA3Processor holds, or in the wired table otherwise. The chosen file name becomes a
 * BitmapImage under /Resources/Images, and anything unresolved returns Binding.DoNothing so that
 * the image already shown stays.
 */
namespace Belridor.Gulliver.QuantumResi.Transfer.TransferDetails.Converters
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using System;

    public class ProcessorImageConverter : IMultiValueConverter
    {
        /// <summary>
        /// Dictionary list showing images to be displayed for different statuses for wired processor
        /// </summary>
        private readonly Dictionary<string, string> wiredProcImagePath;

        /// <summary>
        /// Dictionary list showing images to be displayed for different statuses for janus processor
        /// </summary>
        private readonly Dictionary<string, string> janusProcImagePath;

        /// <summary>
        /// Dictionary list showing images to be displayed for the PC side transfer states
        /// </summary>
        private readonly Dictionary<string, string> transferStateImagePath;

        private readonly ImageSourceConverter conv = new ImageSourceConverter();

        public ProcessorImageConverter()
        {
            transferStateImagePath = new Dictionary<string, string>();
            transferStateImagePath.Add("PCImage", "computer.png");
            transferStateImagePath.Add("PCFileImage", "PC-File.png");
            transferStateImagePath.Add("PCFileSuccessImage", "PC-FileSuccessful.png");
            transferStateImagePath.Add("PCFailImage", "PC_Fail.png");

            wiredProcImagePath = new Dictionary<string, string>();
            wiredProcImagePath.Add("PCProcessorImage", "PC_System.png");
            wiredProcImagePath.Add("PCRemoteProcessorImage", "PC_Remote_System.png");
            wiredProcImagePath.Add("SystemDevicesProcessorImage", "System_Devices.png");
            wiredProcImagePath.Add("PCSystemDevicesProcessorImage", "PC_System_Devices.png");
            wiredProcImagePath.Add("PCSystemFailProcessorImage", "PC_System_Fail.png");
            wiredProcImagePath.Add("PCSystemDevicesFailProcessorImage", "PC_System_Devices_Fail.png");
            wiredProcImagePath.Add("NoDevicesProcessorImage", "PC_System_No_Devices.png");

            // Uses the same seven keys as the wired table, since Convert looks up one key in
            // whichever table is chosen; a key missing from one table would throw
            // KeyNotFoundException for that kind of processor.
            janusProcImagePath = new Dictionary<string, string>();
            janusProcImagePath.Add("PCProcessorImage", "PC_System_JanusProc.png");
            janusProcImagePath.Add("PCRemoteProcessorImage", "PC_Remote_System_JanusProc.png");
            janusProcImagePath.Add("SystemDevicesProcessorImage", "System_Devices_JanusProc.png");
            janusProcImagePath.Add("PCSystemDevicesProcessorImage", "PC_System_Devices_JanusProc.png");
            janusProcImagePath.Add("PCSystemFailProcessorImage", "PC_System_Fail_JanusProc.png");
            janusProcImagePath.Add("PCSystemDevicesFailProcessorImage", "PC_System_Devices_Fail_JanusProc.png");
            janusProcImagePath.Add("NoDevicesProcessorImage", "PC_System_No_Devices_JanusProc.png");
        }

        /// <summary>
        /// Convert transfer state to Processor image.
        /// Select from multiple transfer state, processor class and transferStateImagePath image source
        /// </summary>
        /// <param name="values">list of data contetx. transfer state and processor device class</param>
        /// <param name="targetType">image source</param>
        /// <param name="parameter">system parameter (not used)</param>
        /// <param name="culture">system parameter (not used)</param>
        /// <returns>image source</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns Binding.DoNothing while any of the three bindings is still unresolved,
            // leaving the current image in place. At least three values are required, because
            // indices 0 to 2 are read directly.
            if (values[0] == DependencyProperty.UnsetValue
                || values[1] == DependencyProperty.UnsetValue
                || values[2] == DependencyProperty.UnsetValue)
            {
                return Binding.DoNothing;
            }
            // Beyond the unset test, the values are cast without checks, so a null or a value of
            // another type throws here.
            var transferState = (TransferState)values[0];
            var proc = (DeviceClass)values[1];
            var isOnlineTransfer = (bool)values[2];

            string imageFile = string.Empty;
            Dictionary<string, string> procImagePath;

            // The Janus table is chosen when IsRA3Processor returns true for the device class;
            // every other class gets the wired table.
            if (proc.IsRA3Processor())
            {
                procImagePath = this.janusProcImagePath;
            }
            else
            {
                procImagePath = this.wiredProcImagePath;
            }

            switch (transferState)
            {
                // States before anything reaches a processor show the plain computer image,
                // whatever the kind of processor.
                case TransferState.Start:
                case TransferState.PreCompile:
                case TransferState.Compile:
                case TransferState.ExtractPersistentObject:
                case TransferState.WriteFile:
                case TransferState.TweakAndSync:
                    imageFile = transferStateImagePath["PCImage"];
                    break;
                case TransferState.PostTransferOffline:
                    imageFile = transferStateImagePath["PCFileImage"];
                    break;
                case TransferState.SuccessfulOffline:
                    imageFile = transferStateImagePath["PCFileSuccessImage"];
                    break;
                case TransferState.PCFailure:
                    imageFile = transferStateImagePath["PCFailImage"];
                    break;
                // From here on, the picture depends on the kind of processor through
                // procImagePath.
                case TransferState.ProcessorValidation:
                    imageFile = procImagePath["PCProcessorImage"];
                    break;
                case TransferState.ComponentTransfer:
                    imageFile = procImagePath["SystemDevicesProcessorImage"];
                    break;
                case TransferState.SuccessfulOnline:
                    imageFile = procImagePath["PCSystemDevicesProcessorImage"];
                    break;
                case TransferState.PCSystemFailure:
                    imageFile = procImagePath["PCSystemFailProcessorImage"];
                    break;
                case TransferState.SystemDevicesFailure:
                    imageFile = procImagePath["PCSystemDevicesFailProcessorImage"];
                    break;
                case TransferState.FinishWithNoComponentToTransfer:
                    imageFile = procImagePath["NoDevicesProcessorImage"];
                    break;
                case TransferState.OSUpdate:
                case TransferState.CleanMem:
                case TransferState.SendFiles:
                case TransferState.PostTransferOnline:
                case TransferState.CompleteDatabaseTransfer:
                    // These processor stages differ only by connection. For SendFiles on an RA3
                    // processor online, the result is PC_Remote_System_JanusProc.png; offline, it
                    // is PC_System_JanusProc.png.
                    if (isOnlineTransfer)
                    {
                        imageFile = procImagePath["PCRemoteProcessorImage"];
                    }
                    else
                    {
                        imageFile = procImagePath["PCProcessorImage"];
                    }
                    break;
                // Any state not listed leaves imageFile empty, which falls through to
                // Binding.DoNothing below.
                default:
                    break;
            }

            if (!string.IsNullOrEmpty(imageFile))
            {
                // Creates a new BitmapImage on every conversion, from a relative URI such as
                // /Resources/Images/computer.png.
                return new BitmapImage(new Uri(string.Format("/Resources/Images/{0}", imageFile), UriKind.RelativeOrAbsolute));
            }
            else
            {
                return Binding.DoNothing;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported, so any attempt to convert back throws.
            throw new NotSupportedException();
        }
    }
}
