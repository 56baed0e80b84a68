/*
 * Reads every public property of the object's runtime type that carries
 * PolarisProductTranslatorPropertyAttribute. Each is keyed by the attribute's Name and stored as
 * its ToString text, with null values as empty strings. Two properties with the same attribute
 * Name make ToDictionary throw, and each call returns a new dictionary that callers may change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Belridor.Gulliver.Infrastructure.PolarisProductTranslator;

namespace Belridor.Gulliver.DomainObjects.PolarisProductTranslator
{
	public static class PolarisProductTranslatorPropertyExtractor
	{
		public static Dictionary<string, string> GetProperties(object obj)
		{
			ArgumentNullException.ThrowIfNull(obj);
			
			return obj.GetType()
				.GetProperties()
				.Where(p => Attribute.IsDefined(p, typeof(PolarisProductTranslatorPropertyAttribute)))
				.ToDictionary(
					p => ((PolarisProductTranslatorPropertyAttribute)Attribute.GetCustomAttribute(p, typeof(PolarisProductTranslatorPropertyAttribute))!).Name,
					p => p.GetValue(obj)?.ToString() ?? string.Empty
				);
		}
	}
}
