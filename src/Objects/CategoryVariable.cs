/*
 * Loads the links between one category and its variables and attaches the full Category and
 * Variable to each link. The reader is read once to build the links and gather the distinct
 * variable IDs. Variable.GetByIDSet then fetches all of those variables in one batch, and each
 * link receives its own copy. Copying both the Category and the Variable keeps links from sharing
 * instances.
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
    public class CategoryVariable : Object
    {
        private const string CATEGORYVARIABLE_TABLE_NAME = "Category_VarDescBack";
        private const string ID_COLUMN_NAME = "ID";
        private const string CATEGORYID_COLUMN_NAME = "CategoryID";
        private const string VARIABLEID_COLUMN_NAME = "VarDescBackID";
        private const string SORTORDER_COLUMN_NAME = "SortOrder";

        private const string SQL_GET_BY_CATEGORYID =
        @"
			SELECT ID,
				CategoryID,
				VarDescBackID,
				SortOrder
			FROM Category_VarDescBack
			WHERE CategoryID = ?";

        public int CategoryID { get; private set; }
        public Category Category { get; private set; }
        public int VariableID { get; private set; }
        public Variable Variable { get; private set; }
        public double SortOrder { get; private set; }

        private CategoryVariable() { }
        
        public static Collection<CategoryVariable> GetByCategoryID(int categoryID, IDatabase database)
        {
            using (IDataReader dataReader = database.ExecuteReader(SQL_GET_BY_CATEGORYID, categoryID))
            {
                int i_id = dataReader.GetOrdinal(ID_COLUMN_NAME);
                int i_categoryID = dataReader.GetOrdinal(CATEGORYID_COLUMN_NAME);
                int i_variableID = dataReader.GetOrdinal(VARIABLEID_COLUMN_NAME);
                int i_sortOrder = dataReader.GetOrdinal(SORTORDER_COLUMN_NAME);

                // Loaded once for all rows, before any row is read, so this throws
                // IDNotFoundException if the category is absent even when there are no link rows.
                Category category = Objects.Category.GetByID(categoryID, database);
                var categoryVariables = new Collection<CategoryVariable>();
                // The set removes repeated variable IDs, so each variable is requested once
                // however many links name it.
                var variableIDs = new HashSet<int>();
                while (dataReader.Read())
                {
                    int variableID = dataReader.GetInt32(i_variableID);
                    categoryVariables.Add(new CategoryVariable()
                    {
                        ID = dataReader.GetInt32(i_id),
                        CategoryID = categoryID,
                        Category = Objects.Category.Copy(category),
                        VariableID = variableID,
                        SortOrder = dataReader.GetDouble(i_sortOrder)
                    });
                    variableIDs.Add(variableID);
                }
                Collection<Variable> variables = Objects.Variable.GetByIDSet(variableIDs, database);
                // The lookup by ID throws KeyNotFoundException for any link whose variable ID was
                // not returned by the batch query.
                var variablesByID = variables.ToDictionary(variable => variable.ID,
                                                                        variable => variable);
                // For a category with no links, GetByIDSet receives an empty set and returns an
                // empty collection, and this loop does not run.
                foreach (CategoryVariable categoryVariable in categoryVariables)
                {
                    categoryVariable.Variable = Objects.Variable.Copy(variablesByID[categoryVariable.VariableID]);
                }
                return categoryVariables;
            }
        }
    }
}
