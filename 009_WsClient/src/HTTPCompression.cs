/*
 * Gzip-compresses outgoing SOAP messages and decompresses incoming ones for any web method marked
 * with ServerSoapExtensionAttribute. ChainStream puts a MemoryStream between the serializer and
 * the network stream, and keeps the network stream for later. After serialization, Comp gzips the
 * buffered XML onto the network stream. Before deserialization, Decomp unzips the network bytes
 * into the buffer and rewinds it so the XML can be read.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Web.Services.Protocols;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;



namespace WsClient
{
	/// <summary>
	/// Summary description for ServerSoapExtension.
	/// </summary>
	public class ServerSoapExtension : SoapExtension
	{
		/// <summary>
		/// networkStream is the stream the runtime passed to ChainStream, which carries compressed
		/// bytes; newStream is the MemoryStream that the serializer writes to and the deserializer
		/// reads from.
		/// </summary>
		Stream networkStream;
		Stream newStream;

		public override object GetInitializer(Type serviceType)
		{
			return null;
		}

		public override object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute)
		{
			return null;
		}

		public override void Initialize(object initializer)
		{
		}
		/// <summary>
		/// Only two stages do work: compressing after the XML is written and decompressing before
		/// it is read. The other known stages pass through, and an unknown stage throws.
		/// </summary>
		public override void ProcessMessage(SoapMessage message)
		{
			switch(message.Stage)
			{
				case SoapMessageStage.BeforeSerialize:
					break;

				case SoapMessageStage.AfterSerialize:
					AfterSerialize(message);
					break;

				case SoapMessageStage.BeforeDeserialize:
					BeforeDeserialize(message);
					break;

				case SoapMessageStage.AfterDeserialize:
					break;

				default:
					throw new Exception("invalid stage");
			}
		}
		/// <summary>
		/// Returning a MemoryStream makes serialized output land in memory, so Comp can later take
		/// its full Length in one buffer.
		/// </summary>
		public override Stream ChainStream(Stream stream)
		{
			networkStream=stream;
			newStream=new MemoryStream();
			return newStream;
		}
		private void SaveStream(Stream stream, string filename) 
		{ 
			// The stream is rewound both before and after the copy so later readers start at the
			// beginning.
			stream.Position = 0; 
 
			FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write); 
 
			StreamWriter w = new StreamWriter(fs); 
			w.Flush(); 
			copy(stream, fs); 
			w.Close(); 
			stream.Position = 0; 
		} 
		public void AfterSerialize(SoapMessage message)
		{
			Comp(message.Stream, networkStream);
		}
		public void BeforeDeserialize(SoapMessage message)
		{
			Debug.Write("newStream:"+newStream.GetHashCode().ToString());
			Debug.Write("message.Stream:"+message.Stream.GetHashCode().ToString());
			// message.Stream here is the MemoryStream from ChainStream, so the unzipped XML goes
			// where the deserializer reads.
			Decomp(this.networkStream, message.Stream);
		}
		public void copy(Stream fromStream, Stream toStream)
		{
			StreamReader sr = new StreamReader(fromStream);
			StreamWriter sw = new StreamWriter(toStream);
     		sw.WriteLine(sr.ReadToEnd());
			sw.Flush();
		}
		public void Decomp(Stream fromStream, Stream toStream)
		{
			GZipInputStream s = new GZipInputStream(fromStream);
			int size = 2048;
			byte[] writeData = new byte[2048];
			while (true)
			{
				size = s.Read(writeData, 0, size);
				if (size > 0)
					toStream.Write(writeData, 0, size);
				else
					break;
			}
			s.Close();
			// Rewinding is required, or deserialization would start at the end of the freshly
			// written data.
			toStream.Position=0;
		}
		public void Comp(Stream fromStream, Stream toStream)
		{
			GZipOutputStream s = new GZipOutputStream(toStream);
			
			// The whole serialized message is buffered at once, sized from the MemoryStream's
			// length.
			byte[] data=new byte[fromStream.Length];
			fromStream.Position=0;
			fromStream.Read(data, 0, (int)fromStream.Length);
			s.Write(data, 0, data.Length);
			// Closing finishes the gzip output so its trailer is written.
			s.Close();
			
		}
		private String ConverByteToString(Byte[] buffer)
		{
			// Decodes as UTF-8 in two passes: first count the characters, then fill an array of
			// exactly that size.
			Decoder Dec = System.Text.Encoding.UTF8.GetDecoder();
			int Count;
			Count = Dec.GetCharCount(buffer, 0, buffer.Length);
			char[] chars = new char[Count];
			int k;
			k = Dec.GetChars(buffer, 0, buffer.Length, chars, 0);
			return new string(chars);
		}
		private byte[] ConvertStrToByte(string sourceStr)
		{
			// Encodes with the system default code page, not UTF-8; passing true flushes the
			// encoder's state at the end.
			Encoder Enc = System.Text.Encoding.Default.GetEncoder();
			int Count;
			Count = Enc.GetByteCount(sourceStr.ToCharArray(),0, sourceStr.Length, true);
			Byte[] bytes = new byte[Count];
			int i =Enc.GetBytes(sourceStr.ToCharArray(), 0, sourceStr.Length, bytes, 0, true);
			return bytes;
		}

	}
	/// <summary>
	/// Placing this attribute on a web method makes the runtime attach ServerSoapExtension to it;
	/// Priority orders it among other extensions.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class ServerSoapExtensionAttribute : SoapExtensionAttribute
	{
		private int priority;
		public override int Priority
		{
			get
			{
				return this.priority;
			}
			set
			{
				this.priority=value;
			}
		}
		public override System.Type ExtensionType
		{
			get{return typeof(ServerSoapExtension);}
		}
	}

}
