using System;
using System.Collections.Generic;
using System.Linq;

namespace Rendatro.Messaging.Common
{
	/// <summary>
	/// A factory that knows how to build commands allowed to send from a client into a peripheral.
	/// Naming and syntax of those commands refers to the R3 language specification v0.3.1
	/// </summary>
	public static class MessageFactory
	{
		/// <summary>
		/// Checks if the given command is compatible with MessageFactory specification.
		/// </summary>
		/// <param name="commandID">The command to be checked.</param>
		/// <returns>If the input string is compatible with MessageFactory</returns>
		public static bool IsCompatible(string commandID)
		{
			// The match is case-sensitive and exact, so "s" is not compatible.
			return -1 != CommandIDs.list.IndexOf(commandID);
		}

		/// <summary>
		/// Gets all the commands that is compatible with MessageFactory specification.
		/// </summary>
		/// <returns>An array of commands.</returns>
		public static string[] GetSupportedCommands()
		{
			return CommandIDs.list.ToArray();
		}

		/// <summary>
		/// Represents a list of commands which are used in R3 specification.
		/// </summary>
		public static class CommandIDs
		{
			/// <summary>
			/// This list is built from the constants below; a new command must be added here as
			/// well to count as compatible.
			/// </summary>
			internal static List<string> list = new List<string>(new string[] { SI, S, T, ES });

			public const string SI = "SI";
			public const string S = "S";
			public const string T = "T";
			public const string ES = "ES";
		}
		/// <summary>
		/// Prebuilded request messages.
		/// </summary>
		public static class Requests
		{
			/// <summary>
			/// Each prebuilt request is created once and then shared, so changing one affects every
			/// user.
			/// </summary>
			private static Lazy<CommonMessage> _SI = new Lazy<CommonMessage>(() => new CommonMessage(CommandIDs.SI));
			private static Lazy<CommonMessage> _S = new Lazy<CommonMessage>(() => new CommonMessage(CommandIDs.S));
			private static Lazy<CommonMessage> _T = new Lazy<CommonMessage>(() => new CommonMessage(CommandIDs.T));

			public static CommonMessage SI { get { return _SI.Value; } }
			public static CommonMessage S { get { return _S.Value; } }
			public static CommonMessage T { get { return _T.Value; } }
		}

		/// <summary>
		/// Prebuilded response messages.
		/// </summary>
		public static class Responses
		{
			/// <summary>
			/// ES is kept as a shared response instance in the same way.
			/// </summary>
			private static Lazy<CommonMessage> _ES = new Lazy<CommonMessage>(() => new CommonMessage(CommandIDs.ES));

			public static CommonMessage ES { get { return _ES.Value; } }

			/// <summary>
			/// A factory function for the SI command.
			/// </summary>
			/// <param name="mass">Mass in grams</param>
			/// <param name="unit">Unit to be shown on display</param>
			/// <returns>A new instance of MassMessage.</returns>
			public static MassMessage SI(double mass, string unit)
			{
				// The body is made of space-separated fields: "SI <mass> <unit>".
				return new MassMessage(CommandIDs.SI, mass, unit);
			}

			/// <summary>
			/// A factory function for the S command.
			/// </summary>
			/// <param name="mass">Mass in grams</param>
			/// <param name="unit">Unit to be shown on display</param>
			/// <returns>A new instance of MassMessage.</returns>
			public static MassMessage S(double mass, string unit)
			{
				return new MassMessage(CommandIDs.S, mass, unit);
			}
		}
	}
}
