using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The forms share the settings files and the captured standard output: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Z_SYNC.Tests
{
    /// <summary>
    /// Builds frmHome as Program does, with no settings files beside the program and from a fresh
    /// working directory, and reaches its private members.
    /// </summary>
    static class Harness
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static void NewDirectory(bool clearSettings = true)
        {
            string dir = Path.Combine(Path.GetTempPath(), "zsync-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
            if (clearSettings)
            {
                foreach (string file in new[] { "ConfigInfo.json", "LedInfo.json" })
                    File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file));
            }
        }

        /// <summary>Creates and shows the form, which raises frmHome_Load.</summary>
        public static frmHome Open()
        {
            frmHome form = new frmHome();
            form.Show();
            return form;
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, All).Invoke(target, args);
        }

        public static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, All).GetValue(target);
        }

        /// <summary>Runs the form's messages for the given time, as Application.Run does.</summary>
        public static void Pump(int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        /// <summary>Captures what the stand-in controller prints while the action runs.</summary>
        public static string Reports(Action action)
        {
            TextWriter old = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try { action(); }
            finally { Console.SetOut(old); }
            return output.ToString();
        }
    }
}
