/*
 * Shared plumbing for all tests: a fresh writable copy of stubs/handsets per test, and a message
 * pump that waits for a condition while closing message boxes. It also gives reflection access to
 * private fields and handlers, and reads a page's log and a port's port.ini. NewHandsets publishes
 * the copy through an environment variable and sets the synchronization context, so it runs before
 * any page is created.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Melvinor.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FWUUI.Tests
{
	/// <summary>
	/// Test helpers: a fresh copy of the stand-in handsets, message pumping, private members.
	/// </summary>
	static class Ui
	{
		/// <summary>
		/// Walks up from the test assembly's folder to the first ancestor that contains
		/// stubs/handsets.
		/// </summary>
		public static string Repo
		{
			get
			{
				var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(Ui).Assembly.Location));
				while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "handsets")))
					dir = dir.Parent;
				return dir.FullName;
			}
		}

		/// <summary>
		/// Copies stubs/handsets to a new folder and points the stand-in at it.
		/// </summary>
		public static string NewHandsets()
		{
			// A new GUID folder per call keeps each test's handset files apart.
			string target = Path.Combine(Path.GetTempPath(), "fwuui-tests", Guid.NewGuid().ToString("N"));
			string source = Path.Combine(Repo, "stubs", "handsets");
			// Replacing the source prefix maps each path into the copy, and folders are made first
			// so every copied file has a target folder.
			foreach (string dir in Directory.GetDirectories(source, "*", SearchOption.AllDirectories))
				Directory.CreateDirectory(dir.Replace(source, target));
			foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
				File.Copy(file, file.Replace(source, target));
			Environment.SetEnvironmentVariable("MELVINOR_HANDSETS", target);
			// Set only once, so later calls keep the context created by the first.
			if (ThreadUtils.SynchronizationContext == null)
				ThreadUtils.SynchronizationContext = new WindowsFormsSynchronizationContext();
			return target;
		}

		/// <summary>
		/// The texts of the message boxes that PumpUntil closed.
		/// </summary>
		public static readonly List<string> Messages = new List<string>();

		/// <summary>
		/// Pumps messages until the condition holds; message boxes that open meanwhile are closed.
		/// </summary>
		public static void PumpUntil(Func<bool> condition, int timeoutMs = 20000)
		{
			// Closes message boxes every 50 ms while the loop pumps and records their texts in
			// Messages. ToList is taken first because closing changes OpenForms.
			var closer = new System.Windows.Forms.Timer { Interval = 50 };
			closer.Tick += delegate
			{
				foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
				{
					Messages.Add(string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text)) + " " + GetText(f));
					f.Close();
				}
			};
			closer.Start();
			try
			{
				var sw = Stopwatch.StartNew();
				while (!condition())
				{
					if (sw.ElapsedMilliseconds > timeoutMs)
						throw new TimeoutException("Condition not reached.");
					// DoEvents lets timers, including the closer, and posted work run on this
					// thread.
					Application.DoEvents();
					Thread.Sleep(5);
				}
			}
			finally
			{
				// Disposed so that a stale timer cannot close boxes during later waits.
				closer.Dispose();
			}
		}

		static string GetText(Form f)
		{
			var field = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
			// Returns empty when the box type has no msgbox_text field.
			return field == null ? "" : (string)field.GetValue(f);
		}

		/// <summary>
		/// Shows the page in a form, as the main window does.
		/// </summary>
		public static T Show<T>(T page) where T : Control
		{
			// Hosting the page in a shown form gives it a window handle.
			var form = new Form { Size = new System.Drawing.Size(700, 500) };
			form.Controls.Add(page);
			form.Show();
			return page;
		}

		public static string Setting(string handsets, string port, string key, string value = null)
		{
			string ini = Path.Combine(handsets, port, "port.ini");
			var lines = File.ReadAllLines(ini).ToList();
			// Only the first line starting with key= is used. If none matches, i is -1 and the
			// indexing below throws.
			int i = lines.FindIndex(l => l.StartsWith(key + "="));
			if (value != null)
				File.WriteAllLines(ini, lines.Select((l, n) => n == i ? key + "=" + value : l));
			// Returns the value read before any write, so setting a new firmware returns the old
			// one.
			return lines[i].Substring(key.Length + 1);
		}

		public static T Get<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(o);
		}

		public static object Call(object o, string name, params object[] args)
		{
			// Only non-public instance methods are found, matching the private handlers the tests
			// call.
			return o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
		}

		public static string Log(object page)
		{
			// The page's _lv is a UILines whose own _lv field is the ListView, and its item texts
			// are joined with \n.
			var lv = Get<ListView>(Get<UILines>(page, "_lv"), "_lv");
			return string.Join("\n", lv.Items.Cast<ListViewItem>().Select(i => i.Text));
		}
	}
}
