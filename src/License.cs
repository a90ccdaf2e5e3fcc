/*
 * Builds a full-screen license screen whose title and body text come from the localized string
 * table for the current language.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace ZenreZo.Droid
{
    [Activity(Label = "License information")]
    public class License : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.License);
            Window.AddFlags(WindowManagerFlags.Fullscreen);
            Window.ClearFlags(WindowManagerFlags.ForceNotFullscreen);

            this.Title = PegSolnls.GetString(191, PegSolnls.curLanguage);
            string text = "";
            // Joins string entries 117 to 136 and drops any entry that is a single space; on a
            // non-mobile device a line break follows entry 125, but only when that entry was not
            // dropped.
            for (int z = 0; z < 20; z++)
            {
                if (PegSolnls.GetString(117 + z, PegSolnls.curLanguage) == " ")
                {
                    continue;
                }

                text += PegSolnls.GetString(117 + z, PegSolnls.curLanguage);
                if (!MainActivity.set.IsMobile && z == 8)
                {
                    text += "\n";
                }
            }
            FindViewById<TextView>(Resource.Id.HelpText).Text = text;
        }
    };
};
