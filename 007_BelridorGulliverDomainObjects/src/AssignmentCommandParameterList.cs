/*
 * Holds the parameters of one assignment command, parsed from a compact string of type and value
 * pairs and written back to the same format by ToString. Parsing waits for the first access to
 * Parameters, except that the full constructor parses at once after storing its callbacks and
 * fetch delegate. Every value change passes through SetParameter, which swaps in an instance from
 * the flyweight factory, calls the before and after callbacks and notifies RealOwner. Clear
 * empties both the list and the source string and reports this to the owner.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using static Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandParameterInfo;

namespace Belridor.Gulliver.DomainObjects
{
    internal class AssignmentCommandParameterList<T> : IAssignmentCommandParameterOwner where T : ProjectDomainObjectBase, IAssignmentCommandParameterOwner
    {
        internal delegate void OnParameterValueChange(AssignmentCommandParameterType parameterType, int parameterValue);

        /// <summary>
        /// Data format: pairs joined by ':', each written as numeric type, ',' and value, for
        /// example "3,10:5,20". Leading and trailing ':' are accepted on input.
        /// </summary>
        private const char keyValueSeparator = ':', multipleValueSeparator = ',';
        private string data;
        private List<AssignmentCommandParameter> parameters;
        private OnParameterValueChange beforeValueChange;
        private OnParameterValueChange afterValueChange;
        private AssignmentCommandParameterFetch assignmentCommandParameterFetchDelegate;

        public AssignmentCommandParameterList(string assignmentCommandParameterData, T realOwner)
        {
            _ = realOwner;
            RealOwner = realOwner;
            data = assignmentCommandParameterData;
        }
        public AssignmentCommandParameterList(string assignmentCommandParameterData, T realOwner, OnParameterValueChange beforeValueChange, OnParameterValueChange afterValueChange, AssignmentCommandParameterFetch assignmentCommandParameterFetchMethod)
            : this(assignmentCommandParameterData, realOwner)
        {
            this.beforeValueChange = beforeValueChange;
            this.afterValueChange = afterValueChange;
            this.assignmentCommandParameterFetchDelegate = assignmentCommandParameterFetchMethod;
            // Parsing happens here, after the fields are set, because it chooses between
            // fetch-backed instances and factory instances based on the delegate just stored.
            CreateAssignmentCommandParameterList();
        }

        public T RealOwner { get; private set; }

        /// <summary>
        /// The first access builds the list from data. After Clear the field is null again, and the
        /// next access rebuilds from the now-null data, which gives an empty list.
        /// </summary>
        private List<AssignmentCommandParameter> Parameters => parameters == null ? CreateAssignmentCommandParameterList() : parameters;

        private List<AssignmentCommandParameter> CreateAssignmentCommandParameterList()
        {
            // The field is assigned before parsing so that SetParameter, which reads Parameters,
            // finds this list instead of starting a new parse.
            parameters = new List<AssignmentCommandParameter>();
            if (!string.IsNullOrEmpty(data))
            {
                // Trace: ":3,10:5,20:" trims to "3,10:5,20" and splits into "3,10" and "5,20". The
                // first part of each pair goes through Enum.Parse, which accepts numeric strings,
                // and the second through Convert.ToInt32.
                string[] parametersData = data.Trim(keyValueSeparator).Split(keyValueSeparator);
                foreach (string keyValue in parametersData)
                {
                    string[] keyValueSplit = keyValue.Split(multipleValueSeparator);
                    AssignmentCommandParameterType type = (AssignmentCommandParameterType)System.Enum.Parse(typeof(AssignmentCommandParameterType), keyValueSplit[0]);
                    int value = System.Convert.ToInt32(keyValueSplit[1]);
                    // With a fetch delegate, every pair is appended as its own instance, so a
                    // repeated type appears twice. Without one, SetParameter keeps one entry per
                    // type and a later value replaces the earlier one. The owner is not notified
                    // during this load, though the before and after callbacks still run.
                    if (assignmentCommandParameterFetchDelegate != null)
                    {
                        this.parameters.Add(new AssignmentCommandParameter(type, value, assignmentCommandParameterFetchDelegate));
                    }
                    else
                    {
                        SetParameter(type, value, suppressPropertyChangedEvent: true);
                    }
                }
            }
            return parameters;
        }

        public AssignmentCommandParameter GetAssignmentCommandParameter(AssignmentCommandParameterType typeToLookFor)
        {
            foreach (AssignmentCommandParameter parameterFound in Parameters)
            {
                if (parameterFound.ParameterType == typeToLookFor) return parameterFound;
            }
            return null;
        }

        /// <summary>
        /// Returns the match for the first type in the array that is present, so array order sets
        /// priority. An empty array gives null.
        /// </summary>
        internal AssignmentCommandParameter GetAssignmentCommandParameter(AssignmentCommandParameterType[] typesToLookFor)
        {
            AssignmentCommandParameter parameterFound = null;
            foreach (AssignmentCommandParameterType parameterType in typesToLookFor)
            {
                parameterFound = this.GetAssignmentCommandParameter(parameterType);
                if (parameterFound != null) break;
            }
            return parameterFound;
        }

        /// <summary>
        /// An index out of range gives null instead of throwing.
        /// </summary>
        public AssignmentCommandParameter GetAssignmentCommandParameter(int parameterIndex)
        {
            if (parameterIndex < 0 || parameterIndex >= Count) return null;
            return Parameters[parameterIndex];
        }

        /// <summary>
        /// Returns the raw stored value cast to ushort, or 0 for an index out of range. The
        /// Calculated variant below returns the processor level instead.
        /// </summary>
        public ushort GetAssignmentCommandParamterValue(int parameterIndex)
        {
            AssignmentCommandParameter parameter = this.GetAssignmentCommandParameter(parameterIndex);
            if (parameter != null) return (ushort)parameter.ParameterValue;
            return default(ushort);
        }

        public ushort GetCalculatedAssignmentCommandParamterValue(int parameterIndex)
        {
            AssignmentCommandParameter parameter = this.GetAssignmentCommandParameter(parameterIndex);
            if (parameter != null) return parameter.CalculateProcessorLevelForParameterValueAndType();
            return default(ushort);
        }

        /// <summary>
        /// Maps a position in the command's declared parameter list to a type, then looks that type
        /// up here, so the order of this list does not matter. Unlike the index-only overload, it
        /// returns the calculated processor level. It gives 0 when the info, its list or the
        /// parameter is missing.
        /// </summary>
        public ushort GetAssignmentCommandParamterValue(int parameterIndex, AssignmentCommandInfo assignmentCommandInfo)
        {
            AssignmentCommandParameter parameter = this.GetAssignmentCommandParameter(parameterIndex, assignmentCommandInfo);
            return this.GetAssignmentCommandParamterValue(parameter);
        }

        public AssignmentCommandParameter GetAssignmentCommandParameter(int parameterIndex, AssignmentCommandInfo assignmentCommandInfo)
        {
            AssignmentCommandParameter parameter = null;
            if (assignmentCommandInfo == null || assignmentCommandInfo.ParameterList == null || parameterIndex < 0 || parameterIndex >= assignmentCommandInfo.ParameterList.Count) parameter = null;
            else parameter = this.GetAssignmentCommandParameter(assignmentCommandInfo.ParameterList[parameterIndex]);
            return parameter;
        }

        public ushort GetAssignmentCommandParamterValue(AssignmentCommandParameter assignmentCommandParameter)
        {
            if (assignmentCommandParameter == null) return default(ushort);
            return assignmentCommandParameter.CalculateProcessorLevelForParameterValueAndType();
        }

        /// <summary>
        /// Copies values through the notifying path, so callbacks fire only for types that are new
        /// or whose values differ. Types absent from the source list are kept.
        /// </summary>
        public void UpdateAllAssignmentCommandParametersInList(ReadOnlyCollection<AssignmentCommandParameter> listToCopyfrom)
        {
            foreach (AssignmentCommandParameter fromParameter in listToCopyfrom)
                this.SetParameter(fromParameter.ParameterType, fromParameter.ParameterValue);
        }

        /// <summary>
        /// Only the first delegate installed takes effect, and later calls return early. Items
        /// already in the list are switched to that delegate as well.
        /// </summary>
        internal void UpdateAssignmentCommandParameterFetchDelegate(AssignmentCommandParameterFetch assignmnentCommandParameterDelegate)
        {
            if (assignmentCommandParameterFetchDelegate != null) return;
            assignmentCommandParameterFetchDelegate = assignmnentCommandParameterDelegate;
            foreach (var item in this.Parameters)
            {
                item.UpdateAssignmnentCommandParameterDelegate(assignmnentCommandParameterDelegate);
            }
        }

        /// <summary>
        /// Sets the Internal Value of the Command Parameter.
        /// </summary>
        public void SetAssignmentCommandParameter(AssignmentCommandParameterType parameterType, int parameterValue)
        {
            // Public edits are wrapped in a command object built over this list and executed
            // immediately, rather than calling SetParameter directly.
            ICommand command = new SetAssignmentCommandParameterCommand<T>(this, parameterType, parameterValue);
            command.Execute();
        }

        internal void SetParameter(AssignmentCommandParameterType parameterType, int parameterValue)
        {
            this.SetParameter(parameterType, parameterValue, suppressPropertyChangedEvent: false);
        }

        /// <summary>
        /// Three cases. An existing type with a different value is replaced in place, after
        /// beforeValueChange receives the old value. A missing type is appended. An existing type
        /// with the same value does nothing and raises no callback or event. Example: with 5,20
        /// stored, setting 5 to 30 calls beforeValueChange(5,20), swaps the entry, then calls
        /// afterValueChange(5,30) and notifies the owner.
        /// </summary>
        private void SetParameter(AssignmentCommandParameterType parameterType, int parameterValue, bool suppressPropertyChangedEvent)
        {
            AssignmentCommandParameter prevParameter = null;
            sbyte found = Contains(parameterType);
            if (found != -1 && Parameters[found].ParameterValue != parameterValue)
            {
                if (beforeValueChange != null)
                    beforeValueChange(parameterType, Parameters[found].ParameterValue);
                Parameters[found] = AssignmentCommandParameterFlyweightFactory.GetFactory().GetAssignmentCommandParameter(parameterType, parameterValue, assignmentCommandParameterFetchDelegate);
                // Despite its name, prevParameter holds the new instance. It is non-null only when
                // something changed, and it is what the owner is told about.
                prevParameter = Parameters[found];
            }
            else if (found == -1)
            {
                prevParameter = AssignmentCommandParameterFlyweightFactory.GetFactory().GetAssignmentCommandParameter(parameterType, parameterValue, assignmentCommandParameterFetchDelegate);
                parameters.Add(prevParameter);
            }
            if (prevParameter != null)
            {
                if (afterValueChange != null)
                {
                    afterValueChange(parameterType, parameterValue);
                }
                // This is suppressed only while the source string is being parsed, so loading is
                // not reported to the owner.
                if (!suppressPropertyChangedEvent)
                {
                    this.RealOwner.RaiseAssignmentCommandPropertyChanged(prevParameter);
                }
            }
        }

        public ReadOnlyCollection<AssignmentCommandParameter> GetReadOnlyAssignmentCommandParameters()
        {
            return Parameters.AsReadOnly();
        }

        public void Delete(int index)
        {
            Parameters.RemoveAt(index);
        }

        
        /// <summary>
        /// Writes the numeric type, so the output parses back through the same constructor. Two
        /// entries give "3,10:5,20", and an empty list gives an empty string.
        /// </summary>
        public override string ToString()
        {
            if (Count == 0) return string.Empty;
            List<string> stringList = Parameters.Select(parameter => ((int)(parameter.ParameterType)).ToString() + 
                                                 "," + parameter.ParameterValue.ToString()).ToList();
            return string.Join(keyValueSeparator.ToString(), stringList.ToArray());
        }

        public AssignmentCommandParameter this[int index]
        {
            get
            {
                return Parameters[index];
            }
            private set
            {
                this.Parameters[index] = value;
            }
        }

        public int Count
        {
            get { return Parameters.Count; }
        }

        /// <summary>
        /// Returns the position of the first entry with the given type, as an sbyte, or -1 when it
        /// is absent. Callers use the result as an index into Parameters.
        /// </summary>
        public sbyte Contains(AssignmentCommandParameterType parameterType)
        {
            sbyte counter = 0;
            foreach (AssignmentCommandParameter parameter in Parameters)
            {
                if (parameter.ParameterType == parameterType) return counter;
                counter++;
            }
            return -1;
        }

        /// <summary>
        /// Does nothing when the list was never built. Otherwise it notifies the owner and sets
        /// both data and the list to null, so the next read builds an empty list instead of parsing
        /// the old string again.
        /// </summary>
        internal void Clear()
        {
            if (parameters != null)
            {
                parameters.Clear();
                this.RealOwner.RaiseAssignmentCommandParameterListCleared();
                this.data = null;
                this.parameters = null;
            }
        }

        /// <summary>
        /// Relays a parameter change through the public event, with RealOwner rather than this list
        /// as the sender.
        /// </summary>
        void IAssignmentCommandParameterOwner.RaiseAssignmentCommandPropertyChanged(AssignmentCommandParameter assignmentCommandParameter)
        {
            if (assignmentCommandParameterChanged != null)
            {
                assignmentCommandParameterChanged(this.RealOwner, new AssignmentCommandParameterChangedEventArgs(assignmentCommandParameter));
            }
        }

        private event AssignmentCommandParameterChangedEventHandler assignmentCommandParameterChanged;
        public event AssignmentCommandParameterChangedEventHandler AssignmentCommandParameterChanged
        {
            add { this.assignmentCommandParameterChanged += value; }
            remove { this.assignmentCommandParameterChanged -= value; }
        }


        /// <summary>
        /// Relays a clear through AssignmentCommandParameterListCleared, with RealOwner as sender
        /// and empty event args.
        /// </summary>
        void IAssignmentCommandParameterOwner.RaiseAssignmentCommandParameterListCleared()
        {
            if(assignmentCommandParameterListCleared != null)
            {
                assignmentCommandParameterListCleared(this.RealOwner, new System.EventArgs());
            }
        }
        private event System.EventHandler assignmentCommandParameterListCleared;
        public event System.EventHandler AssignmentCommandParameterListCleared
        {
            add { this.assignmentCommandParameterListCleared += value; }
            remove { this.assignmentCommandParameterListCleared -= value; }
        }
    }
}
