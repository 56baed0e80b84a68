/*
 * Log record for an object that was converted or renamed rather than dropped. Its action is always
 * Update, and it keeps both the old and the new type and path.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.AthenaMigration
{
	public class ChangeObjectMigrationLogItem : AthenaMigrationLogItem
	{
		public ObjectType NewObjectType { get; private set; }

		public string NewObjectPath { get; internal set; }

		internal ChangeObjectMigrationLogItem(ObjectType oldObjectType, string oldFullPath, ObjectType newObjectType, string newFullPath, ActionReasonType reasonType, ToolboxPlatformTypes toolboxPlatformTypes = ToolboxPlatformTypes.None)
			: base(oldObjectType, oldFullPath, ActionType.Update, reasonType, toolboxPlatformTypes)
		{
			NewObjectType = newObjectType;
			NewObjectPath = newFullPath;
		}

		public override string ToString()
		{
			string result = string.Empty;
			// A type change wins over a rename. A rename is reported only for a non-blank new path
			// that differs from the old one. Anything else falls back to "<type> is updated".
			if (base.ObjectType != NewObjectType)
			{
				result = ((!string.IsNullOrWhiteSpace(NewObjectPath)) ? $"{base.ObjectType} {base.ObjectPath} is converted to {NewObjectType} with path {NewObjectPath}" : $"{base.ObjectType} {base.ObjectPath} is converted to {NewObjectType}");
			}
			else if (base.ObjectPath != NewObjectPath && !string.IsNullOrWhiteSpace(NewObjectPath))
			{
				result = $"{base.ObjectType} {base.ObjectPath} is renamed to {NewObjectPath}";
			}
			else
			{
				result = $"{base.ObjectType} is {base.ActionType.GetString()}";
			}
			return result;
		}
	}
}
