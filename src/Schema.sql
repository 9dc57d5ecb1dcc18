-- SQLite schema of the tables that the model reads, with the columns that its queries name.

CREATE TABLE LocationType (
	ID INTEGER PRIMARY KEY,
	Name TEXT NOT NULL,
	SortOrder REAL NOT NULL
);

CREATE TABLE CntyStInfo (
	[ID] INTEGER PRIMARY KEY,
	[FIPS] TEXT NOT NULL,
	[LocationTypeID] INTEGER NOT NULL REFERENCES LocationType (ID),
	[ParentCntyStInfoID] INTEGER REFERENCES CntyStInfo (ID),
	[SortOrder] REAL NOT NULL,
	[Cnty Name w/State Abbr] TEXT NOT NULL,
	[State Name] TEXT NOT NULL,
	[State Abbr] TEXT NOT NULL,
	[Cnty Name] TEXT NOT NULL,
	[State?] BIT NOT NULL
);

CREATE TABLE Category (
	ID INTEGER PRIMARY KEY,
	Name TEXT NOT NULL,
	ParentCategoryID INTEGER REFERENCES Category (ID),
	SortOrder REAL NOT NULL
);

CREATE TABLE VariableTable (
	ID INTEGER PRIMARY KEY,
	Name TEXT NOT NULL
);

CREATE TABLE VarDescBack (
	ID INTEGER PRIMARY KEY,
	ShortName TEXT NOT NULL,
	LongName TEXT NOT NULL,
	VariableTableID INTEGER NOT NULL REFERENCES VariableTable (ID),
	HelpID SMALLINT,
	SortKey INTEGER
);

CREATE TABLE Category_VarDescBack (
	ID INTEGER PRIMARY KEY,
	CategoryID INTEGER NOT NULL REFERENCES Category (ID),
	VarDescBackID INTEGER NOT NULL REFERENCES VarDescBack (ID),
	SortOrder REAL NOT NULL
);
