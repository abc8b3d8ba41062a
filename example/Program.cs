/*
 * Runs one round trip against a fresh database file: build the schema, fill a new area row and two
 * sub-area rows, save them together, then print the area list and reload the saved area by its
 * key.
 */
using System;
using System.Data;
using System.IO;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.BusinessLogic.VMGold;

// Makes a new database file from the schema, saves an area with two sub-areas through AreaBL and
// reads them back.
string databaseFileName = Path.Combine(Path.GetTempPath(), "vmgold-example.db");
// File.Delete does nothing when the file is missing, so each run starts from an empty database.
File.Delete(databaseFileName);
DataLib dataLib = new DataLib("Data Source=" + databaseFileName);
// The schema must exist before AreaBL reads or writes any table.
dataLib.ExecuteScript(Path.Combine(AppContext.BaseDirectory, "VMGold.sql"));

AreaBL areaBL = new AreaBL(dataLib);
DataRow areaRow = areaBL.GetMasterRow();
DataSet subAreaData = areaBL.GetDetailData();
areaRow["AreaName"] = "North";
subAreaData.Tables["SubArea"].Rows.Add(null, null, "Hill Road");
subAreaData.Tables["SubArea"].Rows.Add(null, null, "Lake Side");
areaBL.SaveMasterDetail(areaRow, subAreaData);

Console.WriteLine("Areas:");
foreach (DataRow keyRow in areaBL.GetMasterKeyData("AreaName").Rows)
{
    Console.WriteLine("  " + keyRow["AreaID"] + " " + keyRow["AreaName"]);
}

// This reads AreaID from the same row object, so it relies on the save having written the new key
// back into areaRow.
DataSet savedData = areaBL.GetDetailData(areaRow["AreaID"]);
Console.WriteLine("Area " + savedData.Tables["Area"].Rows[0]["AreaName"] + ", sub-areas:");
foreach (DataRow subAreaRow in savedData.Tables["SubArea"].Rows)
{
    Console.WriteLine("  " + subAreaRow["SubAreaID"] + " " + subAreaRow["SubAreaName"]);
}
