// Stand-in for Android (Android.Content, Android.Content.Res, Android.Content.PM, Android.OS,
// Android.Util), not Android itself: resources and preferences are files of the stand-in phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.Print;
using Android.StandIn;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }

    public class Context
    {
        public const string PrintService = "print";

        public Context ApplicationContext => Phone.AppContext;
        public Resources Resources { get; } = new Resources();
        public PackageManager PackageManager { get; } = new PackageManager();
        public string PackageName => (string)Phone.Manifest.Attribute("package");

        public void StartActivity(Type type) => Phone.StartActivity(type);

        public string GetString(int resId) => Resources.GetString(resId);

        /// <summary>
        /// Only the print service exists in this stub, and any other name gives null, while Android
        /// returns the named system service.
        /// </summary>
        public object GetSystemService(string name) => name == PrintService ? new PrintManager() : null;

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) =>
            SharedPreferences.Open(Path.Combine(Phone.DataDir, "shared_prefs", name + ".xml"));
    }

    public class ContextWrapper : Context
    {
        public Context BaseContext => Phone.AppContext;
    }

    public interface ISharedPreferences
    {
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutString(string key, string value);
        bool Commit();
    }

    /// <summary>
    /// A preferences file as Android keeps it: a map of typed entries, one shared instance for
    /// each file. An editor works on its own copy, which Commit puts in place and writes out.
    /// </summary>
    class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        static readonly Dictionary<string, SharedPreferences> files = new Dictionary<string, SharedPreferences>();
        readonly string path;
        readonly SharedPreferences owner;
        XElement map;

        SharedPreferences(string path, SharedPreferences owner, XElement map)
        {
            this.path = path;
            this.owner = owner;
            this.map = map;
        }

        public static SharedPreferences Open(string path)
        {
            if (!files.TryGetValue(path, out SharedPreferences preferences))
            {
                files[path] = preferences = new SharedPreferences(path, null, File.Exists(path) ? XElement.Load(path) : new XElement("map"));
            }
            return preferences;
        }

        XElement Find(string key) => map.Elements().FirstOrDefault(e => (string)e.Attribute("name") == key);

        public bool GetBoolean(string key, bool defValue) => (bool?)Find(key)?.Attribute("value") ?? defValue;
        public int GetInt(string key, int defValue) => (int?)Find(key)?.Attribute("value") ?? defValue;
        public string GetString(string key, string defValue) => Find(key)?.Value ?? defValue;
        /// <summary>
        /// The editor copies the whole map and Commit puts that copy in place, so of two editors
        /// opened together the last to commit wins outright. Android's editor records only its own
        /// changes and merges them into the current map.
        /// </summary>
        public ISharedPreferencesEditor Edit() => new SharedPreferences(path, this, new XElement(map));

        ISharedPreferencesEditor Put(XElement entry)
        {
            Find((string)entry.Attribute("name"))?.Remove();
            map.Add(entry);
            return this;
        }

        public ISharedPreferencesEditor PutBoolean(string key, bool value) =>
            Put(new XElement("boolean", new XAttribute("name", key), new XAttribute("value", value)));
        public ISharedPreferencesEditor PutInt(string key, int value) =>
            Put(new XElement("int", new XAttribute("name", key), new XAttribute("value", value)));
        public ISharedPreferencesEditor PutString(string key, string value) =>
            Put(new XElement("string", new XAttribute("name", key), value));

        public bool Commit()
        {
            owner.map = map;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            map.Save(path);
            return true;
        }
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public Util.DisplayMetrics DisplayMetrics =>
            new Util.DisplayMetrics { WidthPixels = Phone.Width, HeightPixels = Phone.Height };

        public Stream OpenRawResource(int id) => new MemoryStream(File.ReadAllBytes(Phone.ResourceFile(id, ".png")));

        public string GetString(int id) =>
            XElement.Load(Path.Combine(Phone.AppDir, "Resources", "values", "strings.xml")).Elements("string")
                .First(e => (string)e.Attribute("name") == Phone.ResourceName(id).Name).Value;
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Portrait = 1 }

    public enum PackageInfoFlags { }

    public class PackageInfo
    {
        public string VersionName { get; internal set; }
    }

    public class PackageManager
    {
        /// <summary>
        /// The package name and flags are ignored here, while Android looks the package up and
        /// throws NameNotFoundException for an unknown one.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
            new PackageInfo { VersionName = (string)Phone.Manifest.Attribute(Phone.AndroidXml + "versionName") };
    }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
    }
}

namespace Android.OS
{
    public class Bundle { }

    public enum BuildVersionCodes { Kitkat = 19, UpsideDownCake = 34 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at level 34 here, while Android reports the device's own level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
        }
    }
}
