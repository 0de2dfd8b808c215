// Stands in for the maker's library (Melvinor): serial port discovery and links. Real serial
// ports are out of scope here: every port is a stand-in handset (StandInHandset.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace Melvinor.IO
{
	public class SerialPortDescriptor
	{
		public string Port { get; internal set; }
		public string Caption { get; internal set; }
		public bool IsActive { get; internal set; }
	}

	/// <summary>
	/// The serial ports of this machine, keyed (and sorted) by port name.
	/// </summary>
	public class SerialPortDescriptorCollection : SortedDictionary<string, SerialPortDescriptor>
	{
		public static SerialPortDescriptorCollection Evaluate(bool activeOnly)
		{
			var result = new SerialPortDescriptorCollection();
			if (!Directory.Exists(StandInHandset.Root))
				return result;
			foreach (string dir in Directory.GetDirectories(StandInHandset.Root))
			{
				var settings = StandInHandset.ReadSettings(dir);
				if (settings == null)
					continue;
				var spd = new SerialPortDescriptor();
				spd.Port = Path.GetFileName(dir);
				spd.Caption = StandInHandset.Get(settings, "caption");
				spd.IsActive = StandInHandset.Get(settings, "active") == "1";
				if (spd.IsActive || !activeOnly)
					result[spd.Port] = spd;
			}
			return result;
		}
	}

	/// <summary>
	/// A byte link to the device on a port. Reads wait ReadTimeout ms at most, then throw
	/// TimeoutException.
	/// </summary>
	public class SerialPortLink
	{
		private StandInHandset _device;
		public int ReadTimeout = 100;

		public void Open(string port)
		{
			_device = StandInHandset.Open(port);
		}

		public void Close()
		{
			_device = null;
		}

		private StandInHandset Device
		{
			get
			{
				if (_device == null)
					throw new IOException("The port is not open.");
				return _device;
			}
		}

		public void Write(byte[] data)
		{
			Device.Receive(data);
		}

		public void WriteLine(string line)
		{
			Write(Encoding.ASCII.GetBytes(line + "\r"));
		}

		public byte[] Read(int count)
		{
			var result = new byte[count];
			for (int i = 0; i < count; i++)
				result[i] = ReadByte();
			return result;
		}

		/// <summary>
		/// One line without its CR LF.
		/// </summary>
		public string ReadLine()
		{
			var sb = new StringBuilder();
			for (;;)
			{
				char c = (char)ReadByte();
				if (c == '\n')
					return sb.ToString().TrimEnd('\r');
				sb.Append(c);
			}
		}

		private byte ReadByte()
		{
			int b = Device.Transmit();
			if (b < 0)
			{
				Thread.Sleep(ReadTimeout);
				b = Device.Transmit();
				if (b < 0)
					throw new TimeoutException("No answer from the device.");
			}
			return (byte)b;
		}
	}

	/// <summary>
	/// Opens links to one port; with checkHandset, Open makes sure a device answers AT there.
	/// </summary>
	public class SerialPortLinkProvider
	{
		private readonly string _port;
		private readonly bool _checkHandset;

		public SerialPortLinkProvider(string port, bool checkHandset)
		{
			_port = port;
			_checkHandset = checkHandset;
		}

		public SerialPortLink Open()
		{
			var link = new SerialPortLink();
			link.Open(_port);
			if (_checkHandset)
				new AT(link).Invoke("AT");
			return link;
		}
	}
}

namespace Melvinor
{
	/// <summary>
	/// AT commands over a link: the command line out, the answer lines back up to OK; an ERROR
	/// (or +CME ERROR) answer throws.
	/// </summary>
	public class AT
	{
		private readonly Melvinor.IO.SerialPortLink _link;

		public AT(Melvinor.IO.SerialPortLink link)
		{
			_link = link;
		}

		public Result Invoke(string command)
		{
			_link.WriteLine(command);
			var lines = new List<string>();
			for (;;)
			{
				string line = ReadLine();
				if (line == "OK")
					return new Result(lines);
				if (line == "ERROR" || line.StartsWith("+CME ERROR"))
					throw new InvalidOperationException(string.Format("{0}: {1}", command, line));
				lines.Add(line);
			}
		}

		/// <summary>
		/// The next non-empty line, e.g. an unsolicited result.
		/// </summary>
		public string ReadLine()
		{
			for (;;)
			{
				string line = _link.ReadLine().Trim();
				if (line.Length > 0)
					return line;
			}
		}

		/// <summary>
		/// The answer lines of one command, without the final OK.
		/// </summary>
		public class Result
		{
			private readonly List<string> _lines;

			internal Result(List<string> lines)
			{
				_lines = lines;
			}

			public string this[int index]
			{
				get { return _lines[index]; }
			}

			public int Count
			{
				get { return _lines.Count; }
			}

			/// <summary>
			/// The value of the first line: the text after "prefix: ", unquoted.
			/// </summary>
			public string Value
			{
				get
				{
					string line = _lines[0];
					int colon = line.IndexOf(": ");
					return (colon < 0 ? line : line.Substring(colon + 2)).Trim().Trim('"');
				}
			}
		}
	}
}
