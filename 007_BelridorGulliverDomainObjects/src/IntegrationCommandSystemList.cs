/*
 * Parses and writes the text form of an owner's integration command systems and keeps them as a
 * list. The text holds one entry per system as type,status,direction, with entries joined by
 * colons and each value written as the enum's number. The constructor parses the text, Add and
 * Delete change the list, and ToString produces the same form again. Every entry gets the owner's
 * Id as its parent id.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public class IntegrationCommandSystemList<T> where T : ProjectDomainObjectBase
    {
        public T RealOwner { get; private set; }
        private const char keyValueSeparator = ':';
        private const char multipleValueSeparator = ',';
        private string data;

        private List<IntegrationCommandSystem> parameters;
        private List<IntegrationCommandSystem> Parameters
        {
            get
            {
                if (parameters is null)
                {
                    CreateIntegrationCommandSystemList();
                }
                return parameters;
            }
        }

        public IntegrationCommandSystemList(string integrationCommandSystemData, T realOwner)
        {
            _ = realOwner;
            this.RealOwner = realOwner;
            this.data = integrationCommandSystemData;
            CreateIntegrationCommandSystemList();
        }
        private void CreateIntegrationCommandSystemList()
        {
            parameters = new List<IntegrationCommandSystem>();

            if (!string.IsNullOrEmpty(data))
            {
                // Trimming outer colons avoids empty first or last entries. For example,
                // ":3,1,0:4,2,1" gives two entries: type 3 with status 1 and direction 0, and type
                // 4 with status 2 and direction 1.
                var pairs = data.Trim(keyValueSeparator).Split(keyValueSeparator);

                foreach (var pair in pairs)
                {
                    // An entry with fewer than three comma-separated values throws
                    // IndexOutOfRangeException.
                    var parameterData = pair.Split(multipleValueSeparator);
                    var parameterName = (IntegrationCommandSystemType)Enum.Parse(typeof(IntegrationCommandSystemType), parameterData[0]);
                    var status = (QuickTestStatus)Enum.Parse(typeof(QuickTestStatus), parameterData[1]);
                    var commandDirection = (Direction)Enum.Parse(typeof(Direction), parameterData[2]);
                    parameters.Add(new IntegrationCommandSystem(RealOwner.Id, parameterName, status, commandDirection));
                }
            }
        }
        public void Add(IntegrationCommandSystemType integrationCommandSystemType)
        {
            // A type already present is ignored; new entries start with NotApplicable status and
            // no direction yet (INVALID).
            if (!parameters.Any(parameter => parameter.CommandSystemType == integrationCommandSystemType))
            {
                parameters.Add(new IntegrationCommandSystem(RealOwner.Id, integrationCommandSystemType, QuickTestStatus.NotApplicable, Direction.INVALID));
            }
        }

        public ReadOnlyCollection<IntegrationCommandSystem> GetReadOnlyIntegrationCommandSystemParameters()
        {
            return Parameters.AsReadOnly();
        }
        public override string ToString()
        {
            // No entries gives an empty string, which the constructor reads back as an empty list.
            if (Count == 0)
            {
                return string.Empty;

            }
            var pairs = Parameters.Select(parameter => (int)parameter.CommandSystemType + multipleValueSeparator.ToString() + (int)parameter.Status + multipleValueSeparator.ToString() + (int)parameter.Direction).ToList();
            return string.Join(keyValueSeparator.ToString(), pairs.ToArray());
        }

        public void Delete(IntegrationCommandSystemType integrationCommandSystemType)
        {
            // Removes every entry of that type; a missing type leaves the list unchanged.
            parameters.RemoveAll(integrationCommandSystem => integrationCommandSystem.CommandSystemType == integrationCommandSystemType);
        }

        public IntegrationCommandSystem this[int index]
        {
            get => Parameters[index];
            private set => Parameters[index] = value;
        }

        public int Count
        {
            get
            {
                return Parameters.Count;
            }
        }
    }
}
