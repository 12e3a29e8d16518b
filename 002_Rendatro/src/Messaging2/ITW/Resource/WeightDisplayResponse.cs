/*
 * Read-only snapshot of a weight display reading, parsed from six consecutive text fields that
 * start at a given offset in a field list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Rendatro.Design;
using Rendatro.Utility;

namespace Rendatro.Messaging2.ITW.Resource
{
    [TypeConverter(typeof(UnsortedConverter))]
    public struct WeightDisplayResponse
    {
        string _Unit;
        string _WeightString;
        double _WeightValue;
        int _WeightPrecision;
        bool _isStable;
        bool _usesTare;
        bool _isZero;
        bool _HasWeightValue;

        public string Unit { get { return _Unit; } }
        public string WeightString { get { return _WeightString; } }
        public double WeightValue { get { return _WeightValue; } }
        public int WeightPrecision { get { return _WeightPrecision; } }
        public bool IsStable { get { return _isStable; } }
        public bool UsesTare { get { return _usesTare; } }
        public bool IsZero { get { return _isZero; } }
        public bool WeightHasValue { get { return _HasWeightValue; } }

        /// <summary>
        /// Reads unit, weight text, precision and three flags in that order. A flag is false only
        /// for the exact text 0, so kg, 12.5, 1, 1, 0, 0 at offset 0 gives precision 1, stable, no
        /// tare and not zero. Precision must parse as an int, and fewer than offset + 6 fields
        /// makes the indexer throw.
        /// </summary>
        public WeightDisplayResponse(List<string> fields, int offset)
        {
            _Unit = fields[offset];
            _WeightString = fields[offset + 1];
            // WeightHasValue records whether TryToDouble succeeded, and WeightValue is whatever it
            // wrote to its out argument.
            _HasWeightValue = _WeightString.TryToDouble(out _WeightValue);
            _WeightPrecision = int.Parse(fields[offset + 2]);
            _isStable = fields[offset + 3] == "0" ? false : true;
            _usesTare = fields[offset + 4] == "0" ? false : true;
            _isZero = fields[offset + 5] == "0" ? false : true;
        }
    }
}
