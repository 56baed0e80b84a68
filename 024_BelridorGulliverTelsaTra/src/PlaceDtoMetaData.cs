/*
 * Plain data holders for a place's location and metadata, with no behaviour of their own. A
 * Location pairs a postal address with a geometry that holds one coordinate. PlaceDtoMetaData
 * pairs country, state and city names with the ids of the projects linked to the place.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.TelsaTra{
 public class PlaceDtoLocationMetaData
 {
	 public string CountryName { get; set; }	
	 public string StateName { get; set; }
	 public string CityName { get; set; }
 }
	public class Location
	{
		public AddressDetails Address { get; set; }
		public GeometryDetails Geometry { get; set; }

	}
	public class AddressDetails
	{
		public string AddressLine1 { get; set; }
		public string AddressLine2 { get; set; }
		public string AddressLine3 { get; set; }
		public string City { get; set; }
		public string Country { get; set; }
		public string State { get; set; }
		public string ZipCode { get; set; }
	}

	public class GeometryDetails
	{
		public string Type { get; set; }
		public CoordinateDetails Coordinate { get; set; }
	}

	public class CoordinateDetails
	{
		/// <summary>
		/// Latitude and longitude are kept as strings, so any parsing into numbers and any range
		/// checks are left to whoever reads them.
		/// </summary>
		public string Latitude { get; set; }
		public string Longitude { get; set; }
	}
	public class PlaceDtoMetaData
	{
		public PlaceDtoLocationMetaData PlaceDtoLocationMetaData { get; set; }
		public List<Guid> GUIProjectIds { get; set; }
	}
}
