/*
 * An attribute placed on enum members to carry the keyboard shortcut text shown beside a menu
 * entry. GetValue finds the member by the value's name and returns the first such attribute's
 * text, or an empty string when there is no named member or no attribute.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public class InputGestureTextAttribute : Attribute
	{
		public string Value { get; private set; }

		public InputGestureTextAttribute(string inputGestureText)
		{
			Value = inputGestureText;
		}

		public static string GetValue(Enum enumValue)
		{
			// For a value with no named member, ToString gives its number, so GetMember finds
			// nothing and the empty default is returned.
			var memInfo = enumValue.GetType().GetMember(enumValue.ToString()).FirstOrDefault();
			string value = string.Empty;

			if (memInfo != null)
			{
				var attributes = Attribute.GetCustomAttributes(memInfo, typeof(InputGestureTextAttribute));

				if (attributes?.Length > 0)
				{
					var attribute = attributes.OfType<InputGestureTextAttribute>()
											  .FirstOrDefault();

					if (attribute != null)
					{
						value = attribute.Value;
					}
				}
			}

			return value;
		}
	}
}
