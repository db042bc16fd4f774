using System;
using System.Windows.Forms;

namespace COM_A
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // This is attached before Run so exceptions from the first message loop reach the
            // handler.
            Application.ThreadException += Form1.Form1_UIThreadException;
            Application.Run(new Form1());
        }
    }
}
