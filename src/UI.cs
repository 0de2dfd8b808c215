/*
 * Clears the given UILines and prints a bold dark-green header with the entry assembly's name,
 * version and the current time.
 */
using System;
using System.Reflection;
using System.Drawing;
using Melvinor.Diagnostics;

namespace FWUUI
{
	class UI
	{
		public static void Clear(UILines lv)
		{
			lv.Clear();
			lv.Print(Color.DarkGreen, new Font(lv.Font, FontStyle.Bold),
				"{0}, {1}, {2}",
				System.Reflection.Assembly.GetEntryAssembly().GetName().Name,
				System.Reflection.Assembly.GetEntryAssembly().GetName().Version,
				DateTime.Now);
		}
	}
}
