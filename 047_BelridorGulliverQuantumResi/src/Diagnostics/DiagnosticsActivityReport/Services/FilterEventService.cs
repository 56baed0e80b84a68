/*
 * Builds the event filter tree from an XML file: one category per EventCategory element, each
 * holding one leaf per Event element with its identifier names and default state. FilePath must be
 * set before PopulateEventsList is called. The list is built only on the first call, and later
 * calls return the same instance.
 */
using Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Events;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Services
{
    public class FilterEventService<T> : IFilterEventsService<T> where T : EventCategory
    {
        private string filepath;
        List<T> eventCategoryList;

        /// <summary>
        /// T must offer constructors matching the three Activator calls: (name, parent, product),
        /// (name, parent) and (name, identifiers, parent, state). The file is loaded and its root
        /// read on every call, even when the cached list is returned.
        /// </summary>
        public List<T> PopulateEventsList()
        {
            #region Filter the control
            var filterXML = XDocument.Load(filepath).Element("EventCategories");

            if (eventCategoryList == null)
			{
                eventCategoryList = new List<T>();
				foreach (XElement eventCategory in filterXML.Elements("EventCategory").ToList())
				{
                    var name = eventCategory.Attribute("Name").Value;

                    T category;
					// A missing or non-numeric Product attribute uses the constructor without a
					// product. For EventCategory that leaves ProductType 0, which Supported treats
					// as any product.
					if (int.TryParse(eventCategory.Attribute("Product")?.Value, out int productType))
					{
                        category = (T)Activator.CreateInstance(typeof(T), name, null, productType);
					}
					else
					{
                        category = (T)Activator.CreateInstance(typeof(T), name, null);
                    }

                    List<T> eventList = new List<T>();                    
                    foreach (XElement events in eventCategory.Element("Events").Elements("Event").ToList())
                    {
                        List<string> Identifiers = new List<string>();                        
                        string subName = events.Attribute("Name").Value;
                        // State must read as a boolean, such as "True" or "false", or
                        // Convert.ToBoolean throws. A missing Name or State attribute, or a
                        // missing Events or Identifiers element, throws a null reference error.
                        string subState = events.Attribute("State").Value;

                        foreach (XElement identifier in events.Element("Identifiers").Elements("Identifier").ToList())
                        {
                            Identifiers.Add(identifier.Attribute("Name").Value);
                        }

						eventList.Add((T)Activator.CreateInstance(typeof(T), new object[] { subName, Identifiers, category, Convert.ToBoolean(subState) }));
                    }

                    // The XML state becomes DefaultState only. Assigning the children makes the
                    // category recompute its State from theirs, and they all start false.
                    category.ChildEventCategories = new List<EventCategory>(eventList);
                    eventCategoryList.Add(category);
                }
            }
            #endregion

            return eventCategoryList;
        }
        public string FilePath
        {
            get { return this.filepath; }
            set { this.filepath = value; }
        }
    }
}
