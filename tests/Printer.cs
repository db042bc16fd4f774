using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace COM_A.Tests
{
    /// <summary>
    /// The printer stand-in behind a socat pty pair whose program end is /dev/ttyUSB9, and a Form1
    /// connected to it as the program connects by itself (timer1, then the 0x81 answer).
    /// </summary>
    sealed class Printer : IDisposable
    {
        public const string Port = "/dev/ttyUSB9";
        readonly Process socat;
        readonly string log = Path.GetFullPath("printer.log");
        public Form1 Form;

        public Printer(params string[] options)
        {
            File.Delete(log);
            string printer = "mono " + Path.GetFullPath("PrinterStub.exe") + " --log " + log
                + string.Concat(options.Select(o => " " + o));
            socat = Process.Start(new ProcessStartInfo("socat", "PTY,link=" + Port + ",raw,echo=0 \"EXEC:" + printer + "\"") { UseShellExecute = false });
            for (int i = 0; i < 100 && !File.Exists(Port); i++)
                Thread.Sleep(50);
        }

        public Form1 Connect()
        {
            // The program's own defaults; a pty refuses some other settings (19200 baud, 7 bits, even).
            myConfing.SetValue("buadRate", "384000");
            myConfing.SetValue("Parity", "None");
            myConfing.SetValue("dataBits", "8");
            myConfing.SetValue("stopBits", "One");
            Form = Ui.NewForm();
            MonoStart.StartDataReceived(Form);
            if (!Ui.WaitFor(() => Ui.Get<Label>(Form, "lblDisp").Text == "Онлайн"))
                throw new TimeoutException("the program did not find the printer");
            return Form;
        }

        /// <summary>
        /// The frames logged so far, without the link polls, their answers and the repeated chip-state
        /// requests the stand-in leaves unanswered.
        /// </summary>
        public List<string> Frames()
        {
            return File.ReadAllLines(log).Where(l => l != "link" && l != "  answer 0x81" && !l.Contains("not answered")).ToList();
        }

        /// <summary>Waits for a frame logged after the first <paramref name="from"/> frames.</summary>
        public bool WaitForFrame(string line, int from = 0, int seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                if (File.Exists(log) && Frames().Skip(from).Contains(line))
                    return true;
                Thread.Sleep(100);
            }
            return false;
        }

        public void Dispose()
        {
            if (Form != null)
                Ui.Close(Form);
            Process.Start("kill", "-TERM " + socat.Id).WaitForExit();
            socat.WaitForExit(5000);
        }
    }
}
