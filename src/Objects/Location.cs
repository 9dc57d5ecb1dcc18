/*
 * Loads every row of the CntyStInfo table once into a static dictionary keyed by ID, and serves
 * all lookups from it. Each row's LocationType is resolved with one batched lookup. Every public
 * getter first calls InitializeLocations, then filters the cached dictionary. It returns copies,
 * so the cached objects themselves are not handed out. Equality and hashing rest on ID alone, so
 * copies of the same row compare equal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using ZENVAFEN.VALRILOR.Model.Exceptions;
using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.Model.Objects
{
	public class Location : Object
	{
		#region CONSTANTS

		public const string LOCATION_TABLE_NAME = "CntyStInfo";
		public const string ID_COLUMN_NAME = "ID";
		private const string FIPS_COLUMN_NAME = "FIPS";
		public const string LOCATIONTYPEID_COLUMN_NAME = "LocationTypeID";
		private const string PARENTLOCATIONID_COLUMN_NAME = "ParentCntyStInfoID";
		private const string SORTORDER_COLUMN_NAME = "SortOrder";
		private const string COUNTYNAMESTATEABBREVIATION_COLUMN_NAME = "Cnty Name w/State Abbr";
		private const string STATENAME_COLUMN_NAME = "State Name";
		private const string STATEABBREVIATION_COLUMN_NAME = "State Abbr";
		private const string COUNTYNAME_COLUMN_NAME = "Cnty Name";
		private const string ISSTATE_COLUMN_NAME = "State?";

		/// <summary>
		/// Has no WHERE clause, so the cache holds the whole table. Brackets are required because
		/// several column names contain spaces, a slash or a question mark.
		/// </summary>
		private const string SQL_GET =
	@"
			SELECT [ID],
				[FIPS],
				[LocationTypeID],
				[ParentCntyStInfoID],
				[SortOrder],
				[Cnty Name w/State Abbr],
				[State Name],
				[State Abbr],
				[Cnty Name],
				[State?]
			FROM CntyStInfo";

		#endregion CONSTANTS

		#region STATIC FIELDS

		/// <summary>
		/// Stays null until the first complete load, then is shared by all callers;
		/// InitializeLocations is the only place that assigns it.
		/// </summary>
		private static Dictionary<int, Location> _locations;

		#endregion STATIC FIELDS

		#region PROPERTIES

		public string FIPS { get; private set; }
		/// <summary>
		/// Holds the county name for County and TerritoryCity rows, and the state name for every
		/// other type.
		/// </summary>
		public string Name { get; private set; }
		public int LocationTypeID { get; private set; }
		public LocationType LocationType { get; private set; }
		public EnumeratedLocationType EnumeratedLocationType { get; private set; }
		/// <summary>
		/// Null when the parent column is DBNull in the database.
		/// </summary>
		public int? ParentLocationID { get; private set; }
		public double SortOrder { get; private set; }
		public string CountyNameStateAbbreviation { get; private set; }
		public string StateName { get; private set; }
		public string StateAbbreviation { get; private set; }
		public string CountyName { get; private set; }
		public bool IsState { get; private set; }

		#endregion PROPERTIES

		#region PRIVATE CONSTRUCTORS

		/// <summary>
		/// Instances come only from InitializeLocations and Copy.
		/// </summary>
		private Location()
		{}

		#endregion PRIVATE CONSTRUCTORS

		#region STATIC METHODS

		/// <summary>
		/// Copies field by field, including a separate LocationType copy. A null argument throws
		/// NullReferenceException on the first property read.
		/// </summary>
		public static Location Copy(Location location)
		{
			return new Location
				{
					ID = location.ID,
					FIPS = location.FIPS,
					Name = location.Name,
					LocationTypeID = location.LocationTypeID,
					LocationType = LocationType.Copy(location.LocationType),
					EnumeratedLocationType = location.EnumeratedLocationType,
					ParentLocationID = location.ParentLocationID,
					SortOrder = location.SortOrder,
					CountyNameStateAbbreviation = location.CountyNameStateAbbreviation,
					StateName = location.StateName,
					StateAbbreviation = location.StateAbbreviation,
					CountyName = location.CountyName,
					IsState = location.IsState
				};
		}

		/// <summary>
		/// The enum value is just the cast LocationTypeID, so this matches the same rows as
		/// filtering by that type ID.
		/// </summary>
		public static Collection<Location> GetByEnumeratedLocationType(
			EnumeratedLocationType enumeratedLocationType,
			IDatabase database
		)
		{
			InitializeLocations(database);
			return
				new Collection<Location>(
					_locations
						.Where(keyValuePair => keyValuePair.Value.EnumeratedLocationType == enumeratedLocationType)
						.Select(keyValuePair => Copy(keyValuePair.Value))
						.ToList()
				);
		}

		/// <summary>
		/// Lifted int? equality is true when both sides are null, so passing null returns the rows
		/// whose parent column was DBNull.
		/// </summary>
		public static Collection<Location> GetByParentLocationID(int? parentLocationID, IDatabase database)
		{
			InitializeLocations(database);
			return
				new Collection<Location>(
					_locations
						.Where(keyValuePair => keyValuePair.Value.ParentLocationID == parentLocationID)
						.Select(keyValuePair => Copy(keyValuePair.Value))
						.ToList()
				);
		}

		/// <summary>
		/// IDs with no cached row are simply absent from the result. An empty set yields an empty
		/// collection.
		/// </summary>
		public static Collection<Location> GetByIDSet(ISet<int> ids, IDatabase database)
		{
			InitializeLocations(database);
			return
				new Collection<Location>(
					_locations
						.Where(keyValuePair => ids.Contains(keyValuePair.Key))
						.Select(keyValuePair => Copy(keyValuePair.Value))
						.ToList()
				);
		}

		/// <summary>
		/// Results come in dictionary enumeration order, not by SortOrder, so callers needing that
		/// order must sort them.
		/// </summary>
		public static Collection<Location> GetByLocationTypeIDSet(ISet<int> locationTypeIDs, IDatabase database)
		{
			InitializeLocations(database);
			return
				new Collection<Location>(
					_locations
						.Where(keyValuePair => locationTypeIDs.Contains(keyValuePair.Value.LocationTypeID))
						.Select(keyValuePair => Copy(keyValuePair.Value))
						.ToList()
				);
		}

		private static void InitializeLocations(IDatabase database)
		{
			if(_locations == null)
			{
				var locations = new Dictionary<int, Location>();
				using(IDataReader reader = database.ExecuteReader(SQL_GET))
				{
					// Ordinals are looked up once by name. A renamed or missing column makes
					// GetOrdinal throw before any row is read, and the cache stays null.
					int idOrdinal = reader.GetOrdinal(ID_COLUMN_NAME);
					int fipsOrdinal = reader.GetOrdinal(FIPS_COLUMN_NAME);
					int locationTypeIDOrdinal = reader.GetOrdinal(LOCATIONTYPEID_COLUMN_NAME);
					int parentLocationIDOrdinal = reader.GetOrdinal(PARENTLOCATIONID_COLUMN_NAME);
					int sortOrderOrdinal = reader.GetOrdinal(SORTORDER_COLUMN_NAME);
					int countyNameStateAbbreviationOrdinal = reader.GetOrdinal(COUNTYNAMESTATEABBREVIATION_COLUMN_NAME);
					int stateNameOrdinal = reader.GetOrdinal(STATENAME_COLUMN_NAME);
					int stateAbbreviationOrdinal = reader.GetOrdinal(STATEABBREVIATION_COLUMN_NAME);
					int countyNameOrdinal = reader.GetOrdinal(COUNTYNAME_COLUMN_NAME);
					int isStateOrdinal = reader.GetOrdinal(ISSTATE_COLUMN_NAME);

					// Distinct type IDs are gathered so that all LocationType objects are fetched
					// in one call after the read loop.
					var locationTypeIDs = new HashSet<int>();
					while(reader.Read())
					{
						int id = reader.GetInt32(idOrdinal);
						int locationTypeID = reader.GetInt32(locationTypeIDOrdinal);
						// The cast does not validate. An ID outside 1–7 becomes an unnamed enum
						// value, and Name then takes the state-name branch.
						var enumeratedLocationType = (EnumeratedLocationType) locationTypeID;
						// GetString throws on DBNull, so both name columns must be non-null in
						// every row, even when only one of them feeds Name.
						string stateName = reader.GetString(stateNameOrdinal);
						string countyName = reader.GetString(countyNameOrdinal);
						// Writing through the indexer means a duplicate ID replaces the earlier
						// row instead of throwing.
						locations[id] = new Location
							{
								ID = id,
								FIPS = reader.GetString(fipsOrdinal),
								Name = enumeratedLocationType == EnumeratedLocationType.County 
									|| enumeratedLocationType == EnumeratedLocationType.TerritoryCity
									? countyName
									: stateName,
								LocationTypeID = locationTypeID,
								EnumeratedLocationType = enumeratedLocationType,
								ParentLocationID =
									reader.IsDBNull(parentLocationIDOrdinal) ? (int?) null : reader.GetInt32(parentLocationIDOrdinal),
								SortOrder = reader.GetDouble(sortOrderOrdinal),
								CountyNameStateAbbreviation = reader.GetString(countyNameStateAbbreviationOrdinal),
								StateName = stateName,
								StateAbbreviation = reader.GetString(stateAbbreviationOrdinal),
								CountyName = countyName,
								IsState = reader.GetBoolean(isStateOrdinal)
							};

						locationTypeIDs.Add(locationTypeID);
					}

					Collection<LocationType> locationTypes = LocationType.GetByIDSet(locationTypeIDs, database);
					Dictionary<int, LocationType> locationTypeIDToLocationType =
						locationTypes.ToDictionary(locationType => locationType.ID, locationType => locationType);
					foreach(KeyValuePair<int, Location> keyValuePair in locations)
					{
						Location location = keyValuePair.Value;
						// The indexer throws KeyNotFoundException if GetByIDSet returned no type
						// for some ID; that aborts the load and leaves _locations null. Each
						// location receives its own copy rather than a shared instance.
						location.LocationType = LocationType.Copy(locationTypeIDToLocationType[location.LocationTypeID]);
					}
				}
				// Set only once complete, so a failed load leaves it unset and the next call loads again.
				_locations = locations;
			}
		}

		#endregion STATIC METHODS

		#region METHOD OVERRIDES

		/// <summary>
		/// Compares only ID, so a Location from GetByIDSet equals one with the same ID from any
		/// other getter.
		/// </summary>
		public override bool Equals(object obj)
		{
			if(obj == null)
			{
				return false;
			}

			var location = obj as Location;
			if(location == null)
			{
				return false;
			}

			return (ID == location.ID);
		}

		public override int GetHashCode()
		{
			// Uses ID as the hash, which is consistent with Equals comparing ID alone.
			return ID;
		}

		#endregion METHOD OVERRIDES
	}
}
