// Stands in for the maker's library (Melvinor): OBEX packets, encoded and decoded as bytes.
// A packet: code (1 byte), length of the whole packet (2 bytes, big endian), headers. A header:
// id, then by the id's top two bits: 00 text (length 2 bytes, UTF-16BE, 0 0 ending), 01 bytes
// (length 2 bytes), 10 one byte, 11 four bytes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Melvinor.Protocols.Obex
{
	public class Header
	{
		public const byte NAME = 0x01;
		public const byte TYPE = 0x42;
		public const byte BODY = 0x48;
		public const byte END_OF_BODY = 0x49;
		public const byte APP_PARAMS = 0x4C;

		public Header(byte id, byte[] data)
		{
			Id = id;
			Data = data;
		}

		public byte Id { get; private set; }
		public byte[] Data { get; private set; }

		public static Header Name(string name)
		{
			return new Header(NAME, Encoding.BigEndianUnicode.GetBytes(name + "\0"));
		}

		public static Header Type(string type)
		{
			return new Header(TYPE, Encoding.ASCII.GetBytes(type + "\0"));
		}

		/// <summary>
		/// The data as text: UTF-16BE for text headers, ASCII otherwise, without the 0 ending.
		/// </summary>
		public string Text
		{
			get { return ((Id & 0xC0) == 0 ? Encoding.BigEndianUnicode : Encoding.ASCII).GetString(Data).TrimEnd('\0'); }
		}

		/// <summary>
		/// Application parameters: tag, length, value triplets.
		/// </summary>
		public static class AppParamsID
		{
			public static Header CreateHeader(byte id, byte value)
			{
				return new Header(APP_PARAMS, new byte[] { id, 1, value });
			}
		}

		internal void Encode(List<byte> buffer)
		{
			buffer.Add(Id);
			switch (Id & 0xC0)
			{
				case 0x80: buffer.Add(Data[0]); break;
				case 0xC0: buffer.AddRange(Data.Take(4)); break;
				default:
					int length = 3 + Data.Length;
					buffer.Add((byte)(length >> 8));
					buffer.Add((byte)length);
					buffer.AddRange(Data);
					break;
			}
		}

		internal static Header Decode(byte[] buffer, ref int offset)
		{
			byte id = buffer[offset];
			int length;
			switch (id & 0xC0)
			{
				case 0x80: length = 2; break;
				case 0xC0: length = 5; break;
				default: length = (buffer[offset + 1] << 8) | buffer[offset + 2]; break;
			}
			int start = (id & 0x80) != 0 ? offset + 1 : offset + 3;
			if (length < start - offset || offset + length > buffer.Length)
				throw new InvalidDataException(string.Format("OBEX header 0x{0:X2}: bad length {1}.", id, length));
			var header = new Header(id, buffer.Skip(start).Take(offset + length - start).ToArray());
			offset += length;
			return header;
		}
	}

	public abstract class Packet
	{
		private readonly List<Header> _headers = new List<Header>();

		protected Packet(byte code)
		{
			Code = code;
		}

		/// <summary>
		/// The opcode of a request, the response code of a response.
		/// </summary>
		public byte Code { get; private set; }

		public List<Header> Headers
		{
			get { return _headers; }
		}

		public Header Find(byte id)
		{
			return _headers.FirstOrDefault(h => h.Id == id);
		}

		/// <summary>
		/// The Body and End-of-Body headers joined; null when there is none.
		/// </summary>
		public byte[] Body
		{
			get
			{
				var parts = _headers.Where(h => h.Id == Header.BODY || h.Id == Header.END_OF_BODY).ToList();
				return parts.Count == 0 ? null : parts.SelectMany(h => h.Data).ToArray();
			}
		}

		public byte[] Encode()
		{
			var buffer = new List<byte> { Code, 0, 0 };
			foreach (Header h in _headers)
				h.Encode(buffer);
			if (buffer.Count > 0xFFFF)
				throw new InvalidDataException("OBEX packet too long.");
			buffer[1] = (byte)(buffer.Count >> 8);
			buffer[2] = (byte)buffer.Count;
			return buffer.ToArray();
		}

		protected static void DecodeHeaders(Packet packet, byte[] buffer)
		{
			if (buffer.Length < 3 || ((buffer[1] << 8) | buffer[2]) != buffer.Length)
				throw new InvalidDataException("OBEX packet length does not match.");
			int offset = 3;
			while (offset < buffer.Length)
				packet._headers.Add(Header.Decode(buffer, ref offset));
		}
	}

	public class Request : Packet
	{
		public const byte PUT = 0x02;
		public const byte GET = 0x03;
		public const byte FINAL = 0x80;

		public Request(byte opcode)
			: base(opcode)
		{
		}

		public static Request Decode(byte[] buffer)
		{
			var request = new Request(buffer[0]);
			DecodeHeaders(request, buffer);
			return request;
		}
	}

	public class Response : Packet
	{
		public const byte OK = 0xA0;
		public const byte BAD_REQUEST = 0xC0;
		public const byte NOT_FOUND = 0xC4;

		public Response(byte code)
			: base(code)
		{
		}

		public bool IsSuccess
		{
			get { return Code == OK; }
		}

		public static Response Decode(byte[] buffer)
		{
			var response = new Response(buffer[0]);
			DecodeHeaders(response, buffer);
			return response;
		}
	}
}
