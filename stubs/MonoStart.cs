// Stand-in for Mono's SerialPort.DataReceived: Mono never raises that event. MonoStart runs
// COM_A through its own Main and, beside it, raises DataReceived for Form1's serialPort1
// whenever bytes wait, through Mono's internal SerialPort.OnDataReceived, so that
// serialPort1_DataReceived and CopeRcvData run as they do on Windows. The program's own code is
// unchanged. Tests start the same pump for the form they create.
using System;
using System.IO.Ports;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using COM_A;

public static class MonoStart
{
    const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;

    [STAThread]
    static void Main()
    {
        Thread finder = new Thread(() =>
        {
            Form1 form = null;
            while (form == null)
            {
                Thread.Sleep(100);
                try
                {
                    foreach (Form f in Application.OpenForms)
                        if (f is Form1) form = (Form1)f;
                }
                catch (InvalidOperationException)
                {
                    // the list of forms changed meanwhile
                }
            }
            Pump(form);
        });
        finder.IsBackground = true;
        finder.Start();
        typeof(Form1).Assembly.EntryPoint.Invoke(null, null);
    }

    /// <summary>
    /// Raises DataReceived for the form's serialPort1 on a thread of its own until the form is
    /// disposed.
    /// </summary>
    public static void StartDataReceived(Form1 form)
    {
        Thread pump = new Thread(() => Pump(form));
        pump.IsBackground = true;
        pump.Start();
    }

    static void Pump(Form1 form)
    {
        SerialPort port = (SerialPort)typeof(Form1).GetField("serialPort1", Hidden).GetValue(form);
        MethodInfo onDataReceived = typeof(SerialPort).GetMethod("OnDataReceived", Hidden, null,
            new[] { typeof(SerialDataReceivedEventArgs) }, null);
        ConstructorInfo newArgs = typeof(SerialDataReceivedEventArgs).GetConstructor(Hidden, null,
            new[] { typeof(SerialData) }, null);
        while (!form.IsDisposed)
        {
            Thread.Sleep(10);
            try
            {
                // As on Windows, the handler runs on this worker thread, one call at a time.
                if (port.IsOpen && port.BytesToRead > 0)
                    onDataReceived.Invoke(port, new[] { newArgs.Invoke(new object[] { SerialData.Chars }) });
            }
            catch (Exception)
            {
                // the port or the form was closed meanwhile
            }
        }
    }
}
