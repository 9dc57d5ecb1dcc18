/*
 * Builds the one SQLite database that all model tests share, in a temporary file that is deleted
 * when the process exits. The schema script is copied beside the test assembly and runs first.
 * Insert then adds fixed rows to six tables, one parameterised INSERT per row. Because the static
 * field is set from Create, this work happens only once per test run.
 */
using System;
using System.IO;
using System.Linq;

using Xunit;
using ZENVAFEN.Core;

// Every test reads through the one shared connection, which is not made for parallel use.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZENVAFEN.VALRILOR.Model.Tests
{
    /// <summary>
    /// One SQLite database in a temporary file, built once from src/Schema.sql with a few rows.
    /// Location and LocationType cache the first database they see, so every test shares it.
    /// </summary>
    public static class TestDatabase
    {
        /// <summary>
        /// The static initialiser runs Create once, on first use of TestDatabase.
        /// </summary>
        public static readonly Database Database = Create();

        private static Database Create()
        {
            string path = Path.GetTempFileName();
            // The file is deleted at process exit because the shared connection stays open for as
            // long as any test may run.
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => File.Delete(path);
            var database = new Database("Data Source=" + path);
            // The whole schema script goes through as one command. The reader is disposed at once,
            // since only the tables it creates are needed.
            database.ExecuteReader(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Schema.sql"))).Dispose();

            Insert(database, "LocationType", "ID, Name, SortOrder",
                new object[] { 1, "Nation", 1 }, new object[] { 4, "State", 4 },
                new object[] { 5, "County", 5 }, new object[] { 7, "Territory city", 7 });
            // The column names are bracketed because some contain spaces, a slash or a question
            // mark.
            Insert(database, "CntyStInfo", "[ID], [FIPS], [LocationTypeID], [ParentCntyStInfoID], [SortOrder], " +
                "[Cnty Name w/State Abbr], [State Name], [State Abbr], [Cnty Name], [State?]",
                new object[] { 1, "00", 1, null, 1, "", "United States", "US", "", false },
                new object[] { 2, "41", 4, 1, 2, "", "Oregon", "OR", "", true },
                new object[] { 3, "41003", 5, 2, 3, "Benton, OR", "Oregon", "OR", "Benton", false },
                new object[] { 4, "72127", 7, null, 4, "San Juan, PR", "Puerto Rico", "PR", "San Juan", false });
            Insert(database, "Category", "ID, Name, ParentCategoryID, SortOrder",
                new object[] { 1, "Population", null, 1 }, new object[] { 2, "Income", null, 2 },
                new object[] { 3, "Age", 1, 2.5 });
            Insert(database, "VariableTable", "ID, Name",
                new object[] { 1, "Census" }, new object[] { 2, "Income estimates" });
            Insert(database, "VarDescBack", "ID, ShortName, LongName, VariableTableID, HelpID, SortKey",
                new object[] { 1001, "FIPS", "FIPS code", 1, null, null },
                new object[] { 1002, "POP", "Total population", 1, 10, 1 },
                new object[] { 1003, "MEDINC", "Median household income", 2, null, null });
            // Category 1 links to variables 1002 and 1001, and category 2 links to 1003. Age has
            // no links.
            Insert(database, "Category_VarDescBack", "ID, CategoryID, VarDescBackID, SortOrder",
                new object[] { 1, 1, 1002, 1 }, new object[] { 2, 1, 1001, 2 }, new object[] { 3, 2, 1003, 1 });
            return database;
        }

        private static void Insert(Database database, string table, string columns, params object[][] rows)
        {
            // One "?" is made per comma-separated column, so "ID, Name" gives "?, ?". Each row
            // must therefore hold exactly as many values as there are columns.
            string placeholders = string.Join(", ", columns.Split(',').Select(column => "?"));
            foreach (object[] row in rows)
            {
                // Row values are bound by position to the placeholders. The table and column names
                // are joined straight into the SQL text.
                database.ExecuteReader("INSERT INTO " + table + " (" + columns + ") VALUES (" + placeholders + ")", row).Dispose();
            }
        }
    }
}
