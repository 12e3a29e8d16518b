/*
 * Declares a three-way date comparison result and a table contract: clear it, add records from a
 * BinaryReader, and return a FindState against a DateTime.
 */
using System;
using System.IO;
using Rendatro.Messaging.CommonBase;


namespace Rendatro.Messaging.Y2.DB
{
    public enum FindState : byte
    {
        IsAbowe = 0,
        IsInDate = 1,
        IsBelow = 2
    }

    public interface ICFRTable
    {
        void ClearTable();
        void AddRecord(BinaryReader br);
        FindState GetState(BinaryReader reader, DateTime dateTime);
    }
}
