using System;
using System.Linq;
using System.Text;

namespace Rendatro.Messaging.Common
{
	/// <summary>
	/// Represents a mass message that is compatible with R3 language specification v0.3.1.
	/// </summary>
	public class MassMessage : CommonMessage
	{
		private string _Command = String.Empty;
		/// <summary>
		/// NaN marks a mass that has not been set yet.
		/// </summary>
		private double _Mass = Double.NaN;
		private string _Unit = String.Empty;

		public MassMessage()
			: base()
		{
		}

		/// <summary>
		/// Creates a new instance of MassMessage.
		/// </summary>
		/// <param name="command">An instruction one of the weigth functional commands till now - SI,S,T.</param>
		/// <param name="mass">Mass in grams.</param>
		/// <param name="unit">Unit to be displayed.</param>
		public MassMessage(string command, double mass, string unit)
			: base(String.Join(" ", new string[] { command, mass.ToStringInvariant(), unit }))
		{
			_Command = command;
			_Mass = mass;
			_Unit = unit;
		}

		/// <summary>
		/// Gets a command name.
		/// </summary>
		public override string Command
		{
			get { return _Command; }
		}
		
		/// <summary>
		/// Gets a mass.
		/// </summary>
		public double Mass
		{
			get
			{
				return _Mass;
			}
		}

		/// <summary>
		/// Gets a unit.
		/// </summary>
		public string Unit
		{
			get
			{
				return _Unit;
			}
		}

		protected override void Convert(TrivialMessage message)
		{
			Encode(message.MessageBody);
			// The fields are parsed before Base is replaced, so a failed parse leaves Base unset.
			base.Convert(message);
		}

		private void Encode(string message)
		{
			// The body must hold at least three space-separated fields, command, mass and unit, or
			// indexing throws.
			var p = message.Split(" ", StringSplitOptions.RemoveEmptyEntries);
			_Command = p[0];
			// The mass is converted back from the second field, for example "S 12.5 g" gives 12.5.
			_Mass = p[1].ConvertTo<double>();
			_Unit = p[2];
		}

		public override string ToString()
		{
			return String.Format("{0} Response {1} [{2}]", _Command, _Mass, _Unit);
		}

	}
}
