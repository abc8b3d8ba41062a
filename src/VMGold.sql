-- VMGold schema: the tables behind the master-detail screens, run on a new SQLite database file.

CREATE TABLE Area (AreaID INTEGER PRIMARY KEY AUTOINCREMENT, AreaName VARCHAR(100));
CREATE TABLE SubArea (SubAreaID INTEGER PRIMARY KEY AUTOINCREMENT, AreaID INTEGER, SubAreaName VARCHAR(100));
