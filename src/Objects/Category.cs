/*
 * Loads category rows from the database into Category objects, either one row by its ID or every
 * child row of a given parent, with a null parent meaning top-level rows. The private constructor
 * means instances come only from the static factories, and the private setters keep values fixed
 * after loading. Copy produces a separate instance with the same values, which other loaders use
 * so that each owner holds its own object.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;

using ZENVAFEN.VALRILOR.Model.Exceptions;
using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.Model.Objects
{
    public class Category : Object
    {
        private const string CATEGORY_TABLE_NAME = "Category";
        private const string ID_COLUMN_NAME = "ID";
        private const string NAME_COLUMN_NAME = "Name";
        private const string PARENTCATEGORYID_COLUMN_NAME = "ParentCategoryID";
        private const string SORTORDER_COLUMN_NAME = "SortOrder";

        /// <summary>
        /// Leaves ID out of the select list because GetByID already has it and sets it from the
        /// argument.
        /// </summary>
        private const string SQL_GET_BY_ID =
        @"
			SELECT Name,
				ParentCategoryID,
				SortOrder
			FROM Category
			WHERE ID = ?";

        /// <summary>
        /// The {0} placeholder receives the comparison at run time, because a null parent needs IS
        /// NULL rather than a parameter.
        /// </summary>
        private const string SQL_GET_BY_PARENTCATEGORYID =
        @"
			SELECT ID,
				Name,
				ParentCategoryID,
				SortOrder
			FROM Category
			WHERE ParentCategoryID {0}";

        public string Name { get; private set; }
        public int? ParentCategoryID { get; private set; }
        public double SortOrder { get; private set; }

        private Category() { }

        public static Category Copy(Category category)
        {
            return new Category()
            {
                ID = category.ID,
                Name = category.Name,
                ParentCategoryID = category.ParentCategoryID,
                SortOrder = category.SortOrder
            };
        }
        /// <summary>
        /// Reads the column ordinals before Read and takes only the first row. Throws
        /// IDNotFoundException when no row matches, and a NULL ParentCategoryID becomes a null
        /// int?.
        /// </summary>
        public static Category GetByID(int id, IDatabase database)
        {
            using (IDataReader dataReader = database.ExecuteReader(SQL_GET_BY_ID, id))
            {
                int i_name = dataReader.GetOrdinal(NAME_COLUMN_NAME);
                int i_parentCategoryID = dataReader.GetOrdinal(PARENTCATEGORYID_COLUMN_NAME);
                int i_sortOrder = dataReader.GetOrdinal(SORTORDER_COLUMN_NAME);

                if (dataReader.Read())
                {
                    return new Category()
                    {
                        ID = id,
                        Name = dataReader.GetString(i_name),
                        ParentCategoryID = !dataReader.IsDBNull(i_parentCategoryID) ? new Nullable<int>(dataReader.GetInt32(i_parentCategoryID)) : null,
                        SortOrder = dataReader.GetDouble(i_sortOrder)
                    };
                }

                throw new IDNotFoundException();
            }
        }
        public static Collection<Category> GetByParentCategoryID(int? parentCategoryID, IDatabase database)
        {
            string query;
            object[] parameters;
            // In SQL, = NULL never matches, so a null parent must be tested with IS NULL and sends
            // no parameters. For example, null gives WHERE ParentCategoryID IS NULL, while 5 gives
            // WHERE ParentCategoryID = ? with 5 bound.
            if (!parentCategoryID.HasValue)
            {
                query = string.Format(Category.SQL_GET_BY_PARENTCATEGORYID, "IS NULL");
                parameters = new object[] { };
            }
            else
            {
                query = string.Format(Category.SQL_GET_BY_PARENTCATEGORYID, "= ?");
                parameters = new object[] { parentCategoryID.Value };
            }

            using (IDataReader dataReader = database.ExecuteReader(query, parameters))
            {
                int i_id = dataReader.GetOrdinal(ID_COLUMN_NAME);
                int i_name = dataReader.GetOrdinal(NAME_COLUMN_NAME);
                int i_sortOrder = dataReader.GetOrdinal(SORTORDER_COLUMN_NAME);

                var categories = new Collection<Category>();

                while (dataReader.Read())
                {
                    // ParentCategoryID is taken from the argument instead of the row, because the
                    // WHERE clause makes them equal. When no rows match, an empty collection is
                    // returned.
                    categories.Add(new Category()
                    {
                        ID = dataReader.GetInt32(i_id),
                        Name = dataReader.GetString(i_name),
                        ParentCategoryID = parentCategoryID,
                        SortOrder = dataReader.GetDouble(i_sortOrder)
                    });
                }
                return categories;
            }
        }
    }
}
