using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BLCommon;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ImprestCE2.Tests
{
    /// <summary>
    /// Answers the modal forms and message boxes that open while a test runs, in order, and keeps
    /// what each said ("caption: text"). One with no answer left gets Cancel.
    /// </summary>
    public class Dialogs : IDisposable
    {
        public readonly List<string> Seen = new List<string>();
        public readonly List<DialogResult> Results = new List<DialogResult>();
        private readonly Queue<Action<Form>> Answers;
        private readonly HashSet<Form> Known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
        private readonly Timer TheTimer = new Timer { Interval = 50 };

        static Dialogs()
        {
            Directory.CreateDirectory(Folder);
        }

        [DllImport("libX11.so.6")]
        static extern IntPtr XOpenDisplay(IntPtr Name);
        [DllImport("libX11.so.6")]
        static extern int XSetInputFocus(IntPtr Display, IntPtr Window, int RevertTo, IntPtr Time);
        [DllImport("libX11.so.6")]
        static extern int XFlush(IntPtr Display);
        static readonly IntPtr Display = XOpenDisplay(IntPtr.Zero);

        /// <summary>
        /// Gives the form the X input focus, as a click would: with no window manager under Xvfb
        /// nothing else makes it the active form that KeyMapper hands keys to.
        /// </summary>
        public static void Activate(Form f)
        {
            XSetInputFocus(Display, f.Handle, 2, IntPtr.Zero);
            XFlush(Display);
            Pump();
        }

        public Dialogs(params Action<Form>[] answers)
        {
            Answers = new Queue<Action<Form>>(answers);
            TheTimer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (!f.Modal || !f.Visible || !Known.Add(f)) continue;
                    Seen.Add(Describe(f));
                    (Answers.Count > 0 ? Answers.Dequeue() : Reply(DialogResult.Cancel))(f);
                    // One that the answer did not close is closed with Abort, so no test hangs
                    if (f.DialogResult == DialogResult.None) f.DialogResult = DialogResult.Abort;
                    Results.Add(f.DialogResult);
                }
            };
            TheTimer.Start();
        }

        public void Dispose()
        {
            TheTimer.Dispose();
        }

        public static string Describe(Form f)
        {
            FieldInfo MsgText = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            string Text = MsgText != null ? (string)MsgText.GetValue(f)
                : string.Join(" ", f.Controls.Cast<Control>().Where(c => c is Label && c.Visible).Select(c => c.Text));
            return (f.Text != "" ? f.Text : f.Name) + ": " + Text;
        }

        public static Action<Form> Reply(DialogResult Result)
        {
            return f => f.DialogResult = Result;
        }

        /// <summary>Types into the dialog's focused box and presses the key.</summary>
        public static Action<Form> Type(string Text, Keys Key)
        {
            return f => { f.ActiveControl.Text = Text; Press(Key)(f); };
        }

        public static Action<Form> Press(Keys Key)
        {
            return f => { Activate(f); KeyMapper.SendKey(Key); };
        }

        /// <summary>Calls one of the form's own handlers, as its events do.</summary>
        public static void Call(object Target, string Method, params object[] Args)
        {
            Target.GetType().GetMethod(Method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Target, Args);
        }

        public static T Field<T>(object Target, string Name)
        {
            return (T)Target.GetType().GetField(Name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Target);
        }

        /// <summary>Lets the form's own message loop run a little.</summary>
        public static void Pump()
        {
            for (int i = 0; i < 5; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        public const string Folder = "/Flashdisk/BLData/";

        /// <summary>Writes the item list from "location|item|description|unit|min|max" rows.</summary>
        public static void WriteItemList(params string[] Rows)
        {
            File.WriteAllText(Folder + "ImprestCE2_Download.txt", string.Concat(Rows.Select(r => r.Split('|')).Select(f =>
                string.Format("{0,20}|{1,20}|{2,-120}|{3,-25}|{4,7}|{5,7}\r\n", f[0], f[1], f[2], f[3], f[4], f[5]))));
        }
    }
}
