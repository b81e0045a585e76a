/*
 * Shared helpers for the UI tests: finding private controls, pumping messages while waiting,
 * answering modal dialogs, connecting the device, restoring the registry and serving update files
 * over HTTP. The tests share the registry key, the server address, the device and the open forms,
 * which is why parallel runs are switched off for the assembly. The helpers are built to be used
 * as using blocks, so that each one is undone when its block ends.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using MelviRia;
using MelvoTor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelvoTor.Tests
{
    static class Ui
    {
        /// <summary>
        /// Polls the condition every 10 ms and calls Application.DoEvents in between, so forms on
        /// the test thread keep processing messages and BeginInvoke calls. The final check lets a
        /// condition met right at the timeout still count.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int ms = 10000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return condition();
        }

        /// <summary>
        /// Reads a non-public instance field by name. GetField returns null for a wrong name, and
        /// the call then throws NullReferenceException.
        /// </summary>
        public static T Field<T>(Object owner, String name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static MainForm StartMainForm()
        {
            MainForm form = new MainForm();
            form.Show();
            // Returns only once the status shows a connection; the caller owns the form and must
            // dispose it.
            Assert.True(WaitFor(() => Field<ToolStripStatusLabel>(form, "statusConnection").Text.StartsWith("Connected")));
            return form;
        }

        public static String TempFile(String text)
        {
            String path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return path;
        }
    }

    /// <summary>
    /// Answers every modal dialog that opens, on whichever thread, with what answer returns for it
    /// (None leaves it open), and keeps each one's text.
    /// </summary>
    sealed class DialogAnswerer : IDisposable
    {
        /// <summary>
        /// A thread-pool timer that first fires after 100 ms and then every 100 ms, so dialogs are
        /// answered even while the test thread is blocked in ShowDialog.
        /// </summary>
        private readonly System.Threading.Timer timer;
        private readonly HashSet<Form> answered = new HashSet<Form>();
        public readonly List<String> Texts = new List<String>();

        public DialogAnswerer(Func<Form, DialogResult> answer)
        {
            timer = new System.Threading.Timer(state =>
            {
                // OpenForms is copied to an array because forms can open or close while the loop
                // runs.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    // The set makes each modal form count once, even though it stays open across
                    // several ticks.
                    if (form.Modal && answered.Add(form))
                    {
                        // BeginInvoke runs the answer on the thread that owns the form. Setting
                        // DialogResult there closes a modal form unless the answer is None.
                        form.BeginInvoke(new Action(() =>
                        {
                            // A form with a msgbox_text field records that text; any other form
                            // records its caption.
                            FieldInfo message = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                            lock (Texts)
                                Texts.Add(message == null ? form.Text : (String)message.GetValue(form));
                            form.DialogResult = answer(form);
                        }));
                    }
                }
            }, null, 100, 100);
        }

        public void Dispose()
        {
            // Stops answering but leaves any open form alone.
            timer.Dispose();
        }
    }

    static class Device
    {
        /// <summary>
        /// The native side keeps only a function pointer, so the delegate is held in a static field
        /// to stop the garbage collector from collecting it while the device can still call it.
        /// </summary>
        private static MainForm.ConnectCBDelegate fpConnect = connected => Connected = connected;
        /// <summary>
        /// Volatile because the connect callback writes it from another thread while WaitFor reads
        /// it.
        /// </summary>
        public static volatile bool Connected;

        public static void Connect()
        {
            PPG_SDK.InitPPG(Marshal.GetFunctionPointerForDelegate(fpConnect));
            PPG_SDK.StartPPG();
            Assert.True(Ui.WaitFor(() => Connected));
        }

        public static String Version
        {
            get { return Marshal.PtrToStringAnsi(PPG_SDK.GetFWVersion()); }
        }
    }

    /// <summary>
    /// Puts back, when disposed, the values of the registry key that LanguageSet and QA_Config use.
    /// </summary>
    sealed class RegistrySnapshot : IDisposable
    {
        private readonly Dictionary<String, Object> values = new Dictionary<String, Object>();

        public RegistrySnapshot()
        {
            // Records every value under the key, creating the key if it is absent.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(LanguageSet.c_sHRSKeyName))
                foreach (String name in key.GetValueNames())
                    values[name] = key.GetValue(name);
        }

        public void Dispose()
        {
            // Deletes the values added since the snapshot was taken, then writes back each
            // recorded one.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(LanguageSet.c_sHRSKeyName))
            {
                foreach (String name in key.GetValueNames().Where(name => !values.ContainsKey(name)))
                    key.DeleteValue(name);
                foreach (KeyValuePair<String, Object> value in values)
                    key.SetValue(value.Key, value.Value);
            }
        }
    }

    /// <summary>
    /// The update server on this machine, at the address LiveUpdateServer names, serving files
    /// from memory and keeping the paths asked for.
    /// </summary>
    sealed class UpdateServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly Dictionary<String, byte[]> Files = new Dictionary<String, byte[]>();
        public readonly List<String> Requests = new List<String>();

        public UpdateServer()
        {
            // HttpListener prefixes must end in a slash, so one is added to the configured
            // address.
            listener.Prefixes.Add(ConfigurationManager.AppSettings["LiveUpdateServer"] + "/");
            listener.Start();
            // A background thread, so a server that is never disposed does not keep the test
            // process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            // Once Dispose closes the listener, GetContext throws HttpListenerException or
            // ObjectDisposedException. Both end the loop and the thread quietly.
            try
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    String path = context.Request.Url.AbsolutePath;
                    // Each path is logged before the reply is sent, so Count also sees requests
                    // that got a 404.
                    lock (Requests)
                        Requests.Add(path);
                    byte[] body;
                    if (Files.TryGetValue(path, out body))
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    else
                        context.Response.StatusCode = 404;
                    context.Response.Close();
                }
            }
            catch (HttpListenerException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public int Count(String path)
        {
            lock (Requests)
                return Requests.Count(request => request == path);
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
