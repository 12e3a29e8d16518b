/*
 * Carries one text body that is never null, because null inputs become empty strings. Serialize
 * writes the body through SerializationInfo.StringEncoding, and Deserialize reads it back with
 * GetMessageString.
 */
using System;
using System.IO;
using System.Text;
using Rendatro.Messaging.Core;

namespace Rendatro.Messaging
{
    public class TrivialMessage : Message
    {
		private string _MessageBody=string.Empty;

        public TrivialMessage()
        {
        }

        public TrivialMessage(string message)
        {
            this._MessageBody = message.EmptyIfNull();
        }

		public string MessageBody
		{
            get { return this._MessageBody; }
            // Flags the message for serialization only when the normalised value differs, so
            // assigning null to an empty body changes nothing.
            set { value = value.EmptyIfNull(); if (!this._MessageBody.Equals(value)) this.SerializationInfo.RequiresSerialization=true; this._MessageBody = value.EmptyIfNull(); }
		}

		protected internal override void Deserialize(SerializationInfo content)
		{
            this._MessageBody=content.GetMessageString().EmptyIfNull();
		}

		protected internal override void Serialize(MemoryStream outputStream)
		{
            string body=this._MessageBody.EmptyIfNull();
			byte[] bodyAsBytes = SerializationInfo.StringEncoding.GetBytes(body);
			outputStream.Write(bodyAsBytes,0,bodyAsBytes.Length);
		}
		
		public override string ToString() 
		{
		    return this._MessageBody;
		}
    }
}
