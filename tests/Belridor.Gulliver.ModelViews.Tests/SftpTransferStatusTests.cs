using System.Reflection;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Network;
using Xunit;

namespace Belridor.Gulliver.ModelViews.Tests
{
    /// <summary>
    /// The system transfer reads each SFTP upload as the sender reports it. 029's SftpSenderManager raises
    /// Successful for a file the loopback sshd took (tests/Belridor.Gulliver.Infrastructure.Tests, FileTransferTests);
    /// the transfer's handler finds its processor's manager through ProcessorModelView, a WPF type, so its reading is
    /// followed in the built code.
    /// </summary>
    public class SftpTransferStatusTests
    {
        [Fact]
        public void TheSystemTransferReadsAnUploadTheSenderReportsSuccessfulAsSent()
        {
            MethodInfo handler = typeof(SystemTransferManager).GetMethod("SftpSenderManager_FileUploadStatusChange", BindingFlags.NonPublic | BindingFlags.Instance)!;

            // Both the message and the branch (current command or failure handler) compare the status with Successful.
            Assert.Equal(new[] { (int)SFTPUploadStatus.Successful, (int)SFTPUploadStatus.Successful }, ConstantsComparedWith(handler, "get_UploadStatus"));
        }

        /// <summary>The small integer pushed right after each call to the named getter in the method's IL.</summary>
        private static int[] ConstantsComparedWith(MethodInfo method, string getter)
        {
            byte[] il = method.GetMethodBody()!.GetILAsByteArray()!;
            var constants = new List<int>();
            for (int i = 0; i + 5 < il.Length; i++)
            {
                if (il[i] != 0x28 && il[i] != 0x6F) continue;   // call, callvirt
                try
                {
                    if (method.Module.ResolveMethod(BitConverter.ToInt32(il, i + 1))?.Name != getter) continue;
                }
                catch (Exception) { continue; }
                byte next = il[i + 5];
                constants.Add(next == 0x1F ? (sbyte)il[i + 6] : next - 0x16);   // ldc.i4.s n, ldc.i4.0 to ldc.i4.8
            }
            return constants.ToArray();
        }
    }
}
