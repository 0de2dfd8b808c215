// Stands in for the maker's library (Melvinor): byte helpers (hex, joining, CRC-32).
using System;
using System.Linq;
using System.Text;

namespace Melvinor.Text
{
	/// <summary>
	/// Converts hex to bytes and back, joins arrays, and computes a table-driven CRC-32 that the
	/// image transfer checks packets with.
	/// </summary>
	public static class ByteTools
	{
		private static readonly uint[] CrcTable = Enumerable.Range(0, 256).Select(n =>
		{
			uint c = (uint)n;
			for (int k = 0; k < 8; k++)
				c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			return c;
		}).ToArray();

		/// <summary>
		/// CRC-32 (the zlib one) of count bytes from offset.
		/// </summary>
		public static uint Crc32(byte[] data, int offset, int count)
		{
			uint crc = 0xFFFFFFFF;
			for (int i = offset; i < offset + count; i++)
				crc = CrcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			return ~crc;
		}

		public static uint Crc32(byte[] data)
		{
			return Crc32(data, 0, data.Length);
		}

		public static uint Crc32(string text)
		{
			return Crc32(Encoding.UTF8.GetBytes(text));
		}

		public static string ToHexStringNoPrefix(byte[] data)
		{
			return string.Concat(data.Select(b => b.ToString("X2")));
		}

		public static byte[] FromHexString(string hex)
		{
			hex = hex.Trim();
			if (hex.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
				hex = hex.Substring(2);
			if (hex.Length % 2 != 0)
				throw new FormatException("Odd number of hex digits.");
			return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
		}

		public static byte[] Join(params byte[][] parts)
		{
			return parts.SelectMany(p => p).ToArray();
		}
	}
}
