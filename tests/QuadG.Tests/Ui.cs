using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace QUADG.Tests
{
    /// <summary>
    /// Runs test code on a single-threaded apartment thread, as Program.Main does, and answers the
    /// modal dialogs the program opens so that none blocks a test.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// Runs action; every 100 ms each open modal dialog is handed to onDialog with its message
        /// text (null for other dialogs), and closed when onDialog does not take it. The texts of
        /// the message boxes shown are collected in the list handed to action.
        /// </summary>
        public static List<string> Run(Action<List<string>> action, Func<Form, string, bool> onDialog = null)
        {
            List<string> messages = new List<string>();
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                // A watcher thread hands each new modal dialog to this thread's message loop, so a
                // dialog that a dialog opens is answered too.
                HashSet<Form> handled = new HashSet<Form>();
                bool done = false;
                Thread watcher = new Thread(() =>
                {
                    while (!done)
                    {
                        Thread.Sleep(100);
                        try
                        {
                            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.IsHandleCreated && handled.Add(f)).ToList())
                                f.BeginInvoke((Action)(() =>
                                {
                                    string text = f.GetType().Name.Contains("MessageBox") ? MessageText(f) : null;
                                    if (text != null)
                                        messages.Add(text);
                                    if (onDialog == null || !onDialog(f, text))
                                        f.Close();
                                }));
                        }
                        catch (InvalidOperationException)
                        {
                            // The list of forms changed while it was read; read it again.
                        }
                    }
                });
                watcher.Start();
                try
                {
                    action(messages);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                done = true;
                watcher.Join();
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    f.Dispose();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
                throw new Exception("UI thread failed", error);
            return messages;
        }

        /// <summary>The main form as Program.Main makes it, shown.</summary>
        public static FRM_MainForm MainForm()
        {
            FRM_MainForm form = new FRM_MainForm();
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>Waits while the UI thread keeps pumping messages.</summary>
        public static void Pump(int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static T Get<T>(object owner, string name)
        {
            return (T)Field(owner.GetType(), name).GetValue(owner);
        }

        public static void Set(object owner, string name, object value)
        {
            Field(owner.GetType(), name).SetValue(owner, value);
        }

        public static object Call(object owner, string name, params object[] args)
        {
            MethodInfo method = owner.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .First(m => m.Name == name && m.GetParameters().Length == args.Length);
            try
            {
                return method.Invoke(owner, args);
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        static FieldInfo Field(Type type, string name)
        {
            return type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        static string MessageText(Form box)
        {
            // Mono's message box draws its text itself and keeps it in a private field.
            FieldInfo field = box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .FirstOrDefault(f => f.FieldType == typeof(string) && f.Name.Contains("text"));
            return box.Text + ": " + (field == null ? "" : (string)field.GetValue(box));
        }
    }
}
