/*
 * Exposes one system user's login for the processor: the login ID as a string, the password and
 * its salt as bytes from the user's own helpers, and the role and passphrase algorithm as numbers.
 */
namespace Belridor.Gulliver.DataProviderObjects
{
    public class SystemUserData : DataObjectBase
    {
        private DomainObjects.SystemUser systemUser;

        public SystemUserData(Infrastructure.DomainObjectFramework.IDomainObject domainObject) : base(domainObject)
        {
            systemUser = domainObject as DomainObjects.SystemUser;
        }

        public string LoginID => GetDefaultValue(systemUser.LoginId);

        public byte[] Password => systemUser.GetPasswordInBytes();

        /// <summary>
        /// Role is cast through uint, so it reaches long as a non-negative number.
        /// </summary>
        public long Role => (uint)systemUser.Role;

        public byte[] Sha256UserPasswordSalt => systemUser.GetPasswordSaltForProcessor();

        public long PassphraseSecurityAlg => (int)systemUser.PassphraseSecurityAlg;

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    systemUser = null;
                }

                base.Dispose(disposing);
            }
        }
    }
}
