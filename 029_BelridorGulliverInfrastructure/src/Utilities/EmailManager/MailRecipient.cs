/*
 * Holds the single recipient address and owns the unmanaged MapiRecipDesc block built from it.
 * GetHandleOfMailRecipient allocates and fills that block and returns the pointer MailManager puts
 * in the message. DeallocateMemory frees the block; it runs when filling fails and through Dispose
 * or the finalizer.
 */
using System;
using System.Runtime.InteropServices;

namespace Belridor.Gulliver.Infrastructure.Utilities.EmailManager
{
    /// <summary>
    /// Defines the <see cref="MailRecipient" />
    /// </summary>
    public class MailRecipient : IDisposable
    {
        /// <summary>
        /// Defines the disposed
        /// </summary>
        protected bool disposed;

        /// <summary>
        /// Defines the recipientHandle
        /// </summary>
        private IntPtr recipientHandle;

        /// <summary>
        /// Defines the emailaddress
        /// </summary>
        private string emailaddress;

        /// <summary>
        /// Gets or sets the EmailAddress
        /// </summary>
        public string EmailAddress
        {
            get
            {
                return emailaddress;
            }
            set
            {
                emailaddress = value;
            }
        }

        /// <summary>
        /// The GetHandleOfMailRecipient
        /// </summary>
        /// <returns>The <see cref="IntPtr"/></returns>
        internal IntPtr GetHandleOfMailRecipient()
        {
            try
            {
                // An empty or null address gives IntPtr.Zero, which matches the recipient count of
                // 0 that MailManager sets.
                if (string.IsNullOrEmpty(EmailAddress))
                {
                    recipientHandle = IntPtr.Zero;
                    return recipientHandle;
                }
                int iRecipientSize = Marshal.SizeOf(typeof(MAPIMailHelper.MapiRecipDesc));
                recipientHandle = Marshal.AllocHGlobal(iRecipientSize);

                IntPtr currentRecipientPointer = recipientHandle;

                MAPIMailHelper.MapiRecipDesc mailRecipient = new MAPIMailHelper.MapiRecipDesc();
                // The address serves as both the display name and the address.
                mailRecipient.name = EmailAddress;
                mailRecipient.address = EmailAddress;
                // The recipient goes on the To line.
                mailRecipient.recipientClass = (int)RecipientTypes.MAPI_TO;

                // fDeleteOld is false because the block was just allocated.
                Marshal.StructureToPtr(mailRecipient, currentRecipientPointer, false);
                currentRecipientPointer = IntPtr.Add(currentRecipientPointer, iRecipientSize);
                return recipientHandle;
            }
            catch (Exception ex)
            {
                // Frees the block if it was allocated before the failure. The caller receives a
                // plain Exception that carries only the original message.
                DeallocateMemory();
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// The DeallocateMemory
        /// </summary>
        private void DeallocateMemory()
        {
            if (recipientHandle != IntPtr.Zero)
            {
                Type descType = typeof(MAPIMailHelper.MapiRecipDesc);
                int iSize = Marshal.SizeOf(descType);
                // DestroyStructure frees the strings marshalled into the block before the block
                // itself is freed. Zeroing the handle afterwards makes a second call do nothing.
                Marshal.DestroyStructure(recipientHandle, descType);
                Marshal.FreeHGlobal(recipientHandle);
                recipientHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// The Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The unmanaged memory is already freed, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The Dispose
        /// </summary>
        /// <param name="disposing">The disposing<see cref="bool"/></param>
        protected virtual void Dispose(bool disposing)
        {
            // Both Dispose() and the finalizer end here, and the same unmanaged memory is freed
            // either way, so disposing is not consulted. The disposed flag makes repeat calls do
            // nothing.
            if (!disposed)
            {
                DeallocateMemory();
                disposed = true;
            }
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="MailRecipient"/> class.
        /// </summary>
        ~MailRecipient()
        {
            Dispose(false);
        }
    }
}
