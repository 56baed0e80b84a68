/*
 * Wraps a project's SystemUser domain object for the presentation layer, passing login, password,
 * role and disabled flag straight through to it. Update applies a role and a status together,
 * turning the status into the disabled flag.
 */
using Belridor.Gulliver.DomainObjects;
using System;

namespace Belridor.Gulliver.ModelViews
{
    public class SystemUserModelView : DomainObjectModelViewBase, IParentModelViewType<ProjectModelView, Project>
    {
        /// <summary>
        /// Casts the base class's DomainObject, so an object of any other type here throws
        /// InvalidCastException on first use of a property.
        /// </summary>
        internal SystemUser SystemUser
        {
            get
            {
                return (SystemUser)this.DomainObject;
            }
        }

        public String LoginId
        {
            get
            {
                return this.SystemUser.LoginId;
            }
            set
            {
                this.SystemUser.LoginId = value;
            }
        }

        public String Password
        {
            get
            {
                return this.SystemUser.Password;
            }
            set
            {
                this.SystemUser.Password = value;
            }
        }

        public SystemUserRole Role
        {
            get
            {
                return this.SystemUser.Role;
            }
            set
            {
                this.SystemUser.Role = value;
            }
        }

        public Boolean IsUserDisabled
        {
            get
            {
                return this.SystemUser.IsUserDisabled;
            }
            set
            {
                this.SystemUser.IsUserDisabled = value;
            }
        }

        /// <summary>
        /// Read-only: the default home-control flag can be read but not changed through this model
        /// view.
        /// </summary>
        public Boolean IsDefaultHomeControlUser
        {
            get
            {
                return this.SystemUser.IsDefaultHomeControlUser;
            }
        }

        public void Update(SystemUserRole role, SystemUserStatus userStatus)
        {
            this.Role = role;
            // Any nonzero numeric value of userStatus marks the user disabled; only zero leaves
            // the user enabled.
            this.IsUserDisabled = Convert.ToUInt32(userStatus) != 0u;
        }
    }
}
