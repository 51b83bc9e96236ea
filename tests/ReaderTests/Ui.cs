/*
 * Lets tests run WinForms windows without the program's own message loop. Begin installs a
 * WinForms synchronization context, and PumpUntil processes messages until a condition holds or
 * the test fails on a timeout. Get and Call reach private members by name through reflection, and
 * Open lists open forms. MessageBoxes answers message boxes on a timer, and FormTest gives window
 * tests a shared teardown. Parallel runs are off because every test shares Application.OpenForms
 * and Globals.exit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using dummyReader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ReaderTests
{
    /// <summary>Drives the forms on the test's thread, as the program's message loop would.</summary>
    static class Ui
    {
        /// <summary>
        /// Covers private designer fields as well as public and static members.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Background workers report back through this thread's message queue.</summary>
        public static void Begin()
        {
            // A BackgroundWorker captures the current context when it starts, so its completion is
            // posted here and runs only when DoEvents pumps.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        }

        public static void PumpUntil(Func<bool> done, int seconds = 60)
        {
            DateTime until = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                // Checked before each pump, so a condition that never holds fails after about the
                // given seconds instead of hanging.
                Assert.True(DateTime.Now < until, "timed out waiting for the form");
                Application.DoEvents();
                // Pauses between checks so the loop does not spin.
                Thread.Sleep(20);
            }
        }

        /// <summary>What the program has logged so far.</summary>
        public static string ErrorLog()
        {
            return File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ErrorLog.txt"));
        }

        public static T Get<T>(object target, string name)
        {
            // A field is tried first, then a property. A name that is neither ends in a
            // NullReferenceException.
            FieldInfo field = target.GetType().GetField(name, Any);
            if (field != null)
            {
                return (T)field.GetValue(target);
            }
            return (T)target.GetType().GetProperty(name, Any).GetValue(target);
        }

        public static void Call(object target, string method, params object[] args)
        {
            target.GetType().GetMethod(method, Any).Invoke(target, args);
        }

        public static List<T> Open<T>() where T : Form
        {
            // A copy, so closing forms while the caller iterates does not change the list.
            return Application.OpenForms.OfType<T>().ToList();
        }
    }

    /// <summary>Answers every message box that opens while it lives, and keeps their texts.</summary>
    sealed class MessageBoxes : IDisposable
    {
        /// <summary>
        /// A forms timer ticks through the message loop, so it still fires inside the modal loop a
        /// message box runs.
        /// </summary>
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        public readonly List<string> Texts = new List<string>();
        public DialogResult Answer = DialogResult.OK;

        public MessageBoxes()
        {
            timer.Interval = 50;
            timer.Tick += (sender, e) =>
            {
                // Snapshot taken because setting DialogResult closes the box while looping.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    Texts.Add(Ui.Get<string>(box, "msgbox_text"));
                    // Answer is read at each tick, so changing it between steps applies to the
                    // next box.
                    box.DialogResult = Answer;
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            // After this no box is answered any more.
            timer.Dispose();
        }
    }

    /// <summary>A test of one instance window; the window is closed without the delete question.</summary>
    public abstract class FormTest : IDisposable
    {
        protected FormMain form;

        protected FormTest()
        {
            Ui.Begin();
        }

        public virtual void Dispose()
        {
            // True only around Close so the window skips the delete question. Resetting it keeps
            // later tests on the normal path.
            Globals.exit = true;
            form?.Close();
            Globals.exit = false;
        }
    }
}
