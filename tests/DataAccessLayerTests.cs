/*
 * Checks XML_DataAccessLayer by round trips through a temporary file: a project data set is
 * filled, saved, loaded into a fresh instance and compared table by table. Further tests cover
 * orphan rows, the shipped configuration catalogue, and missing or malformed files. Each test gets
 * its own file path, which Dispose deletes afterwards. Failures are read from Errors and ErrorList
 * rather than caught as exceptions.
 */
using System;
using System.Data;
using System.IO;
using DataAccessLayer;
using Xunit;

namespace Brarara.Tests
{
    public class DataAccessLayerTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so the Guid name keeps tests from sharing a
        /// file.
        /// </summary>
        private readonly string _File = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ztart");

        public void Dispose()
        {
            File.Delete(_File);
        }

        [Fact]
        public void SavedProjectLoadsBackWithTheSameRows()
        {
            XML_DataAccessLayer dal = new XML_DataAccessLayer();
            ProjectDataSet ds = dal.ProjectDS;
            DateTime date = new DateTime(2020, 1, 2, 3, 4, 5);

            // Project ID is never set; the FindByID(1) check further down relies on the table
            // giving this first row the ID 1.
            ProjectDataSet.ProjectRow project = ds.Project.NewProjectRow();
            project.Name = "P"; project.GUID = Guid.NewGuid().ToString(); project.Schema = 3; project.BinarySchema = 12;
            project.Version = "1.0"; project.Create_Date = date; project.Last_Edit_Date = date;
            project.ConfigurationXML = "<nano><Base ID=\"9800000\"/></nano>";
            ds.Project.Rows.Add(project);
            ds.SubType.Rows.Add(1, "User");
            ds.DataType.Rows.Add(1, 0, "I", "Input");
            ProjectDataSet.DataItemRow item = ds.DataItem.NewDataItemRow();
            item.DataType_ID = 1; item.Logical_ID = "I-001"; item.Tag_Name = "Start";
            ds.DataItem.AddDataItemRow(item);
            // Rows.Add takes values in column order; null leaves the first column to the table,
            // and 1L is the project ID that the Select on Project_ID=1 later finds.
            ds.FlowChart.Rows.Add(null, 1L, "Main", 0, 0, 0, 1, date, date, date, "100%", false);
            ds.Block.Rows.Add(null, 1L, 3, 0, 0, 0, 1, "", "", "", "", "");
            ds.MessageField.Rows.Add(null, 1L, -1, "0");

            dal.Save(_File);
            // The joined ErrorList is the assert message, so a failed save shows its errors.
            Assert.False(dal.Errors, string.Join("\n", dal.ErrorList));

            XML_DataAccessLayer loaded = new XML_DataAccessLayer();
            loaded.Load(_File);
            Assert.False(loaded.Errors, string.Join("\n", loaded.ErrorList));
            // Rows are compared in order through ItemArray, so the load must keep both row order
            // and every value, dates included.
            foreach (DataTable table in ds.Tables)
            {
                DataTable other = loaded.ProjectDS.Tables[table.TableName];
                Assert.Equal(table.Rows.Count, other.Rows.Count);
                for (int i = 0; i < table.Rows.Count; i++)
                    Assert.Equal(table.Rows[i].ItemArray, other.Rows[i].ItemArray);
            }

            // The ID the project looks for, the typed Select cast and the defaults of unset columns.
            Assert.Equal(1L, (Int64)loaded.ProjectDS.Project.FindByID(1)["ID"]);
            ProjectDataSet.FlowChartRow[] charts = (ProjectDataSet.FlowChartRow[])loaded.ProjectDS.FlowChart.Select("Project_ID=1");
            Assert.Equal("Main", charts[0].Name);
            ProjectDataSet.DataItemRow loadedItem = (ProjectDataSet.DataItemRow)loaded.ProjectDS.DataItem.Rows.Find(1L);
            // Columns 9 and 8 were never set; the unboxing casts throw unless they come back as a
            // uint and a long, and both must hold their default 0.
            Assert.Equal(0u, (uint)loadedItem[9]);
            Assert.Equal(0L, (long)loadedItem[8]);

            // New rows are numbered after the loaded ones.
            ProjectDataSet.DataItemRow next = loaded.ProjectDS.DataItem.NewDataItemRow();
            next.DataType_ID = 1; next.Logical_ID = "I-002"; next.Tag_Name = "Stop";
            loaded.ProjectDS.DataItem.AddDataItemRow(next);
            // With one loaded DataItem of ID 1, the next added row must receive 2.
            Assert.Equal(2L, (long)next["ID"]);
        }

        [Fact]
        public void OrphanRowsLoadAndCloneKeepsTheSchema()
        {
            XML_DataAccessLayer dal = new XML_DataAccessLayer();
            dal.ProjectDS.Connector.Rows.Add(null, 7L);
            // The point names connector 99, which does not exist, so loading must accept rows
            // whose parent is missing.
            dal.ProjectDS.Point.Rows.Add(null, 99L, 0, 1, 1, 0, 0);
            dal.Save(_File);

            XML_DataAccessLayer loaded = new XML_DataAccessLayer();
            loaded.Load(_File);
            Assert.False(loaded.Errors, string.Join("\n", loaded.ErrorList));
            foreach (ProjectDataSet.PointRow point in loaded.ProjectDS.Point)
                Assert.Null(loaded.ProjectDS.Connector.FindByID(point.Connector_ID));

            // Clone copies the schema without rows, so the added row lands in a table with exactly
            // the two SubType columns.
            DataTable clone = loaded.ProjectDS.SubType.Clone();
            clone.Rows.Add(1, "User");
            Assert.Equal(new[] { "ID", "Description" }, new[] { clone.Columns[0].ColumnName, clone.Columns[1].ColumnName });
            Assert.Equal(2, clone.Columns.Count);
        }

        [Fact]
        public void ShippedCatalogueHoldsTheModuleRows()
        {
            XML_DataAccessLayer dal = new XML_DataAccessLayer();
            dal.LoadConfigurations(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "fpConfigurations.xml"));
            Assert.False(dal.Errors, string.Join("\n", dal.ErrorList));

            ConfigurationDataSet.BrararaModuleRow[] bases =
                (ConfigurationDataSet.BrararaModuleRow[])dal.ConfigurationDS.BrararaModule.Select("TypeID=0 AND HardwareID=9800000");
            Assert.Single(bases);
            Assert.Equal(9800000u, bases[0].HardwareID);
            Assert.True(bases[0].FlagCount > 0);
            Assert.Equal("", bases[0].Modbus);
            Assert.Single(dal.ConfigurationDS.BrararaModule.Select("TypeID=3 AND HardwareID=2"));
            Assert.Empty(dal.ConfigurationDS.DataItem.Select("HardwareID=9800000 AND Type=1 AND Index=0 AND SystemDI=True"));
        }

        [Fact]
        public void MissingOrBrokenFilesAreReportedNotThrown()
        {
            XML_DataAccessLayer dal = new XML_DataAccessLayer();
            dal.Load(_File);
            Assert.True(dal.Errors);

            // A truncated document; Single shows the earlier missing-file error was dropped, so
            // each Load starts a fresh ErrorList.
            File.WriteAllText(_File, "<ProjectDataSet><Project>");
            dal.Load(_File);
            Assert.Single(dal.ErrorList);

            dal.LoadConfigurations(_File + ".en.xml");
            Assert.True(dal.Errors);
            // A failed configuration load leaves ConfigurationDS null rather than an empty set.
            Assert.Null(dal.ConfigurationDS);
        }
    }
}
