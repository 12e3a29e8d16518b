using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using Rendatro.Data;
using Xunit;

namespace Rendatro.Tests
{
    public class DataTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "rds-data-" + Guid.NewGuid().ToString("N"));
        readonly DbExecutor db;

        public DataTests()
        {
            Directory.CreateDirectory(folder);
            db = new DbExecutor(SQLiteFactory.Instance, "Data Source=" + Path.Combine(folder, "t.db"));
            db.ExecuteNonQuery("CREATE TABLE item (id INTEGER PRIMARY KEY, name TEXT)");
        }

        public void Dispose()
        {
            SQLiteConnection.ClearAllPools();
            Directory.Delete(folder, true);
        }

        // L4: rows go in through named parameters and come back as a scalar, a reader and a table.
        [Fact]
        public void Executor_RunsParameterizedSqlOnSqlite()
        {
            string p = db.ParametersNamePrefix;
            Assert.True(db.ParametrsRequireNames);
            Assert.Equal(1, db.ExecuteNonQuery("INSERT INTO item (name) VALUES (" + p + "n)", db.CreateParameter(p + "n", "SI")));
            Assert.Equal(1, db.ExecuteNonQuery("INSERT INTO item (name) VALUES (" + p + "n)",
                db.CreateParameter(p + "n", DbType.String, 10, ParameterDirection.Input, true, "name", DataRowVersion.Current, "OT")));

            Assert.Equal(2L, db.ExecuteScalar("SELECT COUNT(*) FROM item"));
            using (var reader = db.ExecuteReader("SELECT name FROM item WHERE id = " + p + "id", db.CreateParameter(p + "id", 2)))
            {
                Assert.True(reader.Read());
                Assert.Equal("OT", reader.GetString(0));
            }
            var table = db.LoadDataTable("SELECT name FROM item ORDER BY id");
            Assert.Equal(new object[] { "SI", "OT" }, new[] { table.Rows[0][0], table.Rows[1][0] });
        }

        // L4: a DataSet loaded by the executor writes its edits back; failures come back inside
        // DBNullable, and a missing connection string stops every connection.
        [Fact]
        public void Executor_UpdatesDataSetAndReportsErrors()
        {
            db.ExecuteNonQuery("INSERT INTO item (name) VALUES ('C1')");
            var table = db.LoadDataSet("SELECT id, name FROM item").Tables[0];
            table.Rows[0]["name"] = "C0";
            table.Rows.Add(null, "S");
            using (var connection = db.CreateConnectionInitialized(false))
                Assert.Equal(2, db.UpdateDataTable(table, "item", connection, db.CreateCommand(), null));
            Assert.Equal("C0,S", db.ExecuteScalar("SELECT group_concat(name) FROM (SELECT name FROM item ORDER BY id)"));

            var failed = db.ExecuteScalarEx("SELECT * FROM missing");
            Assert.True(failed.HasError);
            Assert.False(failed.HasValue);
            Assert.True(db.ExecuteScalarEx("SELECT NULL").IsDBNull);

            Exception error;
            Assert.False(new DbExecutor(SQLiteFactory.Instance).TryConnect(out error));
            Assert.IsType<NullReferenceException>(error);
        }
    }
}
