/*
 * Holds one operator entry and converts it to and from bytes through SequentialSerializer: three
 * length-prefixed UTF-8 strings, then a uint, a permission byte and a ulong. DoSerialize and
 * DoDeserialize must keep this same order.
 */
using System.IO;
using Rendatro.Messaging.Y2.DB;

namespace Rendatro.Devices.PUE7.Database
{
    public class OperatorRecord : Rendatro.Streaming.SequentialSerializer
    {
         public static OperatorRecord Create(byte[] input)
         {
             OperatorRecord result = new OperatorRecord();
             // Returns null when deserialization reports failure; input that ends early still
             // yields a record whose unread fields keep their defaults.
             if (!result.Serializer.Deserialize(input))
                 return null;

             return result;
         }

         protected override void DoSerialize(BinaryWriter writer)
         {
             writer.Write(SerializedString(name));
             writer.Write(SerializedString(code));
             writer.Write(SerializedString(password));
             writer.Write(id);
             writer.Write((byte)permission);
             writer.Write(cardId);
         }

         protected override bool DoDeserialize(BinaryReader reader)
         {
             name = reader.ReadString();
             code = reader.ReadString();
             password = reader.ReadString();
             id = reader.ReadUInt32();
             permission = (EPermission)reader.ReadByte();
             cardId = reader.ReadUInt64();
             return true;
         }

         public string name;
         public string code;
         public string password;
         public uint id;
         public EPermission permission;
         public ulong cardId;
    }
}
