/*
 * Binding converter that turns a path string into its file name, doubling underscores when asked.
 * Conversion runs one way only.
 */
using System;
using System.Windows.Data;
using System.IO;

namespace Belridor.Gulliver.QuantumResi.Main
{
	/// <summary>
	/// Class to return a file name given a full path
	/// </summary>
	public class FilePathToFileNameConverter : IValueConverter
	{

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value is string)
			{
				string fileName = System.Convert.ToString(value);
				fileName = Path.GetFileName(fileName);

				bool handlesUnderscores;
				// Only a parameter that parses as true turns doubling on. For example,
				// "C:\p\my_file.x" with "True" becomes "my__file.x", which WPF access-key text
				// shows as a literal underscore.
				fileName = ((parameter is not null) && Boolean.TryParse(parameter.ToString(), out handlesUnderscores) && handlesUnderscores)
									? fileName.Replace("_", "__")
									: fileName;
				return fileName;
			}
			else
			{
				// Null and any value that is not a string produce null.
				return null;
			}
		}

		public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			// Usable only in one-way bindings, because conversion back always throws.
			throw new System.NotSupportedException();
		}
	}
}
