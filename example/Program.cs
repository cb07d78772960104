/*
 * Decodes the settings text file named by the first argument onto the standalone preset. It prints
 * any decode log to standard error, returns 1 if decoding failed, and otherwise fits the result to
 * standalone limits and prints its re-encoded text.
 */
using System;
using System.IO;
using System.Text;

namespace BeatSaber.Settings.Example
{
	public static class Program
	{
		// Usage: dotnet run --project example -- <settings.txt>
		public static int Main(string[] args)
		{
			var settings = SettingPresets.kStandalone;
			bool decoded = SettingStrings.Decode(ref settings, File.ReadAllText(args[0]), out string log);
			if (log.Length > 0)
			{
				Console.Error.WriteLine(log);
			}
			if (!decoded)
			{
				return 1;
			}

			SettingValidations.AdjustStandalone(ref settings);

			var text = new StringBuilder();
			SettingStrings.Encode(in settings, text);
			Console.Write(text);
			return 0;
		}
	}
}
