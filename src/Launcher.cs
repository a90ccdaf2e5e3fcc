using Android.App;
using Android.OS;

namespace ZenreZo.Droid
{
    /// <summary>
    /// The launcher: starts the game and leaves the activity stack to it.
    /// </summary>
    [Activity(Label = "Peg Solitaire", Icon = "@mipmap/ic_launcher", MainLauncher = true, NoHistory = true)]
    public class Launcher : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            StartActivity(typeof(MainActivity));
            Finish();
        }
    };
};
