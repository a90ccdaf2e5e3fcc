// Stand-in for Android (not Android itself): the phone's own part. It holds the screen, the
// activity stack, the one main thread's message loop (as Android's Looper: posted work and
// async continuations run on it, then the top activity's content view is drawn), dialogs,
// toasts, resources and the data folder. The runner (stubs/Device) and the tests play the
// phone through it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using SkiaSharp;

namespace Android.StandIn
{
    /// <summary>A command the phone can't carry out, found before it reaches the app.</summary>
    public class MistakeException : Exception
    {
        public MistakeException(string message) : base(message)
        {
        }
    }

    public static class Phone
    {
        public static readonly XNamespace AndroidXml = "http://schemas.android.com/apk/res/android";

        public static int Width { get; private set; }
        public static int Height { get; private set; }
        public static string DataDir { get; private set; }
        public static string AppDir { get; private set; }
        public static XElement Manifest { get; private set; }
        public static Context AppContext { get; private set; }
        /// <summary>Where the phone tells what it shows: activities, toasts, dialogs, prints.</summary>
        public static Action<string> Report = Console.WriteLine;
        /// <summary>How long the loop must be idle before the app counts as settled.</summary>
        public static int QuietMs = 250;
        public static readonly List<Activity> Activities = new List<Activity>();
        public static Activity Top => Activities.LastOrDefault();
        public static AlertDialog Dialog { get; private set; }
        public static SKBitmap Screen { get; private set; }
        /// <summary>The texts drawn on the screen in its last frame.</summary>
        public static IReadOnlyList<string> DrawnText { get; private set; } = new List<string>();

        static Assembly app;
        static Dictionary<int, (string Kind, string Name)> resources;
        static readonly MainLoop loop = new MainLoop();
        static bool dirty;

        /// <summary>
        /// Switches the phone on with the app's assembly, a screen of width x height pixels and a
        /// data folder, and starts the launcher activity. The calling thread is the main thread.
        /// </summary>
        public static void Start(Assembly appAssembly, int width, int height, string dataDir)
        {
            app = appAssembly;
            AppDir = Path.GetDirectoryName(appAssembly.Location);
            Width = width;
            Height = height;
            DataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(DataDir);
            Manifest = XElement.Load(Path.Combine(AppDir, "Properties", "AndroidManifest.xml"));
            Type resource = app.GetTypes().First(t => t.Name == "Resource" && !t.IsNested);
            resources = resource.GetNestedTypes().SelectMany(kind => kind.GetFields().Select(f => (Id: (int)f.GetValue(null), Kind: kind.Name, f.Name)))
                .ToDictionary(r => r.Id, r => (r.Kind, r.Name));
            AppContext = new Application();
            SynchronizationContext.SetSynchronizationContext(loop);
            Type launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Post(() => StartActivity(launcher));
            Settle();
        }

        public static bool Closed => Activities.Count == 0;

        public static void Post(Action action) => loop.Post(_ => action(), null);

        public static void Invalidate()
        {
            dirty = true;
            loop.Wake();
        }

        // The activity stack.

        internal static void StartActivity(Type type)
        {
            Activity activity = (Activity)Activator.CreateInstance(type);
            Activities.Add(activity);
            Report("opened " + type.Name);
            activity.Create();
            Invalidate();
        }

        internal static void Finish(Activity activity)
        {
            if (Activities.Remove(activity))
            {
                Report("finished " + activity.GetType().Name + (Closed ? "; the app is closed" : ""));
                Invalidate();
            }
        }

        internal static void ShowDialog(AlertDialog dialog)
        {
            Dialog = dialog;
            Report("dialog: " + dialog.Title + ": " + dialog.Message + " [" + dialog.Positive + "] [" + dialog.Negative + "]");
        }

        // Resources of the app, found by name through its Resource class.

        public static (string Kind, string Name) ResourceName(int id) => resources[id];

        /// <summary>The id of a resource named as in the app's XML: "@drawable/x", "@+id/x", or an id's bare name; 0 if there is none.</summary>
        public static int IdOf(string name)
        {
            string[] parts = name.TrimStart('@', '+').Split('/');
            string kind = parts.Length == 2 ? parts[0] : "id";
            return resources.FirstOrDefault(r => r.Value.Name == parts[^1] && string.Equals(r.Value.Kind, kind, StringComparison.OrdinalIgnoreCase)).Key;
        }

        internal static string ResourceFile(int id, string extension)
        {
            (string kind, string name) = resources[id];
            return Path.Combine(AppDir, "Resources", kind.ToLowerInvariant(), name + extension);
        }

        internal static View Inflate(int layoutId, Context context) => Inflate(XElement.Load(ResourceFile(layoutId, ".xml")), context);

        static View Inflate(XElement element, Context context)
        {
            Type type = typeof(View).Assembly.GetType("Android.Widget." + element.Name.LocalName)
                ?? typeof(View).Assembly.GetType("Android.Views." + element.Name.LocalName);
            View view = (View)Activator.CreateInstance(type, context);
            string id = (string)element.Attribute(AndroidXml + "id");
            if (id != null)
            {
                view.Id = IdOf(id);
            }
            view.Apply(name => (string)element.Attribute(AndroidXml + name));
            foreach (XElement child in element.Elements())
            {
                ((ViewGroup)view).AddView(Inflate(child, context));
            }
            return view;
        }

        // The main thread's loop.

        /// <summary>Runs the main loop for the given time.</summary>
        public static void Wait(int ms)
        {
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < ms)
            {
                Step((int)Math.Max(1, ms - clock.ElapsedMilliseconds));
            }
        }

        /// <summary>
        /// Runs the main loop until the app is idle: no async handler still running and nothing
        /// posted or drawn for QuietMs.
        /// </summary>
        public static void Settle()
        {
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew(), quiet = System.Diagnostics.Stopwatch.StartNew();
            while (loop.Operations > 0 || quiet.ElapsedMilliseconds < QuietMs)
            {
                if (clock.Elapsed.TotalSeconds > 120)
                {
                    throw new TimeoutException("the app did not settle in two minutes");
                }
                if (Step(20))
                {
                    quiet.Restart();
                }
            }
        }

        /// <summary>Runs one posted message, or draws the screen, or waits up to timeout for either.</summary>
        static bool Step(int timeout)
        {
            if (loop.RunOne())
            {
                return true;
            }
            if (dirty)
            {
                Draw();
                return true;
            }
            loop.WaitForWork(timeout);
            return false;
        }

        static void Draw()
        {
            dirty = false;
            Screen ??= new SKBitmap(Width, Height);
            using SKCanvas sk = new SKCanvas(Screen);
            sk.Clear(SKColors.White);
            Canvas canvas = new Canvas(sk);
            View view = Top?.ContentView;
            view?.Layout(0, 0, Width, Height);
            view?.Draw(canvas);
            DrawnText = canvas.Texts;
        }

        // What a person does with the phone. Each runs on the main thread, then lets the app settle.

        static void Do(Action action)
        {
            Post(action);
            Settle();
        }

        /// <summary>A touch, then the app settles.</summary>
        public static void Tap(float x, float y)
        {
            Touch(x, y);
            Settle();
        }

        /// <summary>
        /// A touch that goes in at once, as a finger does while the app is still busy. It goes to
        /// the top activity's view; while a dialog shows, it closes the dialog as Back does.
        /// </summary>
        public static void Touch(float x, float y) => Post(() =>
        {
            if (Dialog != null)
            {
                Dialog = null;
                return;
            }
            View view = Top.ContentView;
            view?.DispatchTouch(new MotionEvent(MotionEventActions.Down, x, y));
            view?.DispatchTouch(new MotionEvent(MotionEventActions.Up, x, y));
        });

        /// <summary>Back closes a shown dialog, else goes to the top activity.</summary>
        public static void Back() => Do(() =>
        {
            if (Dialog != null)
            {
                Dialog = null;
            }
            else
            {
                Top.OnBackPressed();
            }
        });

        /// <summary>Presses the shown dialog's positive (yes) or negative button.</summary>
        public static void Answer(bool yes)
        {
            AlertDialog dialog = Dialog ?? throw new MistakeException("no dialog is shown");
            Do(() =>
            {
                Dialog = null;
                (yes ? dialog.PositiveHandler : dialog.NegativeHandler)?.Invoke(dialog, new DialogClickEventArgs(yes ? -1 : -2));
            });
        }

        public static void Click(string id)
        {
            View view = Find(id);
            Do(() => view.PerformClick());
        }

        /// <summary>Types into a text field, picks a spinner's item, or sets a check box ("true"/"false").</summary>
        public static void Set(string id, string value)
        {
            View view = Find(id);
            int item = view is Spinner list ? Enumerable.Range(0, list.Adapter.Count).FirstOrDefault(i => list.Adapter.GetItem(i).ToString() == value, -1) : 0;
            bool check = false;
            if (item < 0 || view is CompoundButton && !bool.TryParse(value, out check))
            {
                throw new MistakeException("'" + value + "' does not fit " + id);
            }
            Do(() =>
            {
                switch (view)
                {
                    case Spinner spinner:
                        spinner.SetSelection(item);
                        break;
                    case CompoundButton button:
                        button.Checked = check;
                        break;
                    case TextView text:
                        text.Text = value;
                        break;
                }
                Invalidate();
            });
        }

        static View Find(string id)
        {
            int key = IdOf(id);
            return (key == 0 ? null : Top.ContentView?.Find(key)) ?? throw new MistakeException("no view '" + id + "' on this screen");
        }

        /// <summary>The top activity's title, then the text of each of its views, or what its view drew.</summary>
        public static List<string> Show()
        {
            List<string> lines = new List<string> { Top.GetType().Name + ": " + Top.Title };
            View root = Top.ContentView;
            if (root is ViewGroup || root?.Shown != null)
            {
                AddViews(root, lines);
            }
            else
            {
                lines.AddRange(DrawnText.Select(text => "drawn: " + text));
            }
            return lines;
        }

        static void AddViews(View view, List<string> lines)
        {
            if (view.Shown != null)
            {
                lines.Add((view.Id == 0 ? "" : ResourceName(view.Id).Name) + ": " + view.Shown);
            }
            foreach (View child in (view as ViewGroup)?.Children ?? new List<View>())
            {
                AddViews(child, lines);
            }
        }

        public static void SaveScreen(string path)
        {
            using FileStream file = File.Create(path);
            Screen.Encode(file, SKEncodedImageFormat.Png, 100);
        }

        /// <summary>
        /// The main thread's SynchronizationContext: posted work waits in a queue for the loop,
        /// and async void handlers are counted while they run.
        /// </summary>
        class MainLoop : SynchronizationContext
        {
            readonly Queue<(SendOrPostCallback Callback, object State)> queue = new Queue<(SendOrPostCallback, object)>();
            int operations;

            public int Operations => Volatile.Read(ref operations);

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (queue)
                {
                    queue.Enqueue((d, state));
                    Monitor.PulseAll(queue);
                }
            }

            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override SynchronizationContext CreateCopy() => this;
            public override void OperationStarted() => Interlocked.Increment(ref operations);
            public override void OperationCompleted() => Interlocked.Decrement(ref operations);

            public void Wake()
            {
                lock (queue)
                {
                    Monitor.PulseAll(queue);
                }
            }

            public bool RunOne()
            {
                (SendOrPostCallback Callback, object State) item;
                lock (queue)
                {
                    if (queue.Count == 0)
                    {
                        return false;
                    }
                    item = queue.Dequeue();
                }
                item.Callback(item.State);
                return true;
            }

            public void WaitForWork(int timeout)
            {
                lock (queue)
                {
                    if (queue.Count == 0 && !dirty)
                    {
                        Monitor.Wait(queue, timeout);
                    }
                }
            }
        }
    }
}
