using System;
using System.IO;
using System.Reflection;
using Xunit;

// The forms share the working directory and the captured standard output: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Z_SYNC.Tests
{
    /// <summary>
    /// Builds frmHome as Program does, in a fresh working directory (where it keeps its settings
    /// files), and reaches its private members.
    /// </summary>
    static class Harness
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static void NewDirectory()
        {
            string dir = Path.Combine(Path.GetTempPath(), "zsync-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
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
