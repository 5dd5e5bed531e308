/*
 * Gives each test its own temporary data folder and a strict Phone over it, writes and reads JSON
 * data files there, and on disposal deletes the folder and fails the test if Device recorded a
 * crash; tests run one at a time because Device is static state shared by all of them.
 */
using System;
using System.IO;
using Android.App;
using Newtonsoft.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MyPath.Tests
{
    /// <summary>A fresh data folder and phone per test; a test fails if the app crashed.</summary>
    public abstract class AppTest : IDisposable
    {
        protected readonly string Data = Path.Combine(Path.GetTempPath(), "mypath-test-" + Guid.NewGuid().ToString("N"));
        protected readonly Phone.Phone Phone;

        protected AppTest()
        {
            Phone = new Phone.Phone(Data) { Strict = true };
        }

        public void Dispose()
        {
            Phone.Dispose();
            Directory.Delete(Data, true);
            // Checked last, so the phone and folder are cleaned up even when this assert throws.
            Assert.Empty(Device.Crashes);
        }

        protected void Save(string file, object value) => File.WriteAllText(Path.Combine(Data, file), JsonConvert.SerializeObject(value));
        protected T Load<T>(string file) => JsonConvert.DeserializeObject<T>(File.ReadAllText(Path.Combine(Data, file)));
    }
}
