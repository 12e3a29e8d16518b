/*
 * Runs DbExecutor against a SQLite file in a fresh temporary folder for each test; the constructor
 * creates one item table and Dispose removes the folder. The tests cover named-parameter commands
 * and their results, DataSet edits written back, errors returned inside DBNullable instead of
 * thrown, a connection closing after a reader fails, and DbFactory's connection strings.
 * TrackingExecutor subclasses DbExecutor only to watch the state of each connection it creates.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using Rendatro.Data;
using Xunit;

namespace Rendatro.Tests
{
    public class DataTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder and
        /// database.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "rds-data-" + Guid.NewGuid().ToString("N"));
        readonly DbExecutor db;

        public DataTests()
        {
            Directory.CreateDirectory(folder);
            db = new DbExecutor(SQLiteFactory.Instance, "Data Source=" + Path.Combine(folder, "t.db"));
            db.ExecuteNonQuery("CREATE TABLE item (id INTEGER PRIMARY KEY, name TEXT)");
        }

        class TrackingExecutor : DbExecutor
        {
            public bool Closed;
            public TrackingExecutor(string connectionString) : base(SQLiteFactory.Instance, connectionString) { }
            public override DbConnection CreateConnectionInitialized(bool open)
            {
                // Records whether the latest state change of each created connection was to
                // Closed.
                var connection = base.CreateConnectionInitialized(open);
                connection.StateChange += (s, e) => Closed = e.CurrentState == ConnectionState.Closed;
                return connection;
            }
        }

        public void Dispose()
        {
            // Releases pooled SQLite connections, which would otherwise keep t.db open and make
            // the folder deletion fail.
            SQLiteConnection.ClearAllPools();
            Directory.Delete(folder, true);
        }

        // Rows go in through named parameters and come back as a scalar, a reader and a table.
        [Fact]
        public void Executor_RunsParameterizedSqlOnSqlite()
        {
            // Parameter names are built from the executor's own prefix, since the executor reports
            // that names are required.
            string p = db.ParametersNamePrefix;
            Assert.True(db.ParametrsRequireNames);
            Assert.Equal(1, db.ExecuteNonQuery("INSERT INTO item (name) VALUES (" + p + "n)", db.CreateParameter(p + "n", "SI")));
            Assert.Equal(1, db.ExecuteNonQuery("INSERT INTO item (name) VALUES (" + p + "n)",
                db.CreateParameter(p + "n", DbType.String, 10, ParameterDirection.Input, true, "name", DataRowVersion.Current, "OT")));

            // SQLite returns COUNT(*) as a 64-bit integer, hence 2L.
            Assert.Equal(2L, db.ExecuteScalar("SELECT COUNT(*) FROM item"));
            using (var reader = db.ExecuteReader("SELECT name FROM item WHERE id = " + p + "id", db.CreateParameter(p + "id", 2)))
            {
                Assert.True(reader.Read());
                Assert.Equal("OT", reader.GetString(0));
            }
            var table = db.LoadDataTable("SELECT name FROM item ORDER BY id");
            Assert.Equal(new object[] { "SI", "OT" }, new[] { table.Rows[0][0], table.Rows[1][0] });
        }

        // A DataSet loaded by the executor writes its edits back; failures come back inside
        // DBNullable, a reader that fails closes its connection, and a missing connection string
        // stops every connection.
        [Fact]
        public void Executor_UpdatesDataSetAndReportsErrors()
        {
            db.ExecuteNonQuery("INSERT INTO item (name) VALUES ('C1')");
            var table = db.LoadDataSet("SELECT id, name FROM item").Tables[0];
            table.Rows[0]["name"] = "C0";
            // A null id lets SQLite assign the next rowid.
            table.Rows.Add(null, "S");
            using (var connection = db.CreateConnectionInitialized(false))
                Assert.Equal(2, db.UpdateDataTable(table, "item", connection, db.CreateCommand(), null));
            Assert.Equal("C0,S", db.ExecuteScalar("SELECT group_concat(name) FROM (SELECT name FROM item ORDER BY id)"));

            // The failure comes back with HasError set instead of being thrown.
            var failed = db.ExecuteScalarEx("SELECT * FROM missing");
            Assert.True(failed.HasError);
            Assert.False(failed.HasValue);
            Assert.True(db.ExecuteScalarEx("SELECT NULL").IsDBNull);
            var tracking = new TrackingExecutor(db.ConnectionString);
            // The reader throws on the missing table, yet the connection it opened ends up closed.
            Assert.ThrowsAny<DbException>(() => tracking.ExecuteReader("SELECT * FROM missing"));
            Assert.True(tracking.Closed);

            Exception error;
            // With no connection string, TryConnect reports false and passes the
            // NullReferenceException back through out.
            Assert.False(new DbExecutor(SQLiteFactory.Instance).TryConnect(out error));
            Assert.IsType<NullReferenceException>(error);
        }

        // A built connection string reads as before for plain values and keeps a password
        // with ';' in its own value.
        [Fact]
        public void BuildConnectionString_KeepsEachValue()
        {
            var plain = new DbConnectionStringBuilder { ConnectionString = DbFactory.BuildConnectionString("srv", "rds", "op", "pw", 15) };
            Assert.True(plain.EquivalentTo(new DbConnectionStringBuilder { ConnectionString = "Server=srv;Database=rds;User ID=op;Password=pw;Connection Timeout=15;" }));
            // A password that contains ';' stays a single value, which leaves five keys.
            var kept = new DbConnectionStringBuilder { ConnectionString = DbFactory.BuildConnectionString("srv", "rds", "op", "p;w", 15) };
            Assert.Equal("p;w", kept["Password"]);
            Assert.Equal(5, kept.Count);
        }
    }
}
