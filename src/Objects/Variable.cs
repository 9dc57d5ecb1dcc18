/*
 * Loads variable description rows into Variable objects, each with its VariableTable attached,
 * either one by ID or a batch from a set of IDs. The ShortName column becomes ColumnName and
 * LongName becomes Description. GetByID fetches its table with a second query. GetByIDSet reads
 * all the variables first, gathers their distinct table IDs, fetches those tables in one call and
 * gives each variable its own copy. Copy also copies the attached table, so copies share no table
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

using ZENVAFEN.VALRILOR.Model.Exceptions;
using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.Model.Objects
{
    public class Variable : Object
    {
        private const string VARIABLE_TABLE_NAME = "VarDescBack";
        private const string ID_COLUMN_NAME = "ID";
        private const string SORTKEY_COLUMN_NAME = "SortKey";
        private const string SHORTNAME_COLUMN_NAME = "ShortName";
        private const string LONGNAME_COLUMN_NAME = "LongName";
        private const string VARIABLETABLEID_COLUMN_NAME = "VariableTableID";
        private const string HELPID_COLUMN_NAME = "HelpID";

        private const string SQL_GET_BY_ID =
        @"
			SELECT ID,
				ShortName,
				LongName,
				VariableTableID,
				HelpID,
				SortKey
			FROM VarDescBack
			WHERE ID = ?";

        /// <summary>
        /// {0} receives a comma-separated list of integer IDs built in GetByIDSet, not a parameter.
        /// </summary>
        private const string SQL_GET_BY_IDSET =
        @"
			SELECT ID,
				ShortName,
				LongName,
				VariableTableID,
				HelpID,
				SortKey
			FROM VarDescBack
			WHERE ID IN ({0})";

        /// <summary>
        /// Public constants naming one specific variable by its fixed ID, column name and maximum
        /// column length.
        /// </summary>
        public const int FIPS_VARIABLE_ID = 1001;
        public const string FIPS_VARIABLE_COLUMNNAME = "FIPS";
        public const int FIPS_VARIABLE_COLUMN_MAXLENGTH = 5;
        
        public string ColumnName { get; private set; }
        public string Description { get; private set; }
        public int VariableTableID { get; private set; }
        public VariableTable VariableTable { get; private set; }
        public short? HelpID { get; private set; }
        public int? SortKey { get; private set; }

        private Variable() { }

        public static Variable Copy(Variable variable)
        {
            return new Variable()
            {
                ID = variable.ID,
                ColumnName = variable.ColumnName,
                Description = variable.Description,
                VariableTableID = variable.VariableTableID,
                VariableTable = Objects.VariableTable.Copy(variable.VariableTable),
                HelpID = variable.HelpID,
                SortKey = variable.SortKey
            };
        }
        /// <summary>
        /// Throws IDNotFoundException when no row matches. A NULL HelpID or SortKey becomes null,
        /// and HelpID is read as a 16-bit value.
        /// </summary>
        public static Variable GetByID(int id, IDatabase database)
        {
            using (IDataReader dataReader = database.ExecuteReader(SQL_GET_BY_ID, id))
            {
                int i_shortName = dataReader.GetOrdinal(SHORTNAME_COLUMN_NAME);
                int i_longName = dataReader.GetOrdinal(LONGNAME_COLUMN_NAME);
                int i_variableTableID = dataReader.GetOrdinal(VARIABLETABLEID_COLUMN_NAME);
                int i_helpID = dataReader.GetOrdinal(HELPID_COLUMN_NAME);
                int i_sortKey = dataReader.GetOrdinal(SORTKEY_COLUMN_NAME);

                if (dataReader.Read())
                {
                    // The table ID is kept in a local because it feeds both VariableTableID and
                    // the VariableTable lookup, which runs a further query.
                    int variableTableID = dataReader.GetInt32(i_variableTableID);
                    return new Variable()
                    {
                        ID = id,
                        ColumnName = dataReader.GetString(i_shortName),
                        Description = dataReader.GetString(i_longName),
                        VariableTableID = variableTableID,
                        VariableTable = Objects.VariableTable.GetByID(variableTableID, database),
                        HelpID = !dataReader.IsDBNull(i_helpID) ? new Nullable<short>(dataReader.GetInt16(i_helpID)) : null,
                        SortKey = !dataReader.IsDBNull(i_sortKey) ? new Nullable<int>(dataReader.GetInt32(i_sortKey)) : null
                    };
                }

                throw new IDNotFoundException();
            }
        }
        public static Collection<Variable> GetByIDSet(ISet<int> ids, IDatabase database)
        {
            var variables = new Collection<Variable>();

            // An empty set returns an empty collection without querying, since IN () would not be
            // valid SQL.
            if (ids.Any())
            {
                // The IDs are joined into the IN list; for example, {3, 7} gives WHERE ID IN (3,
                // 7). Row order follows the database, not the set.
                using (IDataReader dataReader = database.ExecuteReader(string.Format(Variable.SQL_GET_BY_IDSET, string.Join(", ", ids))))
                {
                    int i_id = dataReader.GetOrdinal(ID_COLUMN_NAME);
                    int i_shortName = dataReader.GetOrdinal(SHORTNAME_COLUMN_NAME);
                    int i_longName = dataReader.GetOrdinal(LONGNAME_COLUMN_NAME);
                    int i_variableTableID = dataReader.GetOrdinal(VARIABLETABLEID_COLUMN_NAME);
                    int i_helpID = dataReader.GetOrdinal(HELPID_COLUMN_NAME);
                    int i_sortkey = dataReader.GetOrdinal(SORTKEY_COLUMN_NAME);

                    // Gathers the distinct table IDs so each VariableTable is requested once for
                    // the whole batch.
                    var variableTableIDs = new HashSet<int>();
                    while (dataReader.Read())
                    {
                        int variableTableID = dataReader.GetInt32(i_variableTableID);
                        variables.Add(new Variable()
                        {
                            ID = dataReader.GetInt32(i_id),
                            ColumnName = dataReader.GetString(i_shortName),
                            Description = dataReader.GetString(i_longName),
                            VariableTableID = variableTableID,
                            HelpID = !dataReader.IsDBNull(i_helpID) ? new Nullable<short>(dataReader.GetInt16(i_helpID)) : null,
                            SortKey = !dataReader.IsDBNull(i_sortkey) ? new Nullable<int>(dataReader.GetInt32(i_sortkey)) : null
                        });
                        variableTableIDs.Add(variableTableID);
                    }
                    Collection<VariableTable> variableTables = Objects.VariableTable.GetByIDSet(variableTableIDs, database);
                    var variableTablesByID = variableTables.ToDictionary(variableTable => variableTable.ID,
                                                                        variableTable => variableTable);
                    foreach (Variable variable in variables)
                    {
                        // Throws KeyNotFoundException if a variable's table ID was not returned.
                        // IDs missing from the database are simply absent from the result rather
                        // than raising IDNotFoundException.
                        variable.VariableTable = Objects.VariableTable.Copy(variableTablesByID[variable.VariableTableID]);
                    }
                }
            }
            return variables;
        }
    }
}
