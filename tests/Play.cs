using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.Graphics;
using Android.StandIn;
using ZenreZo.Droid;

namespace PegSolitaire.Tests
{
    /// <summary>Starts the app on the stand-in phone and plays it as a person would.</summary>
    static class Play
    {
        public static readonly List<string> Shown = new List<string>();

        /// <summary>Starts the app; preferences, if given, are the entries of its preferences file.</summary>
        public static string Start(int width = 1080, int height = 1920, string culture = "en-US", string data = null, string preferences = null)
        {
            data ??= Directory.CreateTempSubdirectory("pegsolitaire").FullName;
            if (preferences != null)
            {
                Directory.CreateDirectory(Path.Combine(data, "shared_prefs"));
                File.WriteAllText(PreferencesFile(data), "<map><boolean name=\"firstRun\" value=\"false\" />" + preferences + "</map>");
            }
            CultureInfo.CurrentUICulture = new CultureInfo(culture);
            Phone.Report = Shown.Add;
            Phone.QuietMs = 100;
            Phone.Start(typeof(MainActivity).Assembly, width, height, data);
            return data;
        }

        public static string PreferencesFile(string data) => Path.Combine(data, "shared_prefs", "PegSolitaire.xml");

        /// <summary>Taps the middle of cells of the board's grid (row * 7 + column).</summary>
        public static void Tap(params int[] cells)
        {
            foreach (int cell in cells)
            {
                Touch(cell);
                Phone.Settle();
            }
        }

        /// <summary>Touches cells at once, one after the other, without waiting for the app.</summary>
        public static void Touch(params int[] cells)
        {
            foreach (int cell in cells)
            {
                Point p = MainActivity.SetPos(cell);
                Phone.Touch(p.X + MainActivity.pegWidth / 2, p.Y + MainActivity.pegWidth / 2);
            }
        }

        public static int Pegs() => MainActivity.emptyList.Count(hole => hole >= 0);

        public static string Status() => Phone.DrawnText.Last();

        public static string Text(string language, int id) => PegSolnls.GetString(id, language);

        /// <summary>The text of each view of the top screen, by id.</summary>
        public static Dictionary<string, string> Views() =>
            Phone.Show().Skip(1).Select(line => line.Split(": ", 2)).ToDictionary(pair => pair[0], pair => pair[1]);
    }
}
