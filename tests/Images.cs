/*
 * Builds a one-packet image byte by byte, with switches for the version, the packet type and
 * corrupting either CRC, and saves images into a folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Melvinor.Text;

namespace FWUUI.Tests
{
	/// <summary>
	/// Writes firmware images in the format of stubs/Melvinor/Firmware.cs.
	/// </summary>
	static class Images
	{
		public static byte[] Build(string version = "0123.46", bool firmwarePacket = true, bool badHeaderCrc = false, bool badImageCrc = false)
		{
			var ms = new MemoryStream();
			var w = new BinaryWriter(ms);
			w.Write(Encoding.ASCII.GetBytes("MFWU"));
			Str(w, "StandIn-1");
			Str(w, version);
			w.Write((byte)1);
			Str(w, "Product");
			Str(w, "StandIn-1");
			// The header CRC covers every byte written so far. XOR 1 flips its lowest bit, so it
			// mismatches without changing the length.
			w.Write(ByteTools.Crc32(ms.ToArray()) ^ (badHeaderCrc ? 1u : 0u));
			w.Write((byte)1);
			w.Write((byte)(firmwarePacket ? 1 : 2));
			Str(w, version);
			w.Write(3000);
			w.Write(new byte[3000]);
			// The image CRC covers the header, the header CRC and the packet.
			w.Write(ByteTools.Crc32(ms.ToArray()) ^ (badImageCrc ? 1u : 0u));
			return ms.ToArray();
		}

		static void Str(BinaryWriter w, string s)
		{
			// One length byte and then the ASCII bytes, so "StandIn-1" takes 10 bytes.
			w.Write((byte)s.Length);
			w.Write(Encoding.ASCII.GetBytes(s));
		}

		public static string Save(string folder, string name, byte[] image)
		{
			string path = Path.Combine(folder, name);
			File.WriteAllBytes(path, image);
			return path;
		}
	}
}
