// Printer stand-in: plays the marker printer at the far end of the serial link. socat joins it
// to a pty pair whose other end is linked as /dev/ttyUSB<n> for the program:
//   socat PTY,link=/dev/ttyUSB9,raw,echo=0 EXEC:"mono PrinterStub.exe --log printer.log"
// It reads the program's frames on stdin, answers on stdout as the printer does, and logs each
// frame it takes, decoded, one line a frame. Its answers stand at least 250 ms apart. While a job
// is under way (from its chip-state request to the end or abort frame, or to a 0x82 answer that
// refuses it) it takes no new chip-state request, as the program repeats that request when the
// answers come later than 500 ms.
// Options: --log FILE, --lid-open, --no-material, --fault CODE (answers the first print-data
// frame with 0x87 and this fault code), --ribbon-out (answers it with 0x8D).
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

static class PrinterStub
{
    static Stream input, output;
    static TextWriter log = TextWriter.Null;
    static DateTime lastAnswer = DateTime.MinValue;
    static bool lidOpen, noMaterial, ribbonOut;
    static int fault = -1;
    static int dataFrames;
    static bool jobUnderWay;

    static int Main(string[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--log") log = TextWriter.Synchronized(new StreamWriter(args[++i], true) { AutoFlush = true });
            else if (args[i] == "--lid-open") lidOpen = true;
            else if (args[i] == "--no-material") noMaterial = true;
            else if (args[i] == "--ribbon-out") ribbonOut = true;
            else if (args[i] == "--fault") fault = args[++i].StartsWith("0x") ? int.Parse(args[i].Substring(2), NumberStyles.HexNumber) : int.Parse(args[i]);
            else { Console.Error.WriteLine("unknown option " + args[i]); return 2; }
        }
        input = Console.OpenStandardInput();
        output = Console.OpenStandardOutput();
        int b;
        while ((b = input.ReadByte()) >= 0)
        {
            if (b != 0x5A) continue;
            int cmd = input.ReadByte();
            if (cmd < 0) break;
            Handle((byte)cmd);
        }
        return 0;
    }

    static byte[] Read(int count)
    {
        byte[] buf = new byte[count];
        for (int n = 0; n < count; )
        {
            int got = input.Read(buf, n, count - n);
            if (got <= 0) Environment.Exit(0);
            n += got;
        }
        return buf;
    }

    // Reads the rest of a frame; f[0] is its first byte after the command.
    static void Handle(byte cmd)
    {
        byte[] f;
        switch (cmd)
        {
            case 0x01:
                Read(3);
                log.WriteLine("link");
                Answer(0x81, 0, 0, 0, 0);
                break;
            case 0x02:
                Read(3);
                log.WriteLine("close");
                break;
            case 0x30:
                f = Read(3);
                if (jobUnderWay)
                {
                    log.WriteLine("chip-state (not answered, a job is under way)");
                    break;
                }
                log.WriteLine("chip-state material2=" + f[0]);
                jobUnderWay = true;
                Answer(0x88, ChipRecord());
                if (f[0] == 1)
                    Answer(0x8C, ChipRecord());
                break;
            case 0x03:
                Read(4);
                log.WriteLine("end");
                jobUnderWay = false;
                break;
            case 0x04:
                Read(4);
                log.WriteLine("abort");
                jobUnderWay = false;
                break;
            case 0x05:
                f = Read(6);
                log.WriteLine("material-state ribbon=" + f[0] + " ribbon-rest=" + f[1] + " label=" + f[2] + " label-rest=" + f[3]);
                Answer(0x82, (byte)(lidOpen ? 0 : 1), (byte)(noMaterial ? 0 : 1), 0, 0);
                jobUnderWay = !lidOpen && !noMaterial;
                dataFrames = 0;
                break;
            case 0x06:
                f = Read(6);
                log.WriteLine("repeat copies=" + (f[0] << 8 | f[1]) + " labels=" + (f[2] << 8 | f[3]));
                break;
            case 0x07:
                f = Read(8);
                log.WriteLine("row " + f[0] + " size=" + (char)f[2] + " length=" + f[3] + " decoration=" + f[4] + " direction=" + f[5]);
                break;
            case 0x08:
                f = Read(10);
                log.WriteLine("parameters cut=" + f[0] + " arrange=" + f[1] + " gap=" + f[2] + " density=" + (char)f[3]
                    + " material=" + (char)f[4] + " material-size=" + (char)f[5] + " font=" + f[6] + " ratio=" + f[7]);
                break;
            case 0x09:
                f = Read(8);
                int glyphs = f[1] << 8 | f[2];
                byte[] text = Read(f[7]);
                Read(glyphs + 2);
                log.WriteLine("data line=" + (f[5] << 8 | f[6]) + " length=" + (f[3] << 8 | f[4]) + " text=\"" + Printable(text)
                    + "\" bytes=" + BitConverter.ToString(text).Replace('-', ' ') + " glyphs=" + glyphs);
                dataFrames++;
                if (dataFrames == 1 && fault >= 0)
                    Answer(0x87, 0, 0, (byte)fault, 0);
                else if (dataFrames == 1 && ribbonOut)
                    Answer(0x8D, 0x10, 0, 0, 0);
                else
                    Answer(0x86, 0, 0, 0, 0);
                break;
            default:
                log.WriteLine("unknown command 0x" + cmd.ToString("X2"));
                break;
        }
    }

    // A chip record from byte 2: code (4 bytes), 0, model digits '0' '2', 3 bytes, total, remaining.
    static byte[] ChipRecord()
    {
        return new byte[] { 0x10, 0x00, 0x00, 0x00, 0x00, (byte)'0', (byte)'2', 0, 0, 0, 100, 80 };
    }

    static void Answer(byte type, params byte[] body)
    {
        TimeSpan wait = lastAnswer.AddMilliseconds(250) - DateTime.Now;
        if (wait > TimeSpan.Zero)
            Thread.Sleep(wait);
        byte[] frame = new byte[body.Length + 4];
        frame[0] = 0x5A;
        frame[1] = type;
        body.CopyTo(frame, 2);
        frame[frame.Length - 2] = 0xA5;
        frame[frame.Length - 1] = 0xA6;
        output.Write(frame, 0, frame.Length);
        output.Flush();
        lastAnswer = DateTime.Now;
        log.WriteLine("  answer 0x" + type.ToString("X2"));
    }

    static string Printable(byte[] text)
    {
        StringBuilder sb = new StringBuilder();
        foreach (byte b in text)
            sb.Append(b >= 0x20 && b < 0x7F ? (char)b : '.');
        return sb.ToString();
    }
}
