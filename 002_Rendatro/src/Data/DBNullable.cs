/*
 * Holds one outcome: a result object, DBNull.Value from the parameterless constructor, or an
 * exception, with flags telling these cases apart.
 */
using System;

namespace Rendatro.Data
{
	public class DBNullable
	{
        public readonly object Result;

		public readonly Exception Exception;

		public DBNullable()
		{
			Result = DBNull.Value;
		}

		public DBNullable(object result)
		{
			Result = result;
		}

		public DBNullable(Exception exception)
		{
			Exception = exception;
		}

		public bool HasValue
		{
			// A null Result, as the exception constructor leaves it, counts as no value, just like
			// DBNull.
			get { return Result != null && !IsDBNull; }
		}

		public bool HasError
		{
			get { return !(Exception == null); }
		}

		public bool IsDBNull
		{
			get { return Result is DBNull; }
		}
	}
}
