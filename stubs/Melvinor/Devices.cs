// Stands in for the maker's library (Melvinor): the handset driver, the handset with its
// capabilities and file system, and the firmware updater. Own code, written from its callers;
// the AT commands and OBEX packets are those that StandInHandset answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Melvinor.IO;
using Melvinor.Protocols.AT.Struct;
using Melvinor.Protocols.Obex;
using Melvinor.Text;
using Melvinor.Utils;

namespace Melvinor.Protocols.AT.Struct
{
	/// <summary>
	/// How the handset is connected, from "^SCON: interface,state".
	/// </summary>
	public class ConnectionInterface
	{
		public enum InterfaceEnum
		{
			T205_USB = 0,
			T205_Serial = 1
		}

		public enum StateEnum
		{
			Attached = 0,
			ReadyToAttach = 1
		}

		public InterfaceEnum Interface { get; private set; }
		public StateEnum State { get; private set; }

		public static ConnectionInterface Parse(string value)
		{
			string[] f = value.Split(',');
			return new ConnectionInterface
			{
				Interface = (InterfaceEnum)int.Parse(f[0].Trim()),
				State = (StateEnum)int.Parse(f[1].Trim())
			};
		}

	}
}

namespace Melvinor.Devices
{
	/// <summary>
	/// The link to one handset: AT commands and OBEX commands. The link opens on first use.
	/// </summary>
	public class HandsetDriver : IDisposable
	{
		private readonly SerialPortLinkProvider _provider;
		private SerialPortLink _link;
		private AT _at;

		public HandsetDriver(SerialPortLinkProvider provider)
		{
			_provider = provider;
		}

		private void Connect()
		{
			if (_link == null)
			{
				_link = _provider.Open();
				_at = new AT(_link);
			}
		}

		public AT AT
		{
			get
			{
				Connect();
				return _at;
			}
		}

		public AT.Result InvokeAT(string command)
		{
			return AT.Invoke(command);
		}

		public void Invoke(DeviceCommandObex command)
		{
			Connect();
			_link.Write(command.Request.Encode());
			byte[] head = _link.Read(3);
			byte[] rest = _link.Read(((head[1] << 8) | head[2]) - 3);
			command.Response = Response.Decode(ByteTools.Join(head, rest));
		}

		public void Disconnect()
		{
			if (_link != null)
				_link.Close();
			_link = null;
		}

		public void Dispose()
		{
			Disconnect();
		}
	}

	public class DeviceCommandObex
	{
		public DeviceCommandObex(Request request)
		{
			Request = request;
		}

		public Request Request { get; private set; }
		public Response Response { get; internal set; }
	}

	public class Handset : IDisposable
	{
		private readonly bool _ownsDriver;

		public Handset(HandsetDriver driver)
		{
			Driver = driver;
			Caps = new HandsetCaps(driver);
			FileSystem = new HandsetFileSystem(driver);
		}

		public Handset(string port)
			: this(new HandsetDriver(new SerialPortLinkProvider(port, true)))
		{
			_ownsDriver = true;
		}

		public HandsetDriver Driver { get; private set; }
		public HandsetCaps Caps { get; private set; }
		public HandsetFileSystem FileSystem { get; private set; }

		public void Dispose()
		{
			if (_ownsDriver)
				Driver.Dispose();
		}
	}

	/// <summary>
	/// One capability: read from the handset once (Value) or again (LiveValue).
	/// </summary>
	public class CapValue
	{
		private readonly Func<object> _read;
		private object _value;

		internal CapValue(Func<object> read)
		{
			_read = read;
		}

		public object Value
		{
			get { return _value ?? (_value = _read()); }
		}

		public object LiveValue
		{
			get { return _value = _read(); }
		}

		public override string ToString()
		{
			return Convert.ToString(Value);
		}
	}

	public class HandsetCaps
	{
		private byte[] _features;

		internal HandsetCaps(HandsetDriver d)
		{
			ProductName = new CapValue(() => d.InvokeAT("AT+CGMM").Value);
			FirmwareVersion = new CapValue(() => d.InvokeAT("AT+CGMR").Value);
			Serial = new CapValue(() => d.InvokeAT("AT+CGSN").Value);
			FirmwareUrl = new CapValue(() => d.InvokeAT("AT^SURL?").Value);
			SupportedFeatures = new CapValue(() => d.InvokeAT("AT^SFEA?").Value);
			Connection = new CapValue(() => ConnectionInterface.Parse(d.InvokeAT("AT^SCON?").Value));
		}

		public CapValue ProductName { get; private set; }
		public CapValue FirmwareVersion { get; private set; }
		public CapValue Serial { get; private set; }
		public CapValue FirmwareUrl { get; private set; }
		public CapValue SupportedFeatures { get; private set; }
		public CapValue Connection { get; private set; }

		/// <summary>
		/// Takes the feature id (hex) that GetFeatureFID then gives.
		/// </summary>
		public void SetSupportedFeatures(string hex)
		{
			_features = ByteTools.FromHexString(hex);
		}

		public byte[] GetFeatureFID()
		{
			return _features;
		}

		public byte[] GetFeatureFIDLength()
		{
			return new byte[] { (byte)_features.Length };
		}
	}

	public class HandsetFileInfo
	{
		public string Name { get; internal set; }
		public long Size { get; internal set; }
		public DateTime Modified { get; internal set; }
	}

	/// <summary>
	/// The handset's files, over OBEX: GET and PUT with a Name header (PUT without a body deletes).
	/// </summary>
	public class HandsetFileSystem
	{
		public const string FOLDER_LISTING = "x-obex/folder-listing";
		private readonly HandsetDriver _driver;

		internal HandsetFileSystem(HandsetDriver driver)
		{
			_driver = driver;
		}

		private Response Send(byte opcode, string path, string type, byte[] body)
		{
			var request = new Request((byte)(opcode | Request.FINAL));
			request.Headers.Add(Header.Name(path));
			if (type != null)
				request.Headers.Add(Header.Type(type));
			if (body != null)
				request.Headers.Add(new Header(Header.END_OF_BODY, body));
			var command = new DeviceCommandObex(request);
			_driver.Invoke(command);
			if (command.Response.Code == Response.NOT_FOUND)
				throw new FileNotFoundException("Not found on the handset: " + path, path);
			if (!command.Response.IsSuccess)
				throw new IOException(string.Format("OBEX error 0x{0:X2}: {1}", command.Response.Code, path));
			return command.Response;
		}

		public byte[] GetFile(string path)
		{
			return Send(Request.GET, path, null, null).Body ?? new byte[0];
		}

		public void PutFile(string path, byte[] data)
		{
			Send(Request.PUT, path, null, data);
		}

		public void DelFile(string path)
		{
			Send(Request.PUT, path, null, null);
		}

		public List<HandsetFileInfo> GetFolder(string path)
		{
			var doc = new XmlDocument();
			doc.LoadXml(System.Text.Encoding.UTF8.GetString(Send(Request.GET, path, FOLDER_LISTING, null).Body));
			return doc.SelectNodes("/folder-listing/file").Cast<XmlElement>().Select(e => new HandsetFileInfo
			{
				Name = e.GetAttribute("name"),
				Size = long.Parse(e.GetAttribute("size")),
				Modified = XmlConvert.ToDateTime(e.GetAttribute("modified"), XmlDateTimeSerializationMode.Utc)
			}).ToList();
		}

		public bool ExistsFile(string path)
		{
			int slash = path.LastIndexOf('/');
			string folder = slash <= 0 ? "/" : path.Substring(0, slash);
			try
			{
				return GetFolder(folder).Any(f => f.Name == path.Substring(slash + 1));
			}
			catch (FileNotFoundException)
			{
				return false;
			}
		}
	}

	/// <summary>
	/// Sends a firmware image: a check pass (AT^FWUC: is the update needed?) or the update itself
	/// (AT^FWUS, the image in AT^FWUD blocks, AT^FWUE: the handset checks and flashes it).
	/// </summary>
	public class DeviceUpdater
	{
		public const int BLOCK_SIZE = 1024;

		public enum DeviceStatus
		{
			CheckingFile,
			Flashing
		}

		public enum UpdateStatus
		{
			Progress,
			Finished,
			NotRequired,
			Failed
		}

		public class DeviceStatusEventArgs : EventArgs
		{
			public DeviceStatus Value { get; internal set; }
			public int Payload { get; internal set; }
		}

		public class UpdateStatusEventArgs : EventArgs
		{
			public UpdateStatus Value { get; internal set; }
			/// <summary>
			/// Progress: the bytes to send; Failed: 0 CRC error, 1 wrong interface, 2 transmit error.
			/// </summary>
			public int Payload { get; internal set; }
		}

		public class UploadProgressEventArgs : EventArgs
		{
			public int Offset { get; internal set; }
			public int Size { get; internal set; }
		}

		public event EventHandler<DeviceStatusEventArgs> NtDeviceStatus;
		public event EventHandler<UpdateStatusEventArgs> NtUpdateStatus;
		public event EventHandler<UploadProgressEventArgs> NtUploadProgress;

		private readonly HandsetDriver _driver;
		private readonly byte[] _image;

		public DeviceUpdater(HandsetDriver driver, byte[] image)
		{
			_driver = driver;
			_image = image;
		}

		private void Update(UpdateStatus status, int payload)
		{
			if (NtUpdateStatus != null)
				NtUpdateStatus(this, new UpdateStatusEventArgs { Value = status, Payload = payload });
		}

		private void Device(DeviceStatus status)
		{
			if (NtDeviceStatus != null)
				NtDeviceStatus(this, new DeviceStatusEventArgs { Value = status });
		}

		/// <summary>
		/// "^FWU: FAILED,code" raises Failed and gives false.
		/// </summary>
		private bool Succeeded(string answer)
		{
			if (!answer.StartsWith("FAILED"))
				return true;
			Update(UpdateStatus.Failed, int.Parse(answer.Split(',')[1]));
			return false;
		}

		/// <summary>
		/// Without flash only the check pass runs; abort (may be null) stops the upload between
		/// blocks.
		/// </summary>
		public void PerformUpdate(bool flash, WaitHandle abort)
		{
			if (!flash)
			{
				string version = Firmware.Analize(_image).Version;
				string[] answer = _driver.InvokeAT(string.Format("AT^FWUC={0},{1}", version, _image.Length)).Value.Split(',');
				if (answer[0] == "0")
					Update(UpdateStatus.NotRequired, 0);
				else
					Update(UpdateStatus.Progress, int.Parse(answer[1]));
				return;
			}

			if (!Succeeded(_driver.InvokeAT("AT^FWUS=" + _image.Length).Value))
				return;
			Device(DeviceStatus.CheckingFile);
			for (int offset = 0; offset < _image.Length; offset += BLOCK_SIZE)
			{
				if (abort != null && abort.WaitOne(0))
					return;
				int size = Math.Min(BLOCK_SIZE, _image.Length - offset);
				try
				{
					_driver.InvokeAT(string.Format("AT^FWUD={0},{1}", offset,
						ByteTools.ToHexStringNoPrefix(_image.Skip(offset).Take(size).ToArray())));
				}
				catch (InvalidOperationException)
				{
					Update(UpdateStatus.Failed, 2);
					return;
				}
				if (NtUploadProgress != null)
					NtUploadProgress(this, new UploadProgressEventArgs { Offset = offset, Size = size });
			}
			Device(DeviceStatus.Flashing);
			if (Succeeded(_driver.InvokeAT("AT^FWUE").Value))
				Update(UpdateStatus.Finished, 0);
		}
	}
}
