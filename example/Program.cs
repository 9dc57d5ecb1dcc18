/*
 * Prints every category with its linked variables, then every state with the locations under it,
 * all read through one Database opened from the path given on the command line. Categories are
 * printed by a recursive walk that starts from the top level (parent null) and indents each deeper
 * level by two more spaces. Locations are found by type for the states, then by parent location ID
 * for each state's children.
 */
using System;

using ZENVAFEN.Core;
using ZENVAFEN.VALRILOR.Model.Objects;

namespace Example
{
    /// <summary>
    /// Prints the category tree with its variables, then the states with their counties.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Exactly one argument, the SQLite file path, is accepted; anything else prints the
            // usage line and exits with code 2.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- <path of a SQLite database>");
                return 2;
            }
            var database = new Database("Data Source=" + args[0]);

            // A null parent ID selects the top-level categories, as the model tests show for the
            // seeded rows.
            PrintCategories(null, "", database);

            foreach (Location state in Location.GetByEnumeratedLocationType(EnumeratedLocationType.State, database))
            {
                Console.WriteLine("{0} ({1})", state.Name, state.FIPS);
                foreach (Location county in Location.GetByParentLocationID(state.ID, database))
                {
                    // The type name is printed for each child, since the loop takes every location
                    // whose parent is the state.
                    Console.WriteLine("  {0} ({1}, {2})", county.Name, county.FIPS, county.LocationType.Name);
                }
            }
            return 0;
        }

        private static void PrintCategories(int? parentCategoryID, string indent, Database database)
        {
            foreach (Category category in Category.GetByParentCategoryID(parentCategoryID, database))
            {
                Console.WriteLine("{0}{1}", indent, category.Name);
                foreach (CategoryVariable categoryVariable in CategoryVariable.GetByCategoryID(category.ID, database))
                {
                    Variable variable = categoryVariable.Variable;
                    Console.WriteLine("{0}  - {1}: {2} [{3}]", indent, variable.ColumnName, variable.Description, variable.VariableTable.Name);
                }
                // Recursion stops on its own once a category has no children, because the loop
                // body then never runs.
                PrintCategories(category.ID, indent + "  ", database);
            }
        }
    }
}
