/*
 * Reads a device database reply from the text fields of a response frame. Field 0 holds the
 * command group, 1 the table and 2 the operation, and an optional field 3 holds a number or text;
 * State comes from the frame's response value. Each getter parses again on every access, so a
 * non-numeric value in fields 0 to 2 makes int.Parse throw FormatException.
 */
using System;
using Rendatro.Streaming;

namespace Rendatro.Devices.PUE7.Database
{
    public class DatabaseResponse : ResponseBase
    {
        public DatabaseResponse()
        {
            
        }

        /// <summary>
        /// Null is rejected, and so is a frame that is not a response (FrameException).
        /// </summary>
        public DatabaseResponse(RendatroFrame response)
        {
            if (response == null) throw new ArgumentNullException("response");
            if (response.AsResponse == null) throw new FrameException(FrameError.Direction, "require response frame");

            Base = response;
        }

        public CommandGroup GroupCommand
        {
            get { return (CommandGroup)int.Parse(Base.Fields[0]); }
        }

        public TablesForRead Table
        {
            // The parsed int is narrowed to byte before the enum cast, so in the default unchecked
            // context "260" gives 4.
            get { return (TablesForRead)(byte)int.Parse(Base.Fields[1]); }
        }


        public OperationDB Operation
        {
            get { return (OperationDB)int.Parse(Base.Fields[2]); }
        }

        //jak frame ma 4 pól, to 4 pole to ilosc rekordów w jakis tam
        public object Param
        {
            get {
                // "12" returns the long 12, "A7" returns the string "A7", and a frame with only
                // three fields returns null.
                if (Base.Fields.Length < 4) return null;
                long? paramInt64 = ToInt64(Base.Fields[3]);

                if (paramInt64.HasValue)
                    return paramInt64.Value;

                return Base.Fields[3];
            }
        }

        public DatabaseResponseState State
        {
            get { return (DatabaseResponseState)Base.AsResponse.Value; }
        }

        public override string ToString()
        {
            return string.Format("DatabaseResponse {0}; {1}; {2}", Table, Operation, State);
        }

        public static bool IsNumeric(string value)
        {
            if (string.IsNullOrEmpty(value)) return false;

            long result = 0;
            return long.TryParse(value, out result); 
        }

        /// <summary>
        /// Returns null for null, empty or non-integer text: "-7" gives -7, while "1.5" gives null.
        /// </summary>
        public static long? ToInt64(string value)
        {
            long? result = null;

            if (string.IsNullOrEmpty(value)) return result;

            long parserResult = 0;
            if (long.TryParse(value, out parserResult))
                result = parserResult;

            return result;
        }
    }
}
