/*
 * Runs SQL against a connection string held by the instance, building commands, connections,
 * parameters and adapters through the DbFactory base for the given DbProviderFactory. Every call
 * makes its own connection through CreateConnectionInitialized, which can also attach it to the
 * command and open it. Scalar and non-query calls dispose that connection before they return.
 * Reader calls hand it to the returned reader through CommandBehavior.CloseConnection. The
 * DataTable loaders close their reader after DataTable.Load, which closes the connection too.
 * LoadDataSet and UpdateDataTable go through a DbDataAdapter, and the Ex scalar variants return
 * DBNullable values built from the result or, in most of them, from a caught exception.
 */
using System;
using System.Data;
using System.Data.Common;

namespace Rendatro.Data
{
    /// <summary>
    /// Database manipulator
    /// </summary>
    public class DbExecutor : Rendatro.Data.DbFactory
    {
        /// <summary>
        /// Null until the second constructor or the ConnectionString setter fills it;
        /// CreateConnectionInitialized refuses to connect while it is empty.
        /// </summary>
        string _connectionString = null;

        /// <summary>
        /// Leaves ConnectionString null, so it must be set through the property before any call
        /// that connects.
        /// </summary>
        public DbExecutor(DbProviderFactory provider)
            : base(provider)
        {
            ;
        }

        public DbExecutor(DbProviderFactory provider, string connectionString)
            : base(provider)
        {
            this.ConnectionString = connectionString;
        }

        /// <summary>
        /// Virtual so a subclass can supply the string, but CreateConnectionInitialized checks the
        /// field and only passes the property's value to CreateConnection.
        /// </summary>
        public virtual string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value; }
        }

        /// <summary>
        /// Probes the configuration by opening a connection and disposing it at once; any
        /// exception, the missing-connection-string one included, comes back in errorResult with
        /// false instead of being thrown.
        /// </summary>
        public virtual bool TryConnect(out Exception errorResult)
        {
            errorResult = null;

            try
            {
                using (CreateConnectionInitialized(true))
                    return true;
            }
            catch (Exception ex)
            {
                errorResult = ex;
                return false;
            }
        }

        /// <summary>
        /// Creates a provider connection from ConnectionString and opens it only when open is true;
        /// the caller owns the returned connection and must dispose it.
        /// </summary>
        public virtual DbConnection CreateConnectionInitialized(bool open)
        {
            if (_connectionString.IsNullOrEmpty())
                throw new NullReferenceException("ConnectionString is null.");

            DbConnection conn = this.CreateConnection(this.ConnectionString);
            if (open)
                conn.Open();

            return conn;
        }

        /// <summary>
        /// Works like the one-argument form but also assigns the new connection to commandToApply,
        /// so the command can run without further setup; a null command is rejected before any
        /// connection is made.
        /// </summary>
        public virtual DbConnection CreateConnectionInitialized(bool open, DbCommand commandToApply)
        {
            if (commandToApply.IsNull())
                throw new ArgumentNullException("commandToApply");

            DbConnection conn = this.CreateConnectionInitialized(open);

            if (!commandToApply.IsNull()) commandToApply.Connection = conn;

            return conn;
        }

        //User should be care to closing the connection
        protected virtual DbDataReader ExecuteReaderInternal(DbCommand command, CommandBehavior behavior)
        {
            if (command.IsNull()) throw new ArgumentNullException("command");

            // Opens a fresh connection bound to the command; every public overload passes
            // CommandBehavior.CloseConnection, so closing the returned reader closes this
            // connection as well.
            DbConnection connection = this.CreateConnectionInitialized(true, command);

            //here the reader closed will close the command and connection.
            // No reader owns the connection when the command fails, so it is closed here.
            try { return command.ExecuteReader(behavior); }
            catch { connection.Dispose(); throw; }
        }

        public virtual DbDataReader ExecuteReader(string cmdText)
        {
            DbCommand command = CreateCommand(cmdText);
            return this.ExecuteReaderInternal(command, CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// The args are formatted into the SQL text with string.Format, not bound as parameters:
        /// ("SELECT * FROM T WHERE Id={0}", 7) runs "SELECT * FROM T WHERE Id=7".
        /// </summary>
        public virtual DbDataReader ExecuteReaderFormat(string formatSQL, params object[] args)
        {
            string cmdText = string.Format(formatSQL, args);

            DbCommand command = CreateCommand(cmdText);
            return this.ExecuteReaderInternal(command, CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Parameters go to CreateCommand with CommandType.Text; the next overload lets the caller
        /// choose another type, such as a stored procedure.
        /// </summary>
        public virtual DbDataReader ExecuteReader(string cmdText, params DbParameter[] dbParameters)
        {
            DbCommand command = CreateCommand(cmdText, CommandType.Text, dbParameters);
            return this.ExecuteReaderInternal(command, CommandBehavior.CloseConnection);
        }

        public virtual DbDataReader ExecuteReader(string cmdText, CommandType cmdType, params DbParameter[] dbParameters)
        {
            DbCommand command = CreateCommand(cmdText, cmdType, dbParameters);
            return this.ExecuteReaderInternal(command, CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Hands the open reader to the callback and returns when the callback returns; closing the
        /// reader is left to the callback, and doing so also closes the connection.
        /// </summary>
        public virtual void ExecuteReader(string cmdText, Action<IDataReader> resultCallback)
        {
            Action<IDataReader> action = resultCallback;
            if (action.IsNull()) throw new ArgumentNullException("resultCallback");

            DbCommand command = CreateCommand(cmdText);
            action.Invoke(this.ExecuteReaderInternal(command, CommandBehavior.CloseConnection));
        }

        //Return the number of rows affected. - 执行NonQuery操作的结果
        protected virtual int ExecuteNonQueryInternal(DbCommand command)
        {
            // The connection is created and disposed inside this call, while the command belongs
            // to the caller, which each public overload releases with its own using block.
            if (command == null) throw new ArgumentNullException("command");

            //sql语句执行结构并关闭执行连接
            using (CreateConnectionInitialized(true, command))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Command and connection are both disposed by the time the affected-row count is returned.
        /// </summary>
        public int ExecuteNonQuery(string cmdText)
        {
            using (DbCommand command = CreateCommand(cmdText))
            {
                return this.ExecuteNonQueryInternal(command);
            }
        }

        /// <summary>
        /// Example: ("DELETE FROM T WHERE Id={0}", 3) executes "DELETE FROM T WHERE Id=3".
        /// </summary>
        public int ExecuteNonQueryFormat(string formatSQL, params object[] args)
        {
            string cmdText = string.Format(formatSQL, args);
            using (DbCommand command = CreateCommand(cmdText))
            {
                return this.ExecuteNonQueryInternal(command);
            }
        }

        public int ExecuteNonQuery(string cmdText, params DbParameter[] dbParameters)
        {
            using (DbCommand command = CreateCommand(cmdText, CommandType.Text, dbParameters))
            {
                return this.ExecuteNonQueryInternal(command);
            }
        }

        public int ExecuteNonQuery(string cmdText, CommandType cmdType, params DbParameter[] dbParameters)
        {
            using (DbCommand command = CreateCommand(cmdText, cmdType, dbParameters))
            {
                return this.ExecuteNonQueryInternal(command);
            }
        }

        protected virtual object ExecuteScalarInternal(DbCommand command)
        {
            // Works like ExecuteNonQueryInternal: the connection lives only for this call, and
            // ExecuteScalar yields the first column of the first row, or null when there are no
            // rows.
            if (command == null) throw new ArgumentNullException("command");

            //sql语句执行结构并关闭执行连接
            using (CreateConnectionInitialized(true, command))
            {
                return command.ExecuteScalar();
            }
        }

        /// <summary>	
        /// ExecuteScalar - return the first column of the first row of the result set.	
        /// </summary>	
        public object ExecuteScalar(string cmdText)
        {
            using (DbCommand command = CreateCommand(cmdText))
            {
                return this.ExecuteScalarInternal(command);
            }
        }

        /// <summary>	
        /// ExecuteScalar - return the first column of the first row of the result set.	
        /// </summary>	
        public DBNullable ExecuteScalarEx(string cmdText)
        {
            // Any failure, from a missing connection string to a SQL error, becomes a DBNullable
            // built from the exception instead of being thrown.
            try { return new DBNullable(this.ExecuteScalar(cmdText)); }
            catch (Exception ex) { return new DBNullable(ex); }
        }

        public object ExecuteScalarFormat(string formatSQL, params object[] args)
        {
            string cmdText = string.Format(formatSQL, args);
            using (DbCommand command = CreateCommand(cmdText))
            {
                return this.ExecuteScalarInternal(command);
            }
        }

        public DBNullable ExecuteScalarFormatEx(string formatSQL, params object[] args)
        {
            // Format errors are caught here too, because string.Format runs inside
            // ExecuteScalarFormat.
            try { return new DBNullable(this.ExecuteScalarFormat(formatSQL, args)); }
            catch (Exception ex) { return new DBNullable(ex); }
        }

        public object ExecuteScalar(string cmdText, params DbParameter[] dbParameters)
        {
            using (DbCommand command = CreateCommand(cmdText, CommandType.Text, dbParameters))
            {
                return this.ExecuteScalarInternal(command);
            }
        }

        public DBNullable ExecuteScalarEx(string cmdText, params DbParameter[] dbParameters)
        {
            try { return new DBNullable(this.ExecuteScalar(cmdText, dbParameters)); }
            catch (Exception ex) { return new DBNullable(ex); }
        }

        public object ExecuteScalar(string cmdText, CommandType cmdType, params DbParameter[] dbParameters)
        {
            using (DbCommand command = CreateCommand(cmdText, cmdType, dbParameters))
            {
                return this.ExecuteScalarInternal(command);
            }
        }

        public DBNullable ExecuteScalarEx(string cmdText, CommandType cmdType, params DbParameter[] dbParameters)
        {
            return new DBNullable(ExecuteScalar(cmdText, cmdType, dbParameters));
        }

        /// <summary>
        /// Loads every row into a new tableType, which may be a typed DataTable subclass thanks to
        /// the new() constraint. The reader is closed even when Load throws, and because the
        /// ExecuteReader overloads use CloseConnection, that also closes the connection.
        /// </summary>
        protected virtual tableType InternalLoadDataTable<tableType>(IDataReader reader) where tableType : DataTable, new()
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            //typealize
            tableType dt = new tableType();

            try { dt.Load(reader); }
            finally { reader.Close(); }

            return dt;
        }

        /// <summary>
        /// Each loader pairs an ExecuteReader overload with InternalLoadDataTable, so the
        /// connection is closed before the table is returned.
        /// </summary>
        public tableType LoadDataTable<tableType>(string cmdText) where tableType : DataTable, new()
        {
            return this.InternalLoadDataTable<tableType>(this.ExecuteReader(cmdText));
        }

        /// <summary>
        /// The non-generic forms fix tableType to a plain DataTable.
        /// </summary>
        public DataTable LoadDataTable(string cmdText)
        {
            return this.LoadDataTable<DataTable>(cmdText);
        }

        public tableType LoadDataTableFormat<tableType>(string formatSQL, params object[] args) where tableType : DataTable, new()
        {
            return this.InternalLoadDataTable<tableType>(this.ExecuteReaderFormat(formatSQL, args));
        }

        public DataTable LoadDataTableFormat(string formatSQL, params object[] args)
        {
            return this.LoadDataTableFormat<DataTable>(formatSQL, args);
        }

        public tableType LoadDataTable<tableType>(string cmdText, params DbParameter[] dbParameters) where tableType : DataTable, new()
        {
            return this.InternalLoadDataTable<tableType>(this.ExecuteReader(cmdText, dbParameters));
        }

        public DataTable LoadDataTable(string cmdText, params DbParameter[] dbParameters)
        {
            return this.LoadDataTable<DataTable>(cmdText, dbParameters);
        }

        public tableType LoadDataTable<tableType>(string cmdText, CommandType cmdType, params DbParameter[] dbParameters) where tableType : DataTable, new()
        {
            return this.InternalLoadDataTable<tableType>(ExecuteReader(cmdText, cmdType, dbParameters));
        }

        public DataTable LoadDataTable(string cmdText, CommandType cmdType, params DbParameter[] dbParameters)
        {
            return this.LoadDataTable<DataTable>(cmdText, cmdType, dbParameters);
        }

        /// <summary>
        /// The table is fully loaded and its connection closed before the callback runs.
        /// </summary>
        public void LoadDataTable<tableType>(string cmdText, Action<tableType> resultCallback) where tableType : DataTable, new()
        {
            Action<tableType> action = resultCallback;
            if (Object.ReferenceEquals(action, null))
                throw new ArgumentNullException("resultCallback");

            action(this.InternalLoadDataTable<tableType>(this.ExecuteReader(cmdText)));
        }

        public void LoadDataTable(string cmdText, Action<DataTable> resultCallback)
        {
            LoadDataTable<DataTable>(cmdText, resultCallback);
        }

        #region LoadDataSet

        //Only new typed DataTable and DataSet automatically have strong properties to access.
        protected virtual TDataset LoadDataSetInternal<TDataset>(DbCommand command) where TDataset : DataSet, new()
        {
            // Fill runs the select command and adds one table per result set to a new TDataset, so
            // the command must already carry a connection.
            if (command == null) throw new ArgumentNullException("command");

            TDataset ds = new TDataset();
            DbDataAdapter dap = CreateDataAdapter();
            dap.SelectCommand = command;

            // Fill opens a closed connection itself and closes it again afterwards, which is why
            // LoadDataSet passes a connection that was never opened.
            dap.Fill(ds);
            return ds;
        }

        public TDataset LoadDataSet<TDataset>(string cmdText) where TDataset : DataSet, new()
        {
            // The connection is created with open set to false and handed to CreateCommand
            // together with the text.
            return this.LoadDataSetInternal<TDataset>(this.CreateCommand(cmdText, this.CreateConnectionInitialized(false)));
        }

        public DataSet LoadDataSet(string cmdText)
        {
            return this.LoadDataSet<DataSet>(cmdText);
        }

        #endregion //LoadDataSet

        #region UpdateDataTable

        /// <summary>
        /// Writes the pending row changes of dt back through a DbDataAdapter whose insert, update
        /// and delete commands come from a DbCommandBuilder, and returns the count that Update
        /// reports. dt must belong to a DataSet, because the update runs over dt.DataSet.
        /// </summary>
        public int UpdateDataTable(DataTable dt, string tableName, DbConnection connection, DbCommand command, object commandBuilder)
        {
            DbDataAdapter adapter = this.CreateDataAdapter();
            string columns = string.Empty;

            // The caller's connection and command become the adapter's select command, and the
            // builder derives the other commands from it.
            command.Connection = connection;
            adapter.SelectCommand = command;

            ///Create the DbCommandBuilder around the DbDataAdapter object [construct the command for the update].
            if (commandBuilder is DbCommandBuilder)
            {
                ((DbCommandBuilder)commandBuilder).DataAdapter = adapter;
            }
            else
            {
                // Anything that is not a DbCommandBuilder, null included, is replaced by a new
                // builder from CreateCommandBuilder.
                commandBuilder = this.CreateCommandBuilder();
                ((DbCommandBuilder)commandBuilder).DataAdapter = adapter;
            }

            // Need get all columns to update
            foreach (DataColumn dc in dt.Columns)
            {
                // Joins column names with commas: columns Id, Name and Qty become "Id,Name,Qty".
                if (columns != string.Empty)
                {
                    columns += ",";
                }

                columns += dc.ColumnName;
            }

            // A select text is generated only when the caller left it empty; with table Items, the
            // previous example gives "SELECT Id,Name,Qty FROM Items".
            if (string.IsNullOrEmpty(command.CommandText))
            {
                command.CommandText = string.Format("SELECT {0} FROM {1}", columns, tableName);
            }

            // Maps the adapter's default source name "Table" to dt's own name, so that Update
            // works on dt inside its DataSet.
            adapter.TableMappings.Add("Table", dt.TableName);

            return adapter.Update(dt.DataSet);
        }

        #endregion //UpdateDataTable

        //与DbCommandBuilder结合
        //helper method: add DbParameter parameter help us to use DbCommandBuilder
        public virtual DbParameter AddParameter(DbCommand command, string parameterName, object parameterValue)
        {
            if (command == null) throw new ArgumentNullException("command");

            // Providers expect DBNull.Value rather than null for a SQL NULL, so a null value is
            // converted before the parameter is created.
            if (parameterValue == null) parameterValue = DBNull.Value;

            DbParameter parameter = CreateParameter(parameterName, parameterValue);
            command.Parameters.Add(parameter);

            return parameter;
        }
    }
}
