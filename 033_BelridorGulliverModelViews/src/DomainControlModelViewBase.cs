/*
 * Adapts a control domain object for the UI by passing reads straight through and routing writes
 * of its BACnet and integration ID settings through the matching ID manager's edit session. A
 * setter joins an edit session that is already open, or else opens and closes one around the
 * change. BACnet writes also pause autosave and validate the new ID before anything is stored. A
 * failed integration ID write outside an edit session is undone and reported as a validation
 * error.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.ModelViews
{
    public abstract class DomainControlModelViewBase : ExtendedRuntimeDomainObjectModelViewBase
    {
        public IIntegrationIdTemplate CurrentIntegrationIDTemplate { get { return ProjectModelView.Project.CurrentIntegrationIdTemplate; } }
        /// <summary>
        /// The cast assumes the wrapped domain object is always a DomainControlBase; any other type
        /// throws InvalidCastException on first access.
        /// </summary>
        private DomainControlBase DomainControl { get { return (DomainControlBase)DomainObject; } }

        public bool HasBACNetId
        {
            get { return DomainControl.HasBACNetId; }
            set
            {
                if (HasBACNetId != value)
                {
                    using (AutoSaveManager.Instance.DisableBlock())
                    {
                        // Only switching the BACnet ID on needs a manager edit session; switching
                        // it off writes directly, though autosave is still paused.
                        if (value)
                        {
                            if (BACNetIdManager.GetManager().Mode == Belridor.Gulliver.DomainObjects.Mode.Edit)
                            {
                                DomainControl.SetProperty(nameof(HasBACNetId), value);
                            }
                            else
                            {
                                // The finally block makes sure a session opened here is always
                                // closed, even when SetProperty throws, so the manager is not left
                                // in edit mode.
                                try
                                {
                                    BACNetIdManager.GetManager().BeginEdit();
                                    DomainControl.SetProperty(nameof(HasBACNetId), value);
                                }
                                finally
                                {
                                    BACNetIdManager.GetManager().EndEdit();
                                }
                            }
                        }
                        else
                        {
                            DomainControl.SetProperty(nameof(HasBACNetId), value);
                        }
                    }
                    // Change notification is raised after the using block, so autosave is already
                    // running again when listeners react.
                    OnPropertyChanged(nameof(HasBACNetId));
                }
            }
        }
        public Nullable<uint> BACNetId
        {
            get { return DomainControl.BACNetId; }
            set
            {
                // A null value is ignored, so this setter can never clear an existing ID.
                if (BACNetId != value && value != null)
                {
                    // Validation runs before autosave is paused and before any write, so a
                    // rejected ID leaves the model untouched and the exception reaches the caller.
                    ValidateBACnetId(value);
                    using (AutoSaveManager.Instance.DisableBlock())
                    {
                        if (BACNetIdManager.GetManager().Mode == Belridor.Gulliver.DomainObjects.Mode.Edit)
                        {
                            DomainControl.SetProperty(nameof(BACNetId), value);
                        }
                        else
                        {
                            try
                            {
                                BACNetIdManager.GetManager().BeginEdit();
                                DomainControl.SetProperty(nameof(BACNetId), value);
                            }
                            finally
                            {
                                BACNetIdManager.GetManager().EndEdit();
                            }
                        }
                    }
                    OnPropertyChanged(nameof(BACNetId));
                }
            }
        }
        public bool HasIntegrationId
        {
            get { return DomainControl.HasIntegrationId; }
            set
            {
                if (HasIntegrationId != value)
                {
                    // If an edit session is already open, the change joins it instead of opening a
                    // nested one.
                    if (IntegrationIdManager.GetManager().Mode == Belridor.Gulliver.DomainObjects.Mode.Edit)
                    {
                        DomainControl.HasIntegrationId = value;
                    }
                    else
                    {
                        try
                        {
                            IntegrationIdManager.GetManager().BeginEdit();
                            DomainControl.HasIntegrationId = value;
                        }
                        finally
                        {
                            IntegrationIdManager.GetManager().EndEdit();
                        }
                    }
                }
            }
        }
        public Nullable<uint> IntegrationId
        {
            get { return DomainControl.IntegrationId; }
            set
            {
                if (IntegrationId != value)
                {
                    // The previous value is kept so the rollback in the catch block can restore
                    // it.
                    var oldValue = IntegrationId;
                    if (IntegrationIdManager.GetManager().Mode == Belridor.Gulliver.DomainObjects.Mode.Edit)
                    {
                        DomainControl.IntegrationId = value;
                    }
                    else
                    {
                        // Only a write outside an edit session is rolled back; inside a session,
                        // exceptions from the write reach the caller unchanged.
                        try
                        {
                            IntegrationIdManager.GetManager().BeginEdit();
                            DomainControl.IntegrationId = value;
                            IntegrationIdManager.GetManager().EndEdit();
                        }
                        catch (Exception)
                        {
                            // Any failure in BeginEdit, the write or EndEdit restores the old ID
                            // and closes the session, then reports one localized validation error
                            // in place of the original exception.
                            DomainControl.IntegrationId = oldValue;
                            IntegrationIdManager.GetManager().EndEdit();
                            throw new PreValidationException(I18NStringKey.Common_IntegrationID_InvalidError);
                        }
                    }
                }
            }
        }
        public string IntegrationText
        {
            get { return DomainControl.IntegrationText; }
        }

        /// <summary>
        /// By default this is the control's Name; subclasses can override it.
        /// </summary>
        public virtual string DisplayName
        {
            get { return Name; }
        }
        /// <summary>
        /// The uniqueness check runs before the range check. Because value.Value throws on null,
        /// callers must pass a non-null ID, as the BACNetId setter does.
        /// </summary>
        public void ValidateBACnetId(uint? value)
        {
            if (BACNetIdManager.GetManager().IsBACNetIdInUse(value.Value, ObjectType))
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ControlGridView_BacNetID_UniquenessError, ExceptionSeverity.Error);
            }
            ValidateMinMaxBACNetIdLimit(value);
        }

        public void ValidateMinMaxBACNetIdLimit(uint? value)
        {
            // The limits depend on ObjectType, and both ends are inclusive: with 1 and 100, IDs 1
            // and 100 pass while 0 and 101 throw. A null value makes both lifted comparisons
            // false, so null passes this check.
            uint minLimit = 0, maxLimit = 0;
            BACNetIdManager.GetManager().GetMinMaxBacNetId(ObjectType, out minLimit, out maxLimit);
            if (value < minLimit || value > maxLimit)
                throw new BelridorException(I18NStringKey.ControlGridView_BacNetID_Limit, ExceptionSeverity.Error, minLimit, maxLimit);
        }
    }
}
