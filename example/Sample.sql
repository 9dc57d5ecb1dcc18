-- A few sample rows, loaded after src/Schema.sql.

INSERT INTO LocationType (ID, Name, SortOrder) VALUES
	(1, 'Nation', 1), (2, 'Nation with territories', 2), (3, 'Region', 3), (4, 'State', 4),
	(5, 'County', 5), (6, 'Territory', 6), (7, 'Territory city', 7);

INSERT INTO CntyStInfo ([ID], [FIPS], [LocationTypeID], [ParentCntyStInfoID], [SortOrder],
	[Cnty Name w/State Abbr], [State Name], [State Abbr], [Cnty Name], [State?]) VALUES
	(1, '00', 1, NULL, 1, '', 'United States', 'US', '', 0),
	(2, '41', 4, 1, 2, '', 'Oregon', 'OR', '', 1),
	(3, '41003', 5, 2, 3, 'Benton, OR', 'Oregon', 'OR', 'Benton', 0),
	(4, '41039', 5, 2, 4, 'Lane, OR', 'Oregon', 'OR', 'Lane', 0),
	(5, '53', 4, 1, 5, '', 'Washington', 'WA', '', 1),
	(6, '53033', 5, 5, 6, 'King, WA', 'Washington', 'WA', 'King', 0);

INSERT INTO Category (ID, Name, ParentCategoryID, SortOrder) VALUES
	(1, 'Population', NULL, 1), (2, 'Income', NULL, 2), (3, 'Age', 1, 1);

INSERT INTO VariableTable (ID, Name) VALUES (1, 'Census'), (2, 'Income estimates');

INSERT INTO VarDescBack (ID, ShortName, LongName, VariableTableID, HelpID, SortKey) VALUES
	(1001, 'FIPS', 'FIPS code', 1, NULL, NULL),
	(1002, 'POP', 'Total population', 1, 10, 1),
	(1003, 'MEDAGE', 'Median age', 1, NULL, 2),
	(1004, 'MEDINC', 'Median household income', 2, 20, 1);

INSERT INTO Category_VarDescBack (ID, CategoryID, VarDescBackID, SortOrder) VALUES
	(1, 1, 1002, 1), (2, 3, 1003, 1), (3, 2, 1004, 1);
