using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FlexTimeDebug;
using Xunit;

namespace FlexTime.Tests
{
    /// <summary>
    /// What the page tests share: an STA thread for the test, pumping until a condition holds, and
    /// reading a control's private fields.
    /// </summary>
    internal static class PageHarness
    {
        internal const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Runs the test on an STA thread (Windows Forms wants one) and fails, not hangs, when it
        /// does not end in time.
        /// </summary>
        internal static void RunSta(Action body)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try { body(); }
                catch (Exception ex) { error = ex; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            Assert.True(thread.Join(90000), "the test did not end in time");
            if (error != null)
                throw new Exception(error.Message, error);
        }

        internal static bool PumpUntil(Func<bool> condition, int milliseconds = 10000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!condition())
            {
                if (sw.ElapsedMilliseconds > milliseconds)
                    return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>
        /// FlexTimeDebug as README starts it, with these arguments: its form, shown, once it has
        /// run them. What it prints (its Request and Error lines) goes to output.
        /// </summary>
        internal static FlexTimeDebug_Main StartHost(TextWriter output, params string[] args)
        {
            Console.SetOut(output);
            FlexTimeDebug_Main host = new FlexTimeDebug_Main(args);
            bool started = false;
            host.Shown += (s, e) => started = true;
            host.Show();
            Assert.True(PumpUntil(() => started), "the host did not run its arguments");
            return host;
        }

        /// <summary>
        /// The host's Request and Error lines in what was printed (the stand-in prints there too).
        /// </summary>
        internal static string[] HostLines(StringWriter output)
        {
            return output.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("Request ") || l.StartsWith("Error ")).ToArray();
        }

        internal static T Get<T>(object o, string field)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, Any);
                if (f != null)
                    return (T)f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, field);
        }
    }
}
