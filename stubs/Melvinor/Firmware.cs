// Stands in for the maker's library (Melvinor): firmware update images. The image format is this
// replacement's own; all numbers are little endian, a string is a length byte and ASCII:
//   "MFWU"                                   magic
//   string target, string version
//   byte n, n x (string key, string value)   header entries
//   uint32 header CRC                        CRC-32 of all bytes before it
//   byte m, m x (byte partition, string version, uint32 length, length bytes)   data packets
//   uint32 image CRC                         CRC-32 of all bytes before it
// A gzip-compressed image is unpacked by the caller first.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Melvinor.Text;

namespace Melvinor.Utils
{
	public static class Firmware
	{
		public enum PartitionIdentification : byte
		{
			Boot = 0,
			Firmware = 1,
			Data = 2
		}

		public class CRC
		{
			public CRC(uint stored, uint computed)
			{
				Stored = stored;
				Computed = computed;
			}

			public uint Stored { get; private set; }
			public uint Computed { get; private set; }

			public bool IsValid
			{
				get { return Stored == Computed; }
			}

			public override string ToString()
			{
				return string.Format("0x{0:X8}", Stored);
			}
		}

		public class UpdateBinary
		{
			public string Target { get; internal set; }
			public string Version { get; internal set; }
			public CRC CRC { get; internal set; }
			public Header HeaderData { get; internal set; }
			public List<DataPacket> DataPackets { get; internal set; }

			public DataPacket GetPacket(PartitionIdentification partition)
			{
				return DataPackets.Find(p => p.Partition == partition);
			}

			public class Header
			{
				public interface IEntryViewer
				{
					string Key { get; }
					string Value { get; }
				}

				internal class Entry : IEntryViewer
				{
					public string Key { get; internal set; }
					public string Value { get; internal set; }

					public override string ToString()
					{
						return Key + " = " + Value;
					}
				}

				public CRC CRC { get; internal set; }
				public List<IEntryViewer> Entries { get; internal set; }
			}

			public class DataPacket
			{
				public PartitionIdentification Partition { get; internal set; }
				public string Version { get; internal set; }
				public byte[] Data { get; internal set; }

				public override string ToString()
				{
					return string.Format("{0} {1} ({2} bytes)", Partition, Version, Data.Length);
				}
			}
		}

		/// <summary>
		/// Reads an image; a wrong magic or a short image throws, a wrong CRC is only reported
		/// (CRC.IsValid).
		/// </summary>
		public static UpdateBinary Analize(byte[] image)
		{
			if (image == null || image.Length < 4 || Encoding.ASCII.GetString(image, 0, 4) != "MFWU")
				throw new InvalidDataException("Not a firmware update image.");
			try
			{
				var r = new BinaryReader(new MemoryStream(image), Encoding.ASCII);
				r.ReadBytes(4);
				var ub = new UpdateBinary();
				ub.Target = ReadString(r);
				ub.Version = ReadString(r);
				var header = new UpdateBinary.Header();
				header.Entries = new List<UpdateBinary.Header.IEntryViewer>();
				for (int n = r.ReadByte(); n > 0; n--)
					header.Entries.Add(new UpdateBinary.Header.Entry { Key = ReadString(r), Value = ReadString(r) });
				int headerLength = (int)r.BaseStream.Position;
				header.CRC = new CRC(r.ReadUInt32(), ByteTools.Crc32(image, 0, headerLength));
				ub.HeaderData = header;
				ub.DataPackets = new List<UpdateBinary.DataPacket>();
				for (int m = r.ReadByte(); m > 0; m--)
				{
					var p = new UpdateBinary.DataPacket();
					p.Partition = (PartitionIdentification)r.ReadByte();
					p.Version = ReadString(r);
					int length = r.ReadInt32();
					p.Data = r.ReadBytes(length);
					if (p.Data.Length != length)
						throw new EndOfStreamException();
					ub.DataPackets.Add(p);
				}
				int bodyLength = (int)r.BaseStream.Position;
				ub.CRC = new CRC(r.ReadUInt32(), ByteTools.Crc32(image, 0, bodyLength));
				return ub;
			}
			catch (EndOfStreamException)
			{
				throw new InvalidDataException("The firmware update image is truncated.");
			}
		}

		private static string ReadString(BinaryReader r)
		{
			int length = r.ReadByte();
			byte[] b = r.ReadBytes(length);
			if (b.Length != length)
				throw new EndOfStreamException();
			return Encoding.ASCII.GetString(b);
		}
	}
}
