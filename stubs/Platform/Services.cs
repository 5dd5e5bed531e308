// Stand-in for Xamarin.Essentials (whose build for this machine throws for FileSystem, Browser and
// Platform) and for Nancy.Json's JavaScriptSerializer, which hands on to Newtonsoft.Json.
using System;
using System.Threading.Tasks;
using Android.App;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        /// <summary>The stand-in phone's data folder for the app.</summary>
        public static string AppDataDirectory => Device.DataDirectory;
    }

    public static class Platform
    {
        public static void Init(Activity activity, Android.OS.Bundle bundle) { }
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
    }

    public enum BrowserLaunchMode { SystemPreferred = 0 }
    public enum BrowserTitleMode { Show = 1 }

    public class BrowserLaunchOptions
    {
        public BrowserLaunchMode LaunchMode { get; set; }
        public BrowserTitleMode TitleMode { get; set; }
        public System.Drawing.Color? PreferredToolbarColor { get; set; }
    }

    public static class Browser
    {
        /// <summary>The phone shows the address the browser would open.</summary>
        public static Task<bool> OpenAsync(string uri, BrowserLaunchOptions options)
        {
            Device.Opened.Add(uri);
            Device.Show("opened: " + uri);
            return Task.FromResult(true);
        }
    }
}

namespace Nancy.Json
{
    public class JavaScriptSerializer
    {
        public string Serialize(object obj) => Newtonsoft.Json.JsonConvert.SerializeObject(obj);
    }
}
