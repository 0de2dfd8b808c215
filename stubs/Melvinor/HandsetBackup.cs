// Stands in for the maker's library (Melvinor): the handset backup of the page UIPageDump. A
// backup file is this XML, XORed with XORSeqBufferedWriter's key sequence:
//   <HandsetBackup>
//     <Files fid="feature id length and id, hex" crc="CRC-32">the files (XMLSerializator)</Files>
//     <Dump crc="CRC-32">the settings and lists: <Image fid="..."><Settings/><Lists/></Image></Dump>
//   </HandsetBackup>
// Own code, written from its callers; the AT^HSIMG commands are those that StandInHandset answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Melvinor.Protocols.AT.ResponseParser;
using Melvinor.Text;

namespace Melvinor.Protocols.AT.Struct
{
	public class StatusHsImgResult
	{
		public string Name { get; internal set; }
		public int Stored { get; internal set; }
		public int ToStore { get; internal set; }
		public bool UploadResultComplete { get; internal set; }

		public override string ToString()
		{
			return string.Format("{0} {1}/{2}{3}", Name, Stored, ToStore, UploadResultComplete ? " complete" : "");
		}
	}
}

namespace Melvinor.Protocols.AT.ResponseParser
{
	/// <summary>
	/// Parses one answer line "^PREFIX: a,b,c".
	/// </summary>
	public abstract class Parser
	{
		public abstract object Parse(string line);

		protected static string[] Fields(string line, string prefix)
		{
			if (!line.StartsWith(prefix + ": "))
				throw new FormatException("Unexpected answer: " + line);
			return line.Substring(prefix.Length + 2).Split(',');
		}
	}

	/// <summary>
	/// "^HSIMGU: packet size" gives the packet size.
	/// </summary>
	public class UploadHsImgResult : Parser
	{
		public override object Parse(string line)
		{
			return int.Parse(Fields(line, "^HSIMGU")[0]);
		}
	}

	/// <summary>
	/// Any answer line, as it is.
	/// </summary>
	public class Plain : Parser
	{
		public override object Parse(string line)
		{
			return line;
		}
	}

	/// <summary>
	/// "^HSIMGD: ..." gives its fields.
	/// </summary>
	public class DownloadHsImgResult : Parser
	{
		public override object Parse(string line)
		{
			return Fields(line, "^HSIMGD");
		}
	}

	/// <summary>
	/// "^HSIMGS: name,stored,to store,complete" gives a Struct.StatusHsImgResult.
	/// </summary>
	public class StatusHsImgResult : Parser
	{
		public override object Parse(string line)
		{
			string[] f = Fields(line, "^HSIMGS");
			return new Struct.StatusHsImgResult
			{
				Name = f[0],
				Stored = int.Parse(f[1]),
				ToStore = int.Parse(f[2]),
				UploadResultComplete = f[3] == "1"
			};
		}
	}
}

namespace Melvinor.Text
{
	public class XMLSerializator
	{
		private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(List<Devices.FilesystemEntry>));

		public static string Serialize(List<Devices.FilesystemEntry> entries)
		{
			var writer = new StringWriter();
			Serializer.Serialize(writer, entries);
			return writer.ToString();
		}

		public List<Devices.FilesystemEntry> Deserialize(string xml)
		{
			return (List<Devices.FilesystemEntry>)Serializer.Deserialize(new StringReader(xml));
		}
	}

	/// <summary>
	/// Collects what is written to Stream; Save writes it to the file XORed with a key sequence.
	/// </summary>
	public class XORSeqBufferedWriter
	{
		private readonly string _path;
		private readonly MemoryStream _stream = new MemoryStream();

		public XORSeqBufferedWriter(string path)
		{
			_path = path;
		}

		public Stream Stream
		{
			get { return _stream; }
		}

		public void Save()
		{
			File.WriteAllBytes(_path, Xor(_stream.ToArray()));
		}

		/// <summary>
		/// XORs with the key sequence (a linear congruential sequence); applied twice it gives the
		/// data back.
		/// </summary>
		public static byte[] Xor(byte[] data)
		{
			var result = new byte[data.Length];
			uint k = 0x2F6B9A15;
			for (int i = 0; i < data.Length; i++)
			{
				k = k * 1103515245 + 12345;
				result[i] = (byte)(data[i] ^ (k >> 16));
			}
			return result;
		}
	}
}

namespace Melvinor.Devices
{
	/// <summary>
	/// One file of a backup; Content is base64.
	/// </summary>
	public class FilesystemEntry
	{
		public string Name;
		public string Path;
		public long Size;
		public string Modified;
		public string Kind;
		public string UserPerm;
		public string Content;
	}

	public class HandsetBackupUpload
	{
		public int PacketSize = 256;
		public byte[] Data = new byte[0];
		public byte[] Packet;
		public int numberOfHsImgPackets;

		public void PrepareImageToUpload(string xml)
		{
			Data = Encoding.UTF8.GetBytes(xml);
			numberOfHsImgPackets = (Data.Length + PacketSize - 1) / PacketSize;
		}

		public void PrepareImagePacketToUpload(int index)
		{
			Packet = new byte[Math.Min(PacketSize, Data.Length - index * PacketSize)];
			Array.Copy(Data, index * PacketSize, Packet, 0, Packet.Length);
		}
	}

	public class HandsetBackupDownload
	{
		public enum DataType
		{
			/// <summary>The last packet.</summary>
			DumpLists,
			/// <summary>All that was downloaded.</summary>
			DumpAll
		}

		public int downloadHsImgSize;
		public int numberOfHsImgPacketsLeft;
		public uint downloadHsImgCrc;
		/// <summary>Hex of what was downloaded so far, and of the last packet.</summary>
		public string downloadHsImg = "";
		public string downloadHsImgPacket = "";
		public uint downloadHsImgPacketCrc;

		public void VerifyDownloadedDataCrcAndLength(DataType type)
		{
			byte[] data = ByteTools.FromHexString(type == DataType.DumpAll ? downloadHsImg : downloadHsImgPacket);
			uint crc = type == DataType.DumpAll ? downloadHsImgCrc : downloadHsImgPacketCrc;
			if (ByteTools.Crc32(data) != crc)
				throw new InvalidDataException(string.Format("{0}: CRC {1:X8} expected, {2:X8} found.", type, crc, ByteTools.Crc32(data)));
			if (type == DataType.DumpAll && data.Length != downloadHsImgSize)
				throw new InvalidDataException(string.Format("{0} bytes expected, {1} found.", downloadHsImgSize, data.Length));
		}

		public string GetUtf8DownloadHsImgString()
		{
			return Encoding.UTF8.GetString(ByteTools.FromHexString(downloadHsImg));
		}
	}

	/// <summary>
	/// A handset backup: its files, settings and lists; what is read from the handset, what is
	/// written to a backup file and back.
	/// </summary>
	public class HandsetBackup
	{
		public const string HS_IMG_FD_EXT = ".hsb";
		public const string HS_IMG_FD_FILTER = "Handset backup (*.hsb)|*.hsb|All files (*.*)|*.*";
		public const string HS_IMG_XML_IMAGE_FILES_PART_CODE = "F";
		public const string HS_IMG_XML_IMAGE_SETTINGS_PART_CODE = "S";
		public const string HS_IMG_XML_IMAGE_LISTS_PART_CODE = "L";
		public static readonly string HS_IMG_VIEW_STARTING_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
		/// <summary>The handset folders whose files a backup holds.</summary>
		public static readonly string[] HS_IMG_FOLDERS = { "/Pictures", "/Sounds" };

		public int waitForResultsTimeoutMin = 5;
		public bool bImageSettings, bImageFiles, bImageLists;
		public string fileContent, ffsSection, settingsLists, filePath;
		public XmlDocument MergedDocument;
		public readonly TreeView TreeView = new TreeView();
		public HandsetBackupUpload HandsetBackupUpload;
		public HandsetBackupDownload HandsetBackupDownload;

		private XmlDocument _document;
		private string _ffsFid, _dumpText, _dumpCrc;
		private XmlElement _ffsNode, _dumpNode;

		public HandsetBackup()
		{
			Clear();
		}

		public void Clear()
		{
			fileContent = "";
			ffsSection = settingsLists = filePath = null;
			_document = null;
			_ffsFid = _dumpText = _dumpCrc = null;
			_ffsNode = _dumpNode = null;
			MergedDocument = new XmlDocument();
			TreeView.Nodes.Clear();
			HandsetBackupUpload = new HandsetBackupUpload();
			HandsetBackupDownload = new HandsetBackupDownload();
		}

		private static string Crc(string text)
		{
			return ByteTools.Crc32(text).ToString("X8");
		}

		private static XmlElement Parse(string xml)
		{
			var doc = new XmlDocument();
			doc.LoadXml(xml);
			return doc.DocumentElement;
		}

		#region Backup file
		/// <summary>
		/// Reads a backup file: the XOR undone, the text in fileContent.
		/// </summary>
		public void ReadFileContentToString(Stream stream)
		{
			using (stream)
			{
				var ms = new MemoryStream();
				stream.CopyTo(ms);
				fileContent = new StreamReader(new MemoryStream(XORSeqBufferedWriter.Xor(ms.ToArray())), Encoding.UTF8, true).ReadToEnd();
			}
		}

		public bool LoadFileStringToXml()
		{
			try
			{
				_document = new XmlDocument();
				_document.LoadXml(fileContent);
				return true;
			}
			catch (XmlException)
			{
				return false;
			}
		}

		/// <summary>
		/// From a loaded backup: the file part (ffsSection) and the settings and lists that the
		/// options choose (settingsLists).
		/// </summary>
		public void PrepareSettingsLists()
		{
			XmlElement files = _document.DocumentElement["Files"];
			XmlElement dump = _document.DocumentElement["Dump"];
			ffsSection = bImageFiles && files != null ? files.OuterXml : null;
			if (dump == null || !(bImageSettings || bImageLists))
				return;
			_dumpText = dump.InnerText;
			_dumpCrc = dump.GetAttribute("crc");
			try
			{
				XmlElement image = Parse(_dumpText);
				if (!bImageSettings && image["Settings"] != null)
					image.RemoveChild(image["Settings"]);
				if (!bImageLists && image["Lists"] != null)
					image.RemoveChild(image["Lists"]);
				settingsLists = image.OuterXml;
			}
			catch (XmlException)
			{
				// A damaged part goes on as it is; ValidateDumpCrc refuses it.
				settingsLists = _dumpText;
			}
		}

		/// <summary>
		/// Checks the file part's feature id and CRC; when they hold, ffsSection keeps the files
		/// alone.
		/// </summary>
		public bool ValidateAndRemoveFfsFIDAndCrc(byte[] featureFid)
		{
			try
			{
				XmlElement files = Parse(ffsSection);
				string fid = ByteTools.ToHexStringNoPrefix(ByteTools.Join(new[] { (byte)featureFid.Length }, featureFid));
				if (!string.Equals(files.GetAttribute("fid"), fid, StringComparison.OrdinalIgnoreCase)
					|| files.GetAttribute("crc") != Crc(files.InnerText))
					return false;
				ffsSection = files.InnerText;
				return true;
			}
			catch (XmlException)
			{
				return false;
			}
		}

		public bool ValidateDumpCrc()
		{
			return _dumpText != null && _dumpCrc == Crc(_dumpText);
		}

		public bool ValidateFeatures(byte[] featureFid)
		{
			try
			{
				return string.Equals(Parse(settingsLists).GetAttribute("fid"), ByteTools.ToHexStringNoPrefix(featureFid), StringComparison.OrdinalIgnoreCase);
			}
			catch (XmlException)
			{
				return false;
			}
		}

		public void AddFilesystemEntriesFIDAndCrc(string featureFidHex)
		{
			_ffsFid = featureFidHex;
		}

		public bool LoadFfsStringToXml()
		{
			try
			{
				Parse(ffsSection);
				return true;
			}
			catch (XmlException)
			{
				return false;
			}
		}

		public bool PrepareFfsNode()
		{
			if (ffsSection == null)
				return true;
			_ffsNode = MergedDocument.CreateElement("Files");
			_ffsNode.SetAttribute("fid", _ffsFid);
			_ffsNode.SetAttribute("crc", Crc(ffsSection));
			_ffsNode.InnerText = ffsSection;
			return true;
		}

		public bool PrepareDumpNode()
		{
			if (string.IsNullOrEmpty(fileContent))
				return true;
			_dumpNode = MergedDocument.CreateElement("Dump");
			_dumpNode.SetAttribute("crc", Crc(fileContent));
			_dumpNode.InnerText = fileContent;
			return true;
		}

		public bool AnyNodeExists()
		{
			return _ffsNode != null || _dumpNode != null;
		}

		public bool BuildFinalXml()
		{
			XmlNode root = MergedDocument.AppendChild(MergedDocument.CreateElement("HandsetBackup"));
			foreach (XmlElement node in new[] { _ffsNode, _dumpNode })
				if (node != null)
					root.AppendChild(node);
			return true;
		}
		#endregion

		#region Files
		public void CollectNodes()
		{
			TreeView.Nodes.Clear();
			foreach (string folder in HS_IMG_FOLDERS)
				TreeView.Nodes.Add(folder);
		}

		public FilesystemEntry HsImgPrepareFilesystemEntry(Handset dev, HandsetFileInfo file, string path)
		{
			byte[] content = dev.FileSystem.GetFile(path + "/" + file.Name);
			return new FilesystemEntry
			{
				Name = file.Name,
				Path = path,
				Size = content.Length,
				Modified = XmlConvert.ToString(file.Modified, XmlDateTimeSerializationMode.Utc),
				Kind = "file",
				UserPerm = "rw",
				Content = Convert.ToBase64String(content)
			};
		}

		/// <summary>
		/// A date that can't be read becomes now.
		/// </summary>
		public void HsImgVerifyFileModifiedDateTime(ref FilesystemEntry e)
		{
			DateTime d;
			if (!DateTime.TryParse(e.Modified, out d))
				e.Modified = XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc);
		}

		/// <summary>
		/// The checks below mark a bad entry with an empty UserPerm, or a null payload.
		/// </summary>
		public void HsImgVerifyFileSize(ref FilesystemEntry e)
		{
			if (e.Size < 0)
				e.UserPerm = "";
		}

		public void HsImgVerifyAndGetFileContentBytes(ref FilesystemEntry e, ref byte[] payload)
		{
			try
			{
				payload = Convert.FromBase64String(e.Content ?? "");
				if (payload.Length != e.Size)
					payload = null;
			}
			catch (FormatException)
			{
				payload = null;
			}
		}

		public void HsImgVerifyFileKind(ref FilesystemEntry e)
		{
			if (e.Kind != "file")
				e.UserPerm = "";
		}

		public void HsImgVerifyFileFields(ref FilesystemEntry e)
		{
			if (string.IsNullOrEmpty(e.Name) || e.Name.Contains("/") || string.IsNullOrEmpty(e.Path) || e.UserPerm == null)
				e.UserPerm = "";
		}
		#endregion

		#region Settings and lists transfer (AT^HSIMG)
		private static AT.Result Send(HandsetDriver hd, Parser r, string command)
		{
			AT.Result result = hd.InvokeAT(command);
			for (int i = 0; i < result.Count; i++)
				r.Parse(result[i]);
			return result;
		}

		public static void HsImgIndicateListTransfer(HandsetBackup hb, UploadHsImgResult r, HandsetDriver hd)
		{
			hb.HandsetBackupUpload.PacketSize = (int)r.Parse(Send(hd, r, "AT^HSIMG=1")[0]);
		}

		public static void HsImgIndicateDataPacketInfo(HandsetBackup hb, Plain r, HandsetDriver hd)
		{
			byte[] data = hb.HandsetBackupUpload.Data;
			Send(hd, r, string.Format("AT^HSIMG=2,{0},{1:X8}", data.Length, ByteTools.Crc32(data)));
		}

		public static void HsImgIndicateDataPacket(HandsetBackup hb, Plain r, HandsetDriver hd, int index)
		{
			byte[] packet = hb.HandsetBackupUpload.Packet;
			Send(hd, r, string.Format("AT^HSIMG=3,{0},{1:X8},{2}", index, ByteTools.Crc32(packet), ByteTools.ToHexStringNoPrefix(packet)));
		}

		/// <summary>
		/// Asks the handset to check and store the upload; its statuses follow as unsolicited
		/// "^HSIMGS:" lines.
		/// </summary>
		public static void HsImgVerifyUpload(HandsetBackup hb, Plain r, HandsetDriver hd)
		{
			Send(hd, r, "AT^HSIMG=4");
		}

		/// <summary>
		/// Starts the download of the parts (S settings, L lists; null: as the options choose).
		/// </summary>
		public static void HsImgRequestListTransfer(HandsetBackup hb, DownloadHsImgResult r, HandsetDriver hd, string parts)
		{
			parts = parts ?? (hb.bImageSettings ? HS_IMG_XML_IMAGE_SETTINGS_PART_CODE : "") + (hb.bImageLists ? HS_IMG_XML_IMAGE_LISTS_PART_CODE : "");
			var f = (string[])r.Parse(hd.InvokeAT("AT^HSIMG=5," + parts)[0]);
			HandsetBackupDownload d = hb.HandsetBackupDownload;
			d.downloadHsImgSize = int.Parse(f[0]);
			d.numberOfHsImgPacketsLeft = int.Parse(f[1]);
			d.downloadHsImgCrc = uint.Parse(f[2], System.Globalization.NumberStyles.HexNumber);
			d.downloadHsImg = "";
		}

		/// <summary>
		/// Fetches a packet (null: the next one) into downloadHsImgPacket.
		/// </summary>
		public static void HsImgRequestDataPacket(HandsetBackup hb, DownloadHsImgResult r, HandsetDriver hd, int? index)
		{
			var f = (string[])r.Parse(hd.InvokeAT("AT^HSIMG=6" + (index.HasValue ? "," + index : ""))[0]);
			HandsetBackupDownload d = hb.HandsetBackupDownload;
			d.downloadHsImgPacketCrc = uint.Parse(f[1], System.Globalization.NumberStyles.HexNumber);
			d.downloadHsImgPacket = f[2];
			d.numberOfHsImgPacketsLeft--;
		}
		#endregion
	}
}
