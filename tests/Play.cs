using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Android.Graphics;
using Android.StandIn;
using ZenreZo.Droid;

namespace PegSolitaire.Tests
{
    /// <summary>Starts the app on the stand-in phone and plays it as a person would.</summary>
    static class Play
    {
        public static readonly List<string> Shown = new List<string>();

        public static string Start(int width = 1080, int height = 1920, string culture = "en-US", string data = null)
        {
            data ??= Directory.CreateTempSubdirectory("pegsolitaire").FullName;
            CultureInfo.CurrentUICulture = new CultureInfo(culture);
            Phone.Report = Shown.Add;
            Phone.QuietMs = 100;
            Phone.Start(typeof(MainActivity).Assembly, width, height, data);
            return data;
        }

        /// <summary>A tap on the middle of a cell of the board's grid (row * 7 + column).</summary>
        public static void Tap(int cell)
        {
            Point p = MainActivity.SetPos(cell);
            Phone.Tap(p.X + MainActivity.pegWidth / 2, p.Y + MainActivity.pegWidth / 2);
        }

        public static int Pegs()
        {
            int pegs = 0;
            foreach (int hole in MainActivity.emptyList)
            {
                pegs += hole >= 0 ? 1 : 0;
            }
            return pegs;
        }
    }
}
