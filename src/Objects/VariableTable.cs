/*
 * Loads rows of the VariableTable database table by ID and turns each one into an object holding
 * an ID and a name. GetByID fetches a single row, while GetByIDSet fetches many rows in one query.
 * Instances come only from these loaders or from Copy. Equality and hashing use only the ID, so a
 * copy equals its source.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ZENVAFEN.VALRILOR.Model.Exceptions;
using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.Model.Objects
{
	public class VariableTable : Object
	{
		public string Name { get; private set; }

		// Cached codes

		public const int VARIABLETABLE_CODES_ID = 1;

		// VariableTable

		private const string VARIABLETABLE_TABLE_NAME = "VariableTable";

		private const string ID_COLUMN_NAME = "ID";
		private const string NAME_COLUMN_NAME = "Name";

		// Get specific objects

		private const string SQL_GET_BY_ID = @"
			SELECT Name
			FROM VariableTable
			WHERE ID = ?";

		private const string SQL_GET_BY_IDSET = @"
			SELECT ID,
				Name
			FROM VariableTable
			WHERE ID IN ({0})";

		#region Constructors

		/// <summary>
		/// Private, so callers get instances only through Copy, GetByID or GetByIDSet.
		/// </summary>
		private VariableTable()
		{
		}

		public static VariableTable Copy(VariableTable variableTable)
		{
			return new VariableTable()
			{
				ID = variableTable.ID,
				Name = variableTable.Name
			};
		}

		#endregion

		#region Database functions

		public static VariableTable GetByID(int id, IDatabase database)
		{
			using (IDataReader dr = database.ExecuteReader(SQL_GET_BY_ID, id))
			{
				// Only the first row is read, and an ID with no row raises IDNotFoundException.
				int nameOrdinal = dr.GetOrdinal(NAME_COLUMN_NAME);

				if (dr.Read())
				{
					return new VariableTable()
					{
						ID = id,
						Name = dr.GetString(nameOrdinal)
					};
				}
				else
				{
					throw new IDNotFoundException();
				}
			}
		}

		public static Collection<VariableTable> GetByIDSet(ISet<int> ids, IDatabase database)
		{
			Collection<VariableTable> variableTables = new Collection<VariableTable>();

			// An empty set returns an empty collection without querying the database.
			if (ids.Any())
			{
				// The IDs are written straight into the IN list, so {3, 7} gives "WHERE ID IN (3,
				// 7)". IDs with no row are left out of the result.
				using (IDataReader dr = database.ExecuteReader(string.Format(SQL_GET_BY_IDSET, string.Join(", ", ids)), new object[0]))
				{
					int idOrdinal = dr.GetOrdinal(ID_COLUMN_NAME);
					int nameOrdinal = dr.GetOrdinal(NAME_COLUMN_NAME);

					while (dr.Read())
					{
						int id = dr.GetInt32(idOrdinal);

						variableTables.Add(new VariableTable()
						{
							ID = id,
							Name = dr.GetString(nameOrdinal)
						});
					}
				}
			}

			return variableTables;
		}

		#endregion

	#region Methods

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			VariableTable variableTable = obj as VariableTable;

			if (variableTable == null)
			{
				return false;
			}

			return this.ID == variableTable.ID;
		}

		/// <summary>
		/// Returning the ID keeps hashing consistent with Equals, so equal objects hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return this.ID;
		}

		#endregion
	}
}
