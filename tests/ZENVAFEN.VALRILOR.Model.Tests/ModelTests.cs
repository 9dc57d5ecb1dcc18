/*
 * These xUnit tests check the model's lookups against the one seeded database in TestDatabase, so
 * every expected value traces back to a row inserted there. Results whose order is not part of a
 * method's contract are sorted before comparing. The last test loads a second, collectible copy of
 * the model assembly so that the Location and LocationType caches start empty. It calls that copy
 * through reflection and checks that a first load that fails does not stop a later load.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

using Xunit;
using ZENVAFEN.VALRILOR.Model.Exceptions;
using ZENVAFEN.VALRILOR.Model.Objects;

namespace ZENVAFEN.VALRILOR.Model.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// All instances share the same static database, so no test may change its rows.
        /// </summary>
        private readonly ZENVAFEN.Core.Database _database = TestDatabase.Database;

        [Fact]
        public void CategoryTreeGivesTopLevelForNullAndChildrenForAnID()
        {
            // Population (1) and Income (2) are the seeded categories with a null
            // ParentCategoryID.
            Assert.Equal(new[] { "Income", "Population" },
                Category.GetByParentCategoryID(null, _database).Select(category => category.Name).OrderBy(name => name));

            // Age (ID 3) is the only seeded row whose parent is 1.
            Category child = Assert.Single(Category.GetByParentCategoryID(1, _database));
            Assert.Equal(("Age", 1), (child.Name, child.ParentCategoryID));

            Category category = Category.GetByID(3, _database);
            // The seeded SortOrder of 2.5 must come back unrounded.
            Assert.Equal(("Age", 1, 2.5), (category.Name, category.ParentCategoryID, category.SortOrder));
            Assert.Null(Category.GetByID(1, _database).ParentCategoryID);
        }

        [Fact]
        public void MissingIDsThrowIDNotFoundException()
        {
            Assert.Throws<IDNotFoundException>(() => Category.GetByID(99, _database));
            Assert.Throws<IDNotFoundException>(() => Variable.GetByID(99, _database));
            Assert.Throws<IDNotFoundException>(() => VariableTable.GetByID(99, _database));
            // For a category ID with no row, GetByCategoryID throws rather than giving an empty
            // result.
            Assert.Throws<IDNotFoundException>(() => CategoryVariable.GetByCategoryID(99, _database));
        }

        [Fact]
        public void CategoryVariablesCarryTheirCategoryVariableAndTable()
        {
            // Category 1 has link 1 to variable 1002 (POP) and link 2 to 1001 (FIPS), so ordering
            // by link ID puts POP first.
            var links = CategoryVariable.GetByCategoryID(1, _database).OrderBy(link => link.ID).ToList();

            Assert.Equal(new[] { ("POP", "Census"), ("FIPS", "Census") },
                links.Select(link => (link.Variable.ColumnName, link.Variable.VariableTable.Name)));
            Assert.All(links, link => Assert.Equal("Population", link.Category.Name));
        }

        [Fact]
        public void VariableByIDReadsItsColumnsAndTable()
        {
            // Row 1002 gives ShortName POP as ColumnName, LongName as Description, HelpID 10 and
            // SortKey 1, and VariableTableID 1 resolves to Census.
            Variable variable = Variable.GetByID(1002, _database);
            Assert.Equal(("POP", "Total population", (short?) 10, (int?) 1, "Census"),
                (variable.ColumnName, variable.Description, variable.HelpID, variable.SortKey, variable.VariableTable.Name));

            // The seeded row this ID names has null HelpID and SortKey, and these must stay null
            // rather than become zero.
            Variable withNulls = Variable.GetByID(Variable.FIPS_VARIABLE_ID, _database);
            Assert.Equal(((short?) null, (int?) null), (withNulls.HelpID, withNulls.SortKey));
        }

        [Fact]
        public void VariablesByIDSetEachCarryTheirTable()
        {
            var variables = Variable.GetByIDSet(new HashSet<int> { 1002, 1003 }, _database);

            // Each variable resolves its own table: 1003 lies in table 2 and 1002 in table 1.
            // Sorting the tuples puts MEDINC before POP.
            Assert.Equal(new[] { ("MEDINC", "Income estimates"), ("POP", "Census") },
                variables.Select(variable => (variable.ColumnName, variable.VariableTable.Name)).OrderBy(pair => pair));
        }

        [Fact]
        public void VariableTablesByIDAndIDSetSkipMissingIDs()
        {
            Assert.Equal("Income estimates", VariableTable.GetByID(2, _database).Name);

            // Unlike GetByID, the set lookup drops ID 99, which has no row, instead of throwing.
            Assert.Equal(new[] { 1, 2 },
                VariableTable.GetByIDSet(new HashSet<int> { 1, 2, 99 }, _database).Select(table => table.ID).OrderBy(id => id));
        }

        [Fact]
        public void EmptyIDSetsGiveEmptyCollections()
        {
            Assert.Empty(Variable.GetByIDSet(new HashSet<int>(), _database));
            Assert.Empty(VariableTable.GetByIDSet(new HashSet<int>(), _database));
        }

        [Fact]
        public void LocationsAreFoundByTypeParentIDSetAndTypeIDSet()
        {
            // Only row 2 (Oregon) has LocationTypeID 4.
            Location state = Assert.Single(Location.GetByEnumeratedLocationType(EnumeratedLocationType.State, _database));
            Assert.Equal(("Oregon", "41", true, "State"), (state.Name, state.FIPS, state.IsState, state.LocationType.Name));

            // Benton (row 3) is the only location whose parent is 2.
            Location county = Assert.Single(Location.GetByParentLocationID(state.ID, _database));
            Assert.Equal(("41003", "County"), (county.FIPS, county.LocationType.Name));

            // Rows 1 (the nation) and 4 (San Juan) are seeded with a null parent.
            Assert.Equal(new[] { 1, 4 },
                Location.GetByParentLocationID(null, _database).Select(location => location.ID).OrderBy(id => id));
            Assert.Equal(new[] { 2, 3 },
                Location.GetByIDSet(new HashSet<int> { 2, 3, 99 }, _database).Select(location => location.ID).OrderBy(id => id));
            // Type IDs 5 and 7 pick out Benton and San Juan, one location each.
            Assert.Equal(new[] { "County", "Territory city" },
                Location.GetByLocationTypeIDSet(new HashSet<int> { 5, 7 }, _database)
                    .Select(location => location.LocationType.Name).OrderBy(name => name));
        }

        [Fact]
        public void LocationNameComesFromCountyNameOnlyForCountyAndTerritoryCity()
        {
            // Benton and San Juan take their [Cnty Name]. The nation and Oregon have an empty
            // [Cnty Name], and the expected names match their [State Name].
            Assert.Equal(new[] { "United States", "Oregon", "Benton", "San Juan" },
                Location.GetByIDSet(new HashSet<int> { 1, 2, 3, 4 }, _database)
                    .OrderBy(location => location.ID).Select(location => location.Name));
        }

        [Fact]
        public void LocationTypesAreFoundAllByIDSetAndByEnumeratedType()
        {
            Assert.Equal(new[] { 1, 4, 5, 7 }, LocationType.Get(_database).Select(type => type.ID).OrderBy(id => id));
            Assert.Equal(new[] { "Nation", "State" },
                LocationType.GetByIDSet(new HashSet<int> { 1, 4 }, _database).Select(type => type.Name).OrderBy(name => name));
            Assert.Equal("County", LocationType.GetByEnumeratedLocationType(EnumeratedLocationType.County, _database).Name);
        }

        [Fact]
        public void OnlyCountyAndTerritoryCityAreBottomLevel()
        {
            // Ordered by ID 1, 4, 5 and 7: Nation and State are not bottom level, while County and
            // Territory city are.
            Assert.Equal(new[] { false, false, true, true },
                LocationType.Get(_database).OrderBy(type => type.ID).Select(type => type.IsBottomLevel));
        }

        [Fact]
        public void LocationAndLocationTypeCachesLoadAgainAfterAFailedFirstLoad()
        {
            // A fresh copy of the model starts with empty caches, whatever the other tests loaded.
            Assembly model = new AssemblyLoadContext(null, true).LoadFromAssemblyPath(typeof(Location).Assembly.Location);
            // The type is looked up by full name in the loaded copy, and its static method is
            // invoked with a null target. The result is treated as a sequence of objects.
            IEnumerable<object> Call(string type, string method, params object[] arguments) =>
                (IEnumerable<object>) model.GetType("ZENVAFEN.VALRILOR.Model.Objects." + type).GetMethod(method).Invoke(null, arguments);
            // No tables, so the first load fails.
            var emptyDatabase = new ZENVAFEN.Core.Database("Data Source=:memory:");

            // Reflection wraps the exception thrown by the failing query in
            // TargetInvocationException.
            Assert.Throws<TargetInvocationException>(() => Call("LocationType", "Get", emptyDatabase));
            // All four types come back on the next call, so the failed load left nothing cached
            // that would block a later load.
            Assert.Equal(4, Call("LocationType", "Get", _database).Count());

            // The failed location load is followed by the same check: a later call with the seeded
            // database must return both rows.
            Assert.Throws<TargetInvocationException>(() => Call("Location", "GetByIDSet", new HashSet<int> { 2, 3 }, emptyDatabase));
            Assert.Equal(2, Call("Location", "GetByIDSet", new HashSet<int> { 2, 3 }, _database).Count());
        }
    }
}
