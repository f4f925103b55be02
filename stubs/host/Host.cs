// Stand-in for the CAD host program that drives the converter (a whole CAD program, not rebuilt).
// It runs the converter's entry point on a thread of this process, as Mono passes no window
// messages between processes, waits for the handles that the converter publishes under
// HKCU\SOFTWARE\VB and VBA Program Settings\<host key>\DWW, and for each command puts the text into
// the control found by TextHwnd and presses the control found by ButtonHwnd with a mouse down.
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace host
{
    public class Host
    {
        const string Settings = @"SOFTWARE\VB and VBA Program Settings";
        const int WM_LBUTTONDOWN = 0x0201;

        public Thread Program;
        public RegistryKey Handles;

        /// <summary>
        /// host.exe path\to\zalraria.exe [command]... : a command may hold several paths, one per
        /// line. Ends when the converter ends.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: host.exe zalraria.exe [command]...");
                return 2;
            }
            var host = Start(Assembly.LoadFrom(args[0]));
            for (int i = 1; i < args.Length; i++) host.Send(args[i]);
            host.Program.Join();
            return 0;
        }

        /// <summary>
        /// Clears the handles of an earlier run, starts the converter and waits until it has
        /// published its own.
        /// </summary>
        public static Host Start(Assembly converter)
        {
            var settings = Registry.CurrentUser.CreateSubKey(Settings);
            foreach (var name in settings.GetSubKeyNames()) settings.DeleteSubKeyTree(name + @"\DWW", false);
            var host = new Host { Program = new Thread(() => converter.EntryPoint.Invoke(null, null)) };
            host.Program.SetApartmentState(ApartmentState.STA);
            host.Program.Start();
            while (host.Handles == null)
            {
                Thread.Sleep(50);
                foreach (var name in settings.GetSubKeyNames())
                {
                    var key = settings.OpenSubKey(name + @"\DWW");
                    if (key != null && key.GetValue("TextHwnd") != null) host.Handles = key;
                }
            }
            return host;
        }

        public Control Find(string name)
        {
            return Control.FromHandle(new IntPtr(long.Parse((string)Handles.GetValue(name))));
        }

        /// <summary>
        /// Puts the command into the text box and sends the button a left mouse button down, on the
        /// converter's own thread; returns when the converter has handled it.
        /// </summary>
        public void Send(string command)
        {
            var button = Find("ButtonHwnd");
            var text = Find("TextHwnd");
            button.Invoke((MethodInvoker)delegate
            {
                text.Text = command;
                var message = Message.Create(button.Handle, WM_LBUTTONDOWN, new IntPtr(1), IntPtr.Zero);
                typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { message });
            });
        }
    }
}
