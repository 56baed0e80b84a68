/*
 * Base for a row that tracks which database action it needs (none, insert, update or delete) and
 * sets NeedsSave on its IBelridorDataRowOwner whenever it is marked. The Mark methods move the
 * status. Save calls the derived class's Insert, Update or Delete for the current status, then
 * marks the row clean after an insert or update.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler
{
    internal abstract class BelridorDataRow
    {
        /// <summary>
        /// Pending action. With the one-argument constructor it keeps the enum's default value
        /// until a Mark method runs.
        /// </summary>
        private BelridorDataRowStatusType statusType;
        private IBelridorDataRowOwner dataRowOwner;

        abstract protected void Insert();
        abstract protected void Update();
        abstract protected void Delete();

        internal BelridorDataRow(IBelridorDataRowOwner datarowOwner)
        {
            this.dataRowOwner = datarowOwner;
        }

        /// <summary>
        /// Passing isNew true marks the row for insert at once, which also sets NeedsSave on the
        /// owner.
        /// </summary>
        public BelridorDataRow(IBelridorDataRowOwner datarowOwner, Boolean isNew)
            : this(datarowOwner)
        {
            if (isNew)
            {
                MarkNew();
            }
        }

        /// <summary>
        /// Mark this data row as needing an update when the parent is saved.
        /// </summary>
        public void MarkDirty()
        {
            // A row still waiting for its insert stays an insert, because it does not exist in the
            // database yet and the insert writes its current values.
            if (statusType != BelridorDataRowStatusType.Insert)
            {
                statusType = BelridorDataRowStatusType.Update;
            }

            dataRowOwner.NeedsSave = true;
        }

        /// <summary>
        /// Mark this data row as not needing any database intervention.
        /// WARNING: normally this should NOT be called manually.
        /// </summary>
        internal void MarkClean()
        {
            statusType = BelridorDataRowStatusType.None;
        }

        /// <summary>
        /// Mark this data row as needing a delete when the parent is saved.
        /// </summary>
        public void MarkDeleted()
        {
            // A row that was never inserted only needs to be dropped. Its status goes to None and
            // the owner removes it, so no delete reaches the database.
            if (statusType == BelridorDataRowStatusType.Insert)
            {
                statusType = BelridorDataRowStatusType.None;

                // Let the data row owner know that the data row is removed.
                dataRowOwner.RemoveDataRow(this);
            }
            else
            {
                statusType = BelridorDataRowStatusType.Delete;
            }
            
            dataRowOwner.NeedsSave = true;
        }

        /// <summary>
        /// Mark this data row as needing an insert when the parent is saved.
        /// </summary>
        public void MarkNew()
        {
            // A row that already exists in the database and is marked new again becomes an update
            // rather than a second insert.
            if (statusType == BelridorDataRowStatusType.Update || statusType == BelridorDataRowStatusType.Delete)
            {
                statusType = BelridorDataRowStatusType.Update;
            }
            else
            {
                statusType = BelridorDataRowStatusType.Insert;
            }

            dataRowOwner.NeedsSave = true;
        }

        public void Save()
        {
            // Insert is checked first, then delete, then update; a clean row does nothing.
            if (IsNew)
            {
                Insert();
                MarkClean();
            }
            else if (IsDeleted)
            {
                Delete();
            }
            else if (IsDirty)
            {
                Update();
                MarkClean();
            }
        }

        public Boolean IsNew
        {
            get
            {
                return statusType == BelridorDataRowStatusType.Insert;
            }
        }

        public Boolean IsDirty
        {
            get
            {
                return statusType == BelridorDataRowStatusType.Update;
            }
        }

        public Boolean IsDeleted
        {
            get
            {
                return statusType == BelridorDataRowStatusType.Delete;
            }
        }

        public Boolean IsClean
        {
            get
            {
                return statusType == BelridorDataRowStatusType.None;
            }
        }

        protected IBelridorDataRowOwner DataRowOwner
        {
            get
            {
                return dataRowOwner;
            }
        }
    }
}
