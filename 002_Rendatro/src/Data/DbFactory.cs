/*
 * Wraps an ADO.NET DbProviderFactory to build connections, commands, parameters and other provider
 * objects with common settings preset. Static helpers pick the SqlClient, OleDb, ODBC or Oracle
 * factory; any other factory can be passed to the constructor. Whether parameters need names, and
 * which prefix they take, is worked out lazily from the factory's runtime type the first time
 * either property is read or the prefix is set. That detection runs once, so a prefix assigned
 * afterwards sticks. The shorter CreateCommand overloads all funnel into the widest one, which
 * defaults to text commands and a 30-second timeout.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Security;
using System.Security.Permissions;

namespace Rendatro.Data
{
	public class DbFactory
	{
		#region Static

		public static DbFactory CreateSqlClientFactory()
		{
			return new DbFactory(SqlClientFactory.Instance);
		}

		public static DbFactory CreateOleDbFactory()
		{
			return new DbFactory(OleDbFactory.Instance);
		}

		public static DbFactory CreateOdbcFactory()
		{
			return new DbFactory(OdbcFactory.Instance);
		}

		public static DbFactory CreateOracleClientFactory()
		{
			// GetFactory looks the provider up by invariant name and throws if it is not
			// registered, so this helper fails on machines without it.
			return new DbFactory(DbProviderFactories.GetFactory("Oracle.DataAccess.Client"));
		}

		#endregion

		#region Fields
		#endregion

		#region Constructors

		public DbFactory(DbProviderFactory dbProviderFactory)
		{
			if (dbProviderFactory == null)
				throw new ArgumentNullException("providerFactory");

			BaseFactory = dbProviderFactory;
		}

		#endregion

		#region Properties

		/// <summary>
		/// False until RecognizeProviders runs; both getters and the prefix setter check it, so
		/// detection is deferred to first use.
		/// </summary>
		private bool _isProvidersRecognize = false;

		/// <summary>
		/// These defaults of true and '@' stay in force for any factory type RecognizeProviders
		/// does not match.
		/// </summary>
		private bool _ParametrsRequireNames = true;
		public virtual bool ParametrsRequireNames
		{
			get
			{
				if (_isProvidersRecognize)
					return _ParametrsRequireNames;
				else
				{
					RecognizeProviders();
					return _ParametrsRequireNames;
				}
			}
		}

		private string _ParametersNamePrefix = "@";
		public virtual string ParametersNamePrefix
		{
			get
			{
				if (_isProvidersRecognize)
					return _ParametersNamePrefix;
				else
				{
					RecognizeProviders();
					return _ParametersNamePrefix;
				}
			}

			set
			{
				// Detection must run before storing; otherwise a later first read would run it and
				// overwrite the assigned prefix with the detected one.
				if (!_isProvidersRecognize)
					RecognizeProviders();

				// Null is stored as an empty string, so the getter never returns null.
				if (value == null)
					value = string.Empty;

				_ParametersNamePrefix = value;
			}
		}

		protected void RecognizeProviders()
		{
			// The flag is set first, so recognition runs once.
			_isProvidersRecognize = true;

			var type = BaseFactory.GetType();
			// The comparison is by exact type, so a subclass of one of these factories falls
			// through to the final branch and keeps the defaults.
			if (type == typeof(SqlClientFactory))
			{
				_ParametrsRequireNames = true;
				_ParametersNamePrefix = "@";
			}

			else if (type == typeof(OleDbFactory))
			{
				// OLE DB and ODBC bind parameters by position with '?' markers, so names are not
				// required.
				_ParametrsRequireNames = false;
				_ParametersNamePrefix = "?";
			}

			else if (type == typeof(OdbcFactory))
			{
				_ParametrsRequireNames = false;
				_ParametersNamePrefix = "?";
			}

			else
			{
				// GetFactory throws while the Oracle provider is not registered; any other factory
				// (SQLite, for one) then keeps the defaults.
				try
				{
					// For example, a factory from CreateOracleClientFactory matches here and gets
					// ':' as its prefix, with names required.
					if (type == DbProviderFactories.GetFactory("Oracle.DataAccess.Client").GetType())
					{
						_ParametrsRequireNames = true;
						_ParametersNamePrefix = ":";
					}
				}
				catch { }
			}
		}

		#endregion

		#region DbProviderFactory

		/// <summary>
		/// Every Create method and property below delegates to this factory; it is set once in the
		/// constructor.
		/// </summary>
		public readonly DbProviderFactory BaseFactory;

		#region DbConnectionString

		public virtual DbConnectionStringBuilder CreateConnectionStringBuilder()
		{
			return BaseFactory.CreateConnectionStringBuilder();
		}

		public virtual DbConnectionStringBuilder CreateConnectionStringBuilder(string connectionString)
		{
			var dbConnectionStringBuilder = BaseFactory.CreateConnectionStringBuilder();

			// Assigning the string parses it into keys, so a malformed connection string throws
			// here rather than at connect time.
			dbConnectionStringBuilder.ConnectionString = connectionString;
			return dbConnectionStringBuilder;
		}

		#endregion

		#region DbConnection

		public DbConnection CreateConnection()
		{
			return BaseFactory.CreateConnection();
		}

		public virtual DbConnection CreateConnection(string connectionString)
		{
			var dbConnection = CreateConnection();
			dbConnection.ConnectionString = connectionString;
			return dbConnection;
		}

		public virtual DbConnection CreateConnection(string connectionString, int connectionTimeout)
		{
			var dictionaryConverter = CreateConnectionStringBuilder(connectionString);
			// An existing timeout entry is overwritten and a missing one is added, so the result
			// carries exactly the requested value, e.g. 15 seconds.
			if (dictionaryConverter.ContainsKey("Connect Timeout"))
				dictionaryConverter["Connect Timeout"] = connectionTimeout;
			else
				dictionaryConverter.Add("Connect Timeout", connectionTimeout);

			var dbConnection = CreateConnection();
			dbConnection.ConnectionString = dictionaryConverter.ConnectionString;

			return dbConnection;
		}

		#endregion

		#region DbCommand

		public DbCommand CreateCommand()
		{
			var dbCommand = BaseFactory.CreateCommand();
			// Even the bare command is set to Text, so every command this class makes starts out
			// as plain command text.
			dbCommand.CommandType = CommandType.Text;
			return dbCommand;
		}

		public virtual DbCommand CreateCommand(string cmdText)
		{
			// Uses the defaults of Text, a 30-second timeout, and no connection, transaction or
			// parameters.
			return CreateCommand(cmdText, CommandType.Text, 30, null, null, null);
		}

		public virtual DbCommand CreateCommand(string cmdText, DbConnection connection)
		{
			return CreateCommand(cmdText, CommandType.Text, 30, connection, null, null);
		}

		public virtual DbCommand CreateCommand(string cmdText, CommandType cmdType, params DbParameter[] dbParameters)
		{
			return CreateCommand(cmdText, cmdType, 30, null, null, dbParameters);
		}

		public virtual DbCommand CreateCommand(string cmdText, CommandType cmdType, int cmdTimeout, DbConnection connection, DbTransaction transaction, params DbParameter[] dbParameters)
		{
			// Missing command text is rejected before any provider object is created.
			if (cmdText.IsNullOrEmpty()) throw new ArgumentNullException("cmdText");

			var dbCommand = CreateCommand();
			dbCommand.CommandText = cmdText;
			dbCommand.CommandType = cmdType;
			dbCommand.CommandTimeout = cmdTimeout;
			dbCommand.Connection = connection;

			// When no parameters are passed, the collection is left as the new command has it;
			// otherwise it is cleared first so only the given parameters remain.
			if (dbParameters.LengthEx() > 0)
			{
				dbCommand.Parameters.Clear();
				dbCommand.Parameters.AddRange(dbParameters);
			}

			dbCommand.Transaction = transaction;
			return dbCommand;
		}

		#endregion

		#region DbParameter

		public DbParameter CreateParameter()
		{
			return BaseFactory.CreateParameter();
		}

		public virtual DbParameter CreateParameter(string parameterName, DbType dbType)
		{
			var dbParameter = CreateParameter();
			// Names are stored as given; ParametersNamePrefix is not prepended by any
			// CreateParameter overload, so callers add it themselves.
			dbParameter.ParameterName = parameterName;
			dbParameter.DbType = dbType;
			return dbParameter;
		}

		public virtual DbParameter CreateParameter(string parameterName, object value)
		{
			var dbParameter = CreateParameter();
			dbParameter.ParameterName = parameterName;
			dbParameter.Value = value;
			return dbParameter;
		}

		public virtual DbParameter CreateParameter(string parameterName, object value, ParameterDirection direction)
		{
			var dbParameter = CreateParameter();
			dbParameter.ParameterName = parameterName;
			dbParameter.Value = value;
			dbParameter.Direction = direction;
			return dbParameter;
		}

		public virtual DbParameter CreateParameter(string parameterName, DbType dbType, int size)
		{
			var dbParameter = CreateParameter();
			dbParameter.ParameterName = parameterName;
			dbParameter.DbType = dbType;
			dbParameter.Size = size;
			return dbParameter;
		}

		public virtual DbParameter CreateParameter(string parameterName, DbType dbType, int size, string sourceColumn)
		{
			var dbParameter = CreateParameter();
			dbParameter.ParameterName = parameterName;
			dbParameter.DbType = dbType;
			dbParameter.Size = size;
			dbParameter.SourceColumn = sourceColumn;
			return dbParameter;
		}

		/// <summary>
		/// Sets every parameter property, with the value assigned last, after type, size and
		/// direction.
		/// </summary>
		public virtual DbParameter CreateParameter(string parameterName, DbType dbType, int size, ParameterDirection direction, bool isNullable, string sourceColumn, DataRowVersion sourceVersion, object value)
		{
			var dbParameter = CreateParameter();
			dbParameter.ParameterName = parameterName;
			dbParameter.DbType = dbType;
			dbParameter.Size = size;
			dbParameter.Direction = direction;
			dbParameter.IsNullable = isNullable;
			dbParameter.SourceColumn = sourceColumn;
			dbParameter.SourceVersion = sourceVersion;
			dbParameter.Value = value;
			return dbParameter;
		}

		#endregion

		/// <summary>
		/// This member and the ones that follow pass straight through to BaseFactory and add no
		/// defaults.
		/// </summary>
		public bool CanCreateDataSourceEnumerator
		{
			get { return BaseFactory.CanCreateDataSourceEnumerator; }
		}

		public DbCommandBuilder CreateCommandBuilder()
		{
			return BaseFactory.CreateCommandBuilder();
		}

		public DbDataAdapter CreateDataAdapter()
		{
			return BaseFactory.CreateDataAdapter();
		}

		public DbDataSourceEnumerator CreateDataSourceEnumerator()
		{
			return BaseFactory.CreateDataSourceEnumerator();
		}

		public CodeAccessPermission CreatePermission(PermissionState state)
		{
			return BaseFactory.CreatePermission(state);
		}

		#endregion

		#region Extensions

		/// <summary>
		/// The builder quotes the values, so a ';' or '=' in any argument stays in its value.
		/// </summary>
		public static string BuildConnectionString(string server, string database, string user, string password, int timeout)
		{
			// Uses the generic builder rather than BaseFactory's, so keys are not checked against
			// any provider's keyword list. The method is static and needs no instance.
			var builder = new DbConnectionStringBuilder();
			builder["Server"] = server;
			builder["Database"] = database;
			builder["User ID"] = user;
			builder["Password"] = password;
			// The timeout is stored as text; for example, 30 appears as Connection Timeout=30 in
			// the result.
			builder["Connection Timeout"] = timeout.ToString();
			return builder.ConnectionString;
		}

		#endregion
	}
}
