// Stand-in for Android (Android.App and AndroidX AppCompat), not Android itself: activities run
// on the stand-in phone of Phone.cs.
using System;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.StandIn;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Activity : ContextWrapper
    {
        internal View ContentView;

        public Activity()
        {
            Title = GetType().GetCustomAttribute<ActivityAttribute>()?.Label ?? GetType().Name;
        }

        public string Title { get; set; }
        public Window Window { get; } = new Window();

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        internal void Create() => OnCreate(null);

        public void SetContentView(View view)
        {
            ContentView = view;
            Phone.Invalidate();
        }

        public void SetContentView(int layoutResID) => SetContentView(Phone.Inflate(layoutResID, this));

        public T FindViewById<T>(int id) where T : View => (T)ContentView?.Find(id);

        public void Finish() => Phone.Finish(this);

        public virtual void OnBackPressed() => Finish();
    }

    public class Application : ContextWrapper
    {
        public static Context Context => Phone.AppContext;
    }

    public class DialogClickEventArgs : EventArgs
    {
        /// <summary>
        /// The stub drops the which value, while Android's DialogClickEventArgs keeps it in its
        /// Which property.
        /// </summary>
        public DialogClickEventArgs(int which) { }
    }

    public class Dialog
    {
        /// <summary>
        /// Only an AlertDialog can be shown here: on a plain Dialog the cast throws
        /// InvalidCastException, while Android shows any dialog.
        /// </summary>
        public void Show() => Phone.ShowDialog((AlertDialog)this);
    }

    public class AlertDialog : Dialog
    {
        internal string Title, Message, Positive, Negative;
        internal EventHandler<DialogClickEventArgs> PositiveHandler, NegativeHandler;

        public class Builder : IDisposable
        {
            readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context) { }

            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Positive = text;
                dialog.PositiveHandler = handler;
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Negative = text;
                dialog.NegativeHandler = handler;
                return this;
            }

            public AlertDialog Create() => dialog;
            public void Dispose() { }
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity { }
}
