/*
 * Represents weighed masses with units: Net holds a value, unit and decimal precision, with NaN
 * meaning no mass. Gross combines a tare with calibrated and actual net values and converts them
 * to grams. Every conversion goes through GetMultiply's unit-to-unit factor table, which Net's +
 * and - also use to bring the right operand into the left operand's unit.
 */
using System;
using System.Globalization;

namespace Rendatro.Devices.PUE7.Database
{   
    public struct Gross
    {
        public readonly Net NetAct;
        public readonly Net NetCal;
        public readonly double Tare;

        public Gross(double tare, Net netCal, Net netAct)
        {
            Tare   = tare;
            NetCal = netCal;
            NetAct = netAct;
        }

        public Gross Negative()
        {
            return new Gross(Tare, NetCal.Negative(), NetAct.Negative());
        }

        public double NettoGram
        {
            get
            {
                // For example, with NetCal at 2.5 and a factor of 1000 from its unit to grams,
                // this gives 2500.
                return NetCal.Value * Gross.GetMultiply(NetCal.Unit, Unit.g);
            }
        }

        public double TareGram
        {
            get
            {
                // Tare is converted with NetCal's unit, so it is taken to be in that unit.
                return Tare * Gross.GetMultiply(NetCal.Unit, Unit.g);
            }
        }

        public double BruttoGram
        {
            get
            {
                return this.NettoGram + this.TareGram;
            }
        }

        public double BruttoCal
        {
            get
            {
                // No conversion: the sum is in NetCal's unit.
                return NetCal.Value + Tare;
            }
        }

        /// <summary>
        /// Indexed [source][destination] by the Unit's byte value; multiplying a value in the
        /// source unit by the entry gives the destination unit, and the diagonal is 1.0.
        /// </summary>
        private static double[][] unit2unit = new double[][]
        { 
            new double[]{       1.0,      0.001, 0.0022046226218487, 0.0352733686067019,        5.0, 0.00980665 },
            new double[]{    1000.0,        1.0,    2.2046226218487,  35.27336860670194,     5000.0,    9.80665 },
            new double[]{ 453.59237, 0.45359237,                1.0,               16.0, 2267.96185, 4.4482216152605 },
            new double[]{     28.35,    0.02835, 0.0625010513294128,               1.0,     141.75, 0.2780185275 },
            new double[]{       0.2,     0.0002, 0.000440924524369755, 0.00705467372134039,      1.0, 0.00196133 },
            new double[]{ 101.971621297793, 0.101971621297793, 0.22480894309971, 3.59688258546007, 509.858106488964, 1.0 }
        };

        public static double GetMultiply(Unit src, Unit dst)
        {
            try
            {
                // A unit value past the table's six rows or columns throws and becomes NaN, which
                // then carries through any arithmetic.
                return unit2unit[(byte)src][(byte)dst];
            }
            catch(IndexOutOfRangeException)
            {
                return Double.NaN;
            }
        }
    }

    public struct Net
    {
        public readonly double Value;
        public readonly Unit Unit;
        public readonly byte Precision;

        public bool IsMass
        {
            get
            {
                return !double.IsNaN(Value);
            }
        }

        public Net(string _mass, Unit _unit)
        {
            Unit = _unit;

            try
            {
                Value = double.Parse(_mass, CultureInfo.InvariantCulture);
                // Precision counts the characters after the first '.', so "12.340" gives 3 and
                // "12" gives 0.
                var comma = _mass.IndexOf('.');
                Precision = (byte)(comma >= 0 ? _mass.Length - (comma + 1) : 0);
            }
            catch (FormatException)
            {
                // Unparseable text yields a non-mass value with NaN.
                Value = Double.NaN;
                Precision = 0;
            }
        }

        public Net(double _value, Unit _unit, byte _precision)
        {
            Value = _value;
            Unit = _unit;
            Precision = _precision;
        }

        public Net(Unit _unit)
        {
            Value = Double.NaN;
            Unit = _unit;
            Precision = 0;
        }

        public Net Negative()
        {
            return new Net(-this.Value, this.Unit, this.Precision);
        }

        public static Net operator +(Net p1, Net p2)
        {
            // A non-mass operand is ignored. Otherwise the result keeps p1's unit and precision;
            // e.g. 1.5 plus 500 with a factor of 0.001 gives 2.0.
            if (!p2.IsMass)
                return p1;

            if (!p1.IsMass)
                return p2;

            return new Net(p1.Value + Gross.GetMultiply(p2.Unit, p1.Unit) * p2.Value, p1.Unit, p1.Precision);
        }

        public static Net operator -(Net p1, Net p2)
        {
            if (!p2.IsMass)
                return p1;

            // When only p2 is a mass, p2 is returned as it is, with its sign unchanged.
            if (!p1.IsMass)
                return p2;

            return new Net(p1.Value - Gross.GetMultiply(p2.Unit, p1.Unit) * p2.Value, p1.Unit, p1.Precision);
        }

        public static implicit operator double(Net p)
        {
            return p.Value;
        }


        public override string ToString()
        {
            // Formats with exactly Precision decimals in the current culture; a non-mass gives an
            // empty string.
            if (IsMass)
                return Value.ToString("F" + Precision);
            return "";
        }
    }
}
