// Plain stand-in for the handset device (a device is not rebuilt here). Every port is a folder
// under the folder that MELVINOR_HANDSETS names (default: stubs/handsets):
//   port.ini    key=value: caption, active (1/0), name (AT^WPPN), mode (0 normal, 1 emergency),
//               product, firmware, serial, url, interface (USB or other), state (Attached or
//               ReadyToAttach), feature (feature id, hex)
//   fs/         the handset's file system ("/Nvm Data/123.eep" is fs/Nvm Data/123.eep)
//   nvm.bin     its NVM contents
//   image.xml   its settings and lists: <Image><Settings>...</Settings><Lists>...</Lists></Image>
// It answers AT command lines and OBEX packets from and into that folder; unknown commands
// answer ERROR.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Melvinor.Protocols.Obex;
using Melvinor.Text;
using Melvinor.Utils;

namespace Melvinor.IO
{
	/// <summary>
	/// Emulates a device on one port from its folder. Receive appends incoming bytes and, under a
	/// lock, splits off whole units: a line up to CR when the first byte is A or a, otherwise an
	/// OBEX packet whose length is in bytes 1 and 2. An incomplete unit waits for more bytes. Each
	/// answer goes into an output queue that Transmit drains one byte per call, giving -1 when it
	/// is empty. An AT answer is the command's lines and then OK, followed by any queued
	/// unsolicited lines. It is ERROR when the command is unknown, returns null or throws. For
	/// OBEX, a FileNotFoundException answers NOT_FOUND and any other exception BAD_REQUEST. Setting
	/// a key rewrites port.ini at once. Firmware and image transfers keep their state in fields
	/// between commands.
	/// </summary>
	internal class StandInHandset
	{
		public const string ROOT_VARIABLE = "MELVINOR_HANDSETS";
		public const int IMAGE_PACKET_SIZE = 256;

		private readonly string _dir;
		private readonly Dictionary<string, string> _settings;
		private readonly List<byte> _in = new List<byte>();
		private readonly Queue<byte> _out = new Queue<byte>();
		private readonly List<string> _unsolicited = new List<string>();
		private MemoryStream _firmware;
		private byte[][] _upload;
		private int _uploadLength;
		private uint _uploadCrc;
		private byte[] _download;
		private int _downloadNext;

		public static string Root
		{
			get { return Environment.GetEnvironmentVariable(ROOT_VARIABLE) ?? Path.Combine("stubs", "handsets"); }
		}

		private StandInHandset(string dir, Dictionary<string, string> settings)
		{
			_dir = dir;
			_settings = settings;
		}

		public static Dictionary<string, string> ReadSettings(string dir)
		{
			string file = Path.Combine(dir, "port.ini");
			if (!File.Exists(file))
				return null;
			return File.ReadAllLines(file).Where(l => l.Contains('=')).ToDictionary(
				l => l.Substring(0, l.IndexOf('=')).Trim(), l => l.Substring(l.IndexOf('=') + 1).Trim());
		}

		public static string Get(Dictionary<string, string> settings, string key)
		{
			string value;
			return settings.TryGetValue(key, out value) ? value : "";
		}

		public static StandInHandset Open(string port)
		{
			string dir = Path.Combine(Root, port ?? "");
			var settings = string.IsNullOrEmpty(port) ? null : ReadSettings(dir);
			if (settings == null)
				throw new IOException(string.Format("The port '{0}' does not exist.", port));
			return new StandInHandset(dir, settings);
		}

		private string this[string key]
		{
			get { return Get(_settings, key); }
			set
			{
				_settings[key] = value;
				File.WriteAllLines(Path.Combine(_dir, "port.ini"), _settings.Select(s => s.Key + "=" + s.Value));
			}
		}

		public void Receive(byte[] data)
		{
			lock (this)
			{
				_in.AddRange(data);
				for (;;)
				{
					if (_in.Count == 0)
						return;
					if (_in[0] == 'A' || _in[0] == 'a')
					{
						int cr = _in.IndexOf((byte)'\r');
						if (cr < 0)
							return;
						string line = Encoding.ASCII.GetString(_in.GetRange(0, cr).ToArray()).Trim();
						_in.RemoveRange(0, cr + 1);
						AnswerAT(line);
					}
					else
					{
						int length = _in.Count < 3 ? int.MaxValue : (_in[1] << 8) | _in[2];
						if (_in.Count < length)
							return;
						byte[] packet = _in.GetRange(0, length).ToArray();
						_in.RemoveRange(0, length);
						Response response;
						try
						{
							response = AnswerObex(Request.Decode(packet));
						}
						catch (FileNotFoundException)
						{
							response = new Response(Response.NOT_FOUND);
						}
						catch (Exception)
						{
							response = new Response(Response.BAD_REQUEST);
						}
						foreach (byte b in response.Encode())
							_out.Enqueue(b);
					}
				}
			}
		}

		public int Transmit()
		{
			lock (this)
				return _out.Count > 0 ? _out.Dequeue() : -1;
		}

		private void Emit(string line)
		{
			foreach (byte b in Encoding.ASCII.GetBytes(line + "\r\n"))
				_out.Enqueue(b);
		}

		private void AnswerAT(string line)
		{
			string[] answer;
			try
			{
				answer = Command(line);
			}
			catch (Exception)
			{
				answer = null;
			}
			if (answer == null)
			{
				Emit("ERROR");
				return;
			}
			foreach (string a in answer)
				Emit(a);
			Emit("OK");
			_unsolicited.ForEach(Emit);
			_unsolicited.Clear();
		}

		/// <summary>
		/// The answer lines of one command line; null answers ERROR.
		/// </summary>
		private string[] Command(string line)
		{
			int eq = line.IndexOf('=');
			string command = (eq < 0 ? line : line.Substring(0, eq)).ToUpperInvariant();
			string[] args = eq < 0 ? new string[0] : line.Substring(eq + 1).Split(',');
			switch (command)
			{
				case "AT":
				case "ATZ": return new string[0];
				case "AT^WPPN": return new[] { this["name"] };
				case "AT^SGST": return new[] { "^SGST: " + this["mode"] + ",0" };
				case "AT^HSMM?": return new[] { "^HSMM: " + this["mode"] };
				case "AT+CGMM": return new[] { "+CGMM: " + this["product"] };
				case "AT+CGMR": return new[] { "+CGMR: " + this["firmware"] };
				case "AT+CGSN": return new[] { "+CGSN: " + this["serial"] };
				case "AT^SURL?": return new[] { "^SURL: \"" + this["url"] + "\"" };
				case "AT^SFEA?": return new[] { "^SFEA: " + this["feature"] };
				case "AT^SCON?":
					return new[] { string.Format("^SCON: {0},{1}", this["interface"] == "USB" ? 0 : 1, this["state"] == "ReadyToAttach" ? 1 : 0) };
				case "AT^FWUC":
					return new[] { args[0] == this["firmware"] ? "^FWUC: 0" : "^FWUC: 1," + int.Parse(args[1]) };
				case "AT^FWUS":
					if (this["interface"] != "USB")
						return new[] { "^FWU: FAILED,1" };
					_firmware = new MemoryStream();
					return new[] { "^FWU: OK" };
				case "AT^FWUD":
					if (_firmware == null || int.Parse(args[0]) != _firmware.Length)
						return null;
					byte[] block = ByteTools.FromHexString(args[1]);
					_firmware.Write(block, 0, block.Length);
					return new string[0];
				case "AT^FWUE":
					return new[] { "^FWU: " + Flash() };
				case "AT^HSIMG":
					return ImageTransfer(args);
				default: return null;
			}
		}

		/// <summary>
		/// Checks the received image and takes its version.
		/// </summary>
		private string Flash()
		{
			Firmware.UpdateBinary ub;
			try
			{
				ub = Firmware.Analize(_firmware.ToArray());
			}
			catch (InvalidDataException)
			{
				return "FAILED,0";
			}
			if (!ub.CRC.IsValid || !ub.HeaderData.CRC.IsValid)
				return "FAILED,0";
			this["firmware"] = ub.Version;
			this["state"] = "Attached";
			return "FINISHED";
		}

		private string FsPath(string path)
		{
			return Path.Combine(Path.Combine(_dir, "fs"), path.TrimStart('/'));
		}

		private string NvmDataFile
		{
			get { return FsPath("/Nvm Data/" + this["firmware"].Split('.')[0].TrimStart('0') + ".eep"); }
		}

		private Response AnswerObex(Request request)
		{
			Header appParams = request.Find(Header.APP_PARAMS);
			Header name = request.Find(Header.NAME);
			Header type = request.Find(Header.TYPE);
			byte[] body = request.Body;
			var response = new Response(Response.OK);
			switch (request.Code & ~Request.FINAL)
			{
				case Request.GET:
					if (appParams != null && appParams.Data[0] == 0x33 && appParams.Data[2] == 1)
					{
						Directory.CreateDirectory(Path.GetDirectoryName(NvmDataFile));
						File.Copy(Path.Combine(_dir, "nvm.bin"), NvmDataFile, true);
					}
					else if (appParams != null && appParams.Data[0] == 0x33 && appParams.Data[2] == 2)
						File.WriteAllBytes(Path.Combine(_dir, "nvm.bin"), File.ReadAllBytes(NvmDataFile));
					else if (type != null && type.Text == "x-obex/folder-listing")
						response.Headers.Add(new Header(Header.END_OF_BODY, Encoding.UTF8.GetBytes(Listing(FsPath(name.Text)))));
					else
						response.Headers.Add(new Header(Header.END_OF_BODY, File.ReadAllBytes(FsPath(name.Text))));
					return response;
				case Request.PUT:
					string file = FsPath(name.Text);
					if (body != null)
					{
						Directory.CreateDirectory(Path.GetDirectoryName(file));
						File.WriteAllBytes(file, body);
					}
					else if (File.Exists(file))
						File.Delete(file);
					else
						return new Response(Response.NOT_FOUND);
					return response;
				default:
					return new Response(Response.BAD_REQUEST);
			}
		}

		private static string Listing(string folder)
		{
			if (!Directory.Exists(folder))
				throw new FileNotFoundException(folder);
			var doc = new XmlDocument();
			var root = doc.AppendChild(doc.CreateElement("folder-listing"));
			foreach (var f in new DirectoryInfo(folder).GetFiles().OrderBy(f => f.Name))
			{
				var e = (XmlElement)root.AppendChild(doc.CreateElement("file"));
				e.SetAttribute("name", f.Name);
				e.SetAttribute("size", f.Length.ToString(CultureInfo.InvariantCulture));
				e.SetAttribute("modified", XmlConvert.ToString(f.LastWriteTimeUtc, XmlDateTimeSerializationMode.Utc));
			}
			return doc.OuterXml;
		}

		/// <summary>
		/// The settings-and-lists image, in packets with CRCs. AT^HSIMG=
		///   1                     start an upload: "^HSIMGU: packet size"
		///   2,length,crc          the upload's length and CRC-32
		///   3,index,crc,hex       one packet
		///   4                     check and store the upload; statuses follow unsolicited
		///   5,parts               start a download of parts (S settings, L lists):
		///                         "^HSIMGD: length,packets,crc"
		///   6[,index]             a packet (the next one): "^HSIMGD: index,crc,hex"
		/// </summary>
		private string[] ImageTransfer(string[] args)
		{
			string imageFile = Path.Combine(_dir, "image.xml");
			switch (int.Parse(args[0]))
			{
				case 1:
					_upload = null;
					return new[] { "^HSIMGU: " + IMAGE_PACKET_SIZE };
				case 2:
					_uploadLength = int.Parse(args[1]);
					_uploadCrc = uint.Parse(args[2], NumberStyles.HexNumber);
					_upload = new byte[(_uploadLength + IMAGE_PACKET_SIZE - 1) / IMAGE_PACKET_SIZE][];
					return new string[0];
				case 3:
					byte[] packet = ByteTools.FromHexString(args[3]);
					if (ByteTools.Crc32(packet) != uint.Parse(args[2], NumberStyles.HexNumber))
						return null;
					_upload[int.Parse(args[1])] = packet;
					return new string[0];
				case 4:
					byte[] data = ByteTools.Join(_upload);
					if (data.Length != _uploadLength || ByteTools.Crc32(data) != _uploadCrc)
						return null;
					var uploaded = new XmlDocument();
					uploaded.LoadXml(Encoding.UTF8.GetString(data));
					var image = new XmlDocument();
					image.Load(imageFile);
					int total = 0;
					foreach (XmlElement part in uploaded.DocumentElement.ChildNodes.OfType<XmlElement>().ToList())
					{
						XmlNode old = image.DocumentElement[part.Name];
						XmlNode imported = image.ImportNode(part, true);
						if (old != null)
							image.DocumentElement.ReplaceChild(imported, old);
						else
							image.DocumentElement.AppendChild(imported);
						int items = part.ChildNodes.OfType<XmlElement>().Count();
						total += items;
						_unsolicited.Add(string.Format("^HSIMGS: {0},{1},{1},0", part.Name, items));
					}
					image.Save(imageFile);
					_unsolicited.Add(string.Format("^HSIMGS: Image,{0},{0},1", total));
					return new string[0];
				case 5:
					var source = new XmlDocument();
					source.Load(imageFile);
					var download = new XmlDocument();
					var root = (XmlElement)download.AppendChild(download.CreateElement("Image"));
					root.SetAttribute("fid", this["feature"]);
					foreach (var part in new[] { "Settings", "Lists" })
						if (args[1].Contains(part[0]) && source.DocumentElement[part] != null)
							root.AppendChild(download.ImportNode(source.DocumentElement[part], true));
					_download = Encoding.UTF8.GetBytes(download.OuterXml);
					_downloadNext = 0;
					return new[] { string.Format("^HSIMGD: {0},{1},{2:X8}", _download.Length,
						(_download.Length + IMAGE_PACKET_SIZE - 1) / IMAGE_PACKET_SIZE, ByteTools.Crc32(_download)) };
				case 6:
					int index = args.Length > 1 ? int.Parse(args[1]) : _downloadNext;
					_downloadNext = index + 1;
					if (_download == null || index * IMAGE_PACKET_SIZE >= _download.Length)
						return null;
					byte[] next = _download.Skip(index * IMAGE_PACKET_SIZE).Take(IMAGE_PACKET_SIZE).ToArray();
					return new[] { string.Format("^HSIMGD: {0},{1:X8},{2}", index, ByteTools.Crc32(next), ByteTools.ToHexStringNoPrefix(next)) };
				default:
					return null;
			}
		}
	}
}
