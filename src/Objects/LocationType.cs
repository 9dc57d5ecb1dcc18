/*
 * Serves location types from a static in-memory cache that is filled from the database on first
 * use. Each public lookup first calls InitializeLocationTypes, which queries only while the cache
 * is unset, and then returns copies so callers never hold the cached instances.
 * EnumeratedLocationType reinterprets the row ID as an enum value, so lookups by enum depend on
 * the IDs matching the enum's numbers.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.Model.Objects
{
    public class LocationType : Object
    {
        private const string LOCATIONTYPE_TABLE_NAME = "LocationType";
        private const string ID_COLUMN_NAME = "ID";
        private const string NAME_COLUMN_NAME = "Name";
        private const string SORTORDER_COLUMN_NAME = "SortOrder";

        private const string SQL_GET =
        @"
			SELECT ID,
				Name,
				SortOrder
			FROM LocationType";

        /// <summary>
        /// Keyed by row ID. It is null until the first complete load and is never reloaded after
        /// that.
        /// </summary>
        private static Dictionary<int, LocationType> _locationTypes;

        public EnumeratedLocationType EnumeratedLocationType
        {
            get { return (EnumeratedLocationType)this.ID; }
        }
        public string Name { get; private set; }
        public double SortOrder { get; private set; }
		public bool IsBottomLevel
		{
			// True only for County and TerritoryCity; every other type counts as not bottom level.
			get { return this.EnumeratedLocationType == EnumeratedLocationType.County || this.EnumeratedLocationType == EnumeratedLocationType.TerritoryCity; }
		}

        private LocationType() { }

        public static LocationType Copy(LocationType locationType)
        {
            return new LocationType()
            {
                ID = locationType.ID,
                Name = locationType.Name,
                SortOrder = locationType.SortOrder
            };
        }
        public static LocationType GetByEnumeratedLocationType(EnumeratedLocationType enumeratedLocationType, IDatabase database)
        {
            LocationType.InitializeLocationTypes(database);

            // Scans the cache for the matching enum value. First throws InvalidOperationException
            // if no row's ID maps to it.
            return _locationTypes.Where(keyValuePair => keyValuePair.Value.EnumeratedLocationType == enumeratedLocationType)
                                    .Select(keyValuePair => LocationType.Copy(keyValuePair.Value)).First();
        }
        public static Collection<LocationType> GetByIDSet(ISet<int> ids, IDatabase database)
        {
            LocationType.InitializeLocationTypes(database);

            // IDs without a cached row are left out without error, so the result may be smaller
            // than the set. For example, {1, 99} with only ID 1 cached yields one item.
            return new Collection<LocationType>(_locationTypes.Where(keyValuePair => ids.Contains(keyValuePair.Key))
                                                                .Select(keyValuePair => LocationType.Copy(keyValuePair.Value))
                                                                .ToList());
        }
        public static Collection<LocationType> Get(IDatabase database)
        {
            LocationType.InitializeLocationTypes(database);

            // Returns every cached type in the dictionary's enumeration order, not sorted by
            // SortOrder.
            return new Collection<LocationType>(_locationTypes.Select(keyValuePair => LocationType.Copy(keyValuePair.Value))
                                                                .ToList());
        }
        private static void InitializeLocationTypes(IDatabase database)
        {
            if (_locationTypes == null)
            {
                var locationTypes = new Dictionary<int, LocationType>();

                using (IDataReader dataReader = database.ExecuteReader(LocationType.SQL_GET))
                {
                    int i_id = dataReader.GetOrdinal(LocationType.ID_COLUMN_NAME);
                    int i_name = dataReader.GetOrdinal(LocationType.NAME_COLUMN_NAME);
                    int i_sortOrder = dataReader.GetOrdinal(LocationType.SORTORDER_COLUMN_NAME);

                    while (dataReader.Read())
                    {
                        int id = dataReader.GetInt32(i_id);
                        // Assigning by key means a repeated ID keeps the last row rather than
                        // throwing.
                        locationTypes[id] = new LocationType()
                        {
                            ID = id,
                            Name = dataReader.GetString(i_name),
                            SortOrder = dataReader.GetDouble(i_sortOrder)
                        };
                    }
                }
                // Set only once complete, so a failed load leaves it unset and the next call loads again.
                _locationTypes = locationTypes;
            }
        }
    }
}
