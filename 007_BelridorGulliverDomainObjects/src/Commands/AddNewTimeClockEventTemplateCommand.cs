/*
 * Adds an event template of a given command type to an AreaTemplate and deletes it on undo. Every
 * constructor feeds the four-argument one, with string.Empty meaning no name and -1 meaning no
 * index. ExecuteDo maps the four combinations of name and index onto four AreaTemplate overloads.
 * It keeps the created object so UndoDo can delete it.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AddNewTimeClockEventTemplateCommand : CommandBase
    {
        /// <summary>
        /// Holds what ExecuteDo created and stays null until then, so UndoDo relies on Execute
        /// having run first.
        /// </summary>
        protected DomainObjectBase child;
        private TimeClockEventCommandType commandType;
        private string childName;
        private int index;

        internal TimeClockEventCommandType CommandType
        {
            get { return commandType; }
        }

        internal string ChildName
        {
            get { return childName; }
        }

        internal int Index
        {
            get { return index; }
        }

        public AddNewTimeClockEventTemplateCommand(DomainObjectBase parent, TimeClockEventCommandType commandType)
            : this(parent, commandType, string.Empty, -1)
        {
            this.commandType = commandType;
        }

        public AddNewTimeClockEventTemplateCommand(DomainObjectBase parent, TimeClockEventCommandType commandType, int index)
            : this(parent, commandType, string.Empty, index)
        {
        }

        public AddNewTimeClockEventTemplateCommand(DomainObjectBase parent, TimeClockEventCommandType commandType, string childName)
            : this(parent, commandType, childName, -1)
        {
        }

        public AddNewTimeClockEventTemplateCommand(DomainObjectBase parent, TimeClockEventCommandType commandType, string childName, int index)
            : base(parent)
        {
            this.commandType = commandType;
            this.childName = childName;
            this.index = index;
        }

        protected override void ExecuteDo()
        {
            // The four tests cover every combination of name and index, so exactly one branch
            // runs. Example: (template, type, "Evening", 2) takes the last branch, which passes
            // the index before the name.
            if (string.IsNullOrEmpty(childName) && index == -1)
            {
                child = ((AreaTemplate)Target).AddNewTimeClockEventTemplateInternal(commandType);
            }
            else if (string.IsNullOrEmpty(childName) && index != -1)
            {
                child = ((AreaTemplate)Target).AddNewTimeClockEventTemplateInternal(commandType, index);
            }
            else if (!string.IsNullOrEmpty(childName) && index == -1)
            {
                child = ((AreaTemplate)Target).AddNewTimeClockEventTemplateInternal(commandType, childName);
            }
            else if (!string.IsNullOrEmpty(childName) && index != -1)
            {
                child = ((AreaTemplate)Target).AddNewTimeClockEventTemplateInternal(commandType, index, childName);
            }
        }

        protected override void UndoDo()
        {
            this.child.Delete();
        }

        protected override string GetName()
        {
            return "AddNewTimeClockEventTemplateCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // The name reported here is string.Empty, not null, when none was given, and the
                // index is -1 when no position was given.
                object[] param = new object[] { Target, this.CommandType, this.ChildName, this.index };
                return param;
            }
        }
    }
}
