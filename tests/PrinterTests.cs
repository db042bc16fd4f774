/*
 * Runs print jobs end to end against a printer process on a pty and compares its logged frames
 * with the form's state. The tests cover finding the printer and switching the link, the frame
 * order of a job, copies and row ranges, two-line and non-ASCII markers, stopping, printer faults
 * and refused prints. Each test opens a Printer in a using block and calls Connect before touching
 * the form. Disposing closes the form and sends TERM to socat even when an assertion fails. Texts
 * pulls the quoted marker text from each data frame, so tests can compare the labels in the order
 * they were sent.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace COM_A.Tests
{
    public class PrinterTests
    {
        /// <summary>
        /// Types the prefix without Enter, then inserts a counter through btnSN with the dialog
        /// answer queued first. Enter then makes the marker a grid row, so with prefix N the row
        /// reads N followed by the counter sign.
        /// </summary>
        static void AddCounterMarker(Form1 form, string text, int type, string start, string end)
        {
            TextBox line1 = Ui.Get<TextBox>(form, "tbInLine1");
            Ui.Type(line1, text, false);
            Ui.Answers.Enqueue(Ui.CounterDialog(type, start, end));
            Ui.Click(form, "btnSN");
            Ui.Type(line1, "");
        }

        [Fact]
        public void FindsThePrinterAndTurnsTheLinkOffAndOn()
        {
            using (Printer printer = new Printer())
            {
                Form1 form = printer.Connect();
                Button conn = Ui.Get<Button>(form, "btnConn");
                // While the link is on, btnConn offers to switch it off.
                Assert.Equal("Выкл. USB", Ui.Do(() => conn.Text));

                Ui.Click(form, "btnConn");
                Assert.Equal("Вкл. USB", Ui.Do(() => conn.Text));
                Assert.Equal("Оффлайн", Ui.Do(() => Ui.Get<Label>(form, "lblDisp").Text));
                Assert.False(Ui.Do(() => Ui.Get<System.IO.Ports.SerialPort>(form, "serialPort1").IsOpen));

                // With the link off, button1 opens and closes the port chosen in the boxes.
                Ui.Do(() => Ui.Get<ComboBox>(form, "comboBox1").Text = Printer.Port);
                Ui.Click(form, "button1");
                Assert.True(Ui.Do(() => Ui.Get<System.IO.Ports.SerialPort>(form, "serialPort1").IsOpen));
                Assert.Equal(Printer.Port, Ui.Do(() => Ui.Get<System.IO.Ports.SerialPort>(form, "serialPort1").PortName));
                Assert.Equal("Закрыть последовательный порт", Ui.Do(() => Ui.Get<Button>(form, "button1").Text));
                Ui.Click(form, "button1");
                Assert.False(Ui.Do(() => Ui.Get<System.IO.Ports.SerialPort>(form, "serialPort1").IsOpen));
                Assert.Equal("Открыть последовательный порт", Ui.Do(() => Ui.Get<Button>(form, "button1").Text));

                Ui.Click(form, "btnConn");
                // The link comes back on by itself. The online label and the open port arrive
                // after the click returns, so they are waited for rather than read at once.
                Assert.True(Ui.WaitFor(() => Ui.Get<Label>(form, "lblDisp").Text == "Онлайн"
                    && Ui.Get<System.IO.Ports.SerialPort>(form, "serialPort1").IsOpen));
                Assert.Equal("Выкл. USB", Ui.Do(() => conn.Text));
            }
        }

        [Fact]
        public void PrintsEachLabelWithItsCounterAndEnds()
        {
            using (Printer printer = new Printer())
            {
                Form1 form = printer.Connect();
                Ui.Type(Ui.Get<TextBox>(form, "tbInLine1"), "AB");
                // The counter runs from 1 to 3 after N.
                AddCounterMarker(form, "N", 4, "1", "3");
                Assert.Equal("N№", Ui.Cell(form, 1, 1));

                // tbAll and tbPrinted are sampled on every check of the wait condition while the
                // job runs. The total must once read 4, and the printed count must pass through 2
                // and 3.
                string total = "", printed = "";
                Ui.Click(form, "btnPrint");
                Assert.True(Ui.WaitFor(() =>
                {
                    total += Ui.Get<TextBox>(form, "tbAll").Text + " ";
                    printed += Ui.Get<TextBox>(form, "tbPrinted").Text + " ";
                    return printer.Frames().Contains("end");
                }));
                System.Collections.Generic.List<string> frames = printer.Frames();
                // The first eight frames fix the order: parameters, the chip-state request and its
                // answer, the material state and its answer, and one row frame per grid row. The
                // repeat frame comes last, and its 4 labels are AB plus N1 to N3.
                Assert.Equal(new[]
                {
                    "parameters cut=1 arrange=1 gap=8 density=4 material=1 material-size=2 font=1 ratio=1",
                    "chip-state material2=0", "  answer 0x88",
                    "material-state ribbon=2 ribbon-rest=80 label=0 label-rest=0", "  answer 0x82",
                    "row 1 size=4 length=25 decoration=1 direction=1",
                    "row 2 size=4 length=25 decoration=1 direction=1",
                    "repeat copies=1 labels=4",
                }, frames.Take(8));
                // The counter row expands to one label per value, so four data frames follow.
                Assert.Equal(new[] { "AB", "N1", "N2", "N3" }, Texts(frames));
                Assert.Equal("end", frames.Last());
                Assert.Contains("4 ", total);
                Assert.Contains(" 2 ", printed);
                Assert.Contains(" 3 ", printed);
            }
        }

        /// <summary>
        /// Takes the text between the first pair of double quotes in each frame that starts with
        /// data, keeping the logged order.
        /// </summary>
        static string[] Texts(System.Collections.Generic.List<string> frames)
        {
            return frames.Where(f => f.StartsWith("data ")).Select(f => f.Split('"')[1]).ToArray();
        }

        [Fact]
        public void CopiesAndARangeSendTheirLabels()
        {
            using (Printer printer = new Printer())
            {
                Form1 form = printer.Connect();
                Ui.Type(Ui.Get<TextBox>(form, "tbInLine1"), "AB");
                AddCounterMarker(form, "N", 4, "1", "2");
                Ui.Type(Ui.Get<TextBox>(form, "tbInLine1"), "CD");

                // On material W2 the label chip answers too, and the material state follows it.
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbMaterial").SelectedIndex = 4);
                // Two copies repeat the whole job in order, AB, N1, N2, CD, twice.
                Ui.Do(() => Ui.Get<NumericUpDown>(form, "nUDCopy").Value = 2);
                Ui.Click(form, "btnPrint");
                Assert.True(printer.WaitForFrame("end"));
                // Skip(1) passes over the parameters frame.
                Assert.Equal(new[] { "chip-state material2=1", "  answer 0x88", "  answer 0x8C", "material-state ribbon=2 ribbon-rest=80 label=2 label-rest=80" },
                    printer.Frames().Skip(1).Take(4));
                Assert.Equal(new[] { "AB", "N1", "N2", "CD", "AB", "N1", "N2", "CD" }, Texts(printer.Frames()));

                // from counts the frames already logged, so the second job is checked on its own
                // frames.
                int from = printer.Frames().Count;
                Ui.Do(() => Ui.Get<NumericUpDown>(form, "nUDCopy").Value = 1);
                // The range counts grid rows, not labels. Rows 2 to 3 are the counter row, which
                // expands to N1 and N2, and CD.
                Ui.Do(() => Ui.Get<CheckBox>(form, "cbCursorPrint").Checked = true);
                Ui.Do(() => Ui.Get<NumericUpDown>(form, "nUDStart").Value = 2);
                Ui.Do(() => Ui.Get<NumericUpDown>(form, "nUDEnd").Value = 3);
                Ui.Click(form, "btnPrint");
                Assert.True(printer.WaitForFrame("end", from));
                Assert.Equal(new[] { "N1", "N2", "CD" }, Texts(printer.Frames().Skip(from).ToList()));
            }
        }

        [Fact]
        public void TwoLineAndNonAsciiMarkersPrintWithTheirWidthsAndTheGlyphFileIsClosed()
        {
            using (Printer printer = new Printer())
            {
                Form1 form = printer.Connect();
                TextBox line1 = Ui.Get<TextBox>(form, "tbInLine1");
                TextBox line2 = Ui.Get<TextBox>(form, "tbInLine2");
                // Material index 5 and second font index 1 are set before typing, so the widths
                // are measured with them.
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbMaterial").SelectedIndex = 5);
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbFont2").SelectedIndex = 1);
                Ui.Type(line1, "WW");
                Ui.Type(line1, "ii", false);
                Ui.Type(line2, "WW");
                Ui.Type(line1, "AЖ\u2126і");
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbFont").SelectedIndex = 0);
                // With automatic size, each pass adds a marker whose second line is five W. The
                // first line is W on the first pass and WΩ on the second.
                foreach (string first in new[] { "W", "W\u2126" })
                {
                    Ui.Type(line1, first, false);
                    Ui.Type(line2, "WWWWW");
                }
                Ui.Click(form, "btnPrint");
                Assert.True(printer.WaitForFrame("end"));
                string[] data = printer.Frames().Where(f => f.StartsWith("data ")).ToArray();
                Assert.Equal(5, data.Length);
                // The wider second line gives the length, and the automatic size, as it does
                // beside a plain first line.
                Assert.Equal(Length(data[0]), Length(data[1]));
                string[] rows = printer.Frames().Where(f => f.StartsWith("row ")).ToArray();
                // Substring(6) drops the row-number prefix. The last two rows, W and WΩ over the
                // same second line, must then match on size, length, decoration and direction.
                Assert.Equal(rows[3].Substring(6), rows[4].Substring(6));
                // After printing, no descriptor of this process may still point at the glyph file.
                Assert.Equal(0, GlyphFileHandles());
            }
        }

        /// <summary>
        /// Single throws unless the frame holds exactly one length= field, so a malformed frame
        /// fails the test.
        /// </summary>
        static string Length(string dataFrame)
        {
            return dataFrame.Split(' ').Single(f => f.StartsWith("length="));
        }

        /// <summary>
        /// Runs ls -l on /proc/&lt;pid&gt;/fd for this process and counts link lines ending in
        /// RUSSIA311.
        /// </summary>
        static int GlyphFileHandles()
        {
            System.Diagnostics.Process ls = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("ls", "-l /proc/" + System.Diagnostics.Process.GetCurrentProcess().Id + "/fd")
                { UseShellExecute = false, RedirectStandardOutput = true });
            string output = ls.StandardOutput.ReadToEnd();
            ls.WaitForExit();
            return output.Split('\n').Count(l => l.EndsWith("RUSSIA311"));
        }

        [Fact]
        public void StopEndsARunningJobWithTheEndFrame()
        {
            using (Printer printer = new Printer())
            {
                Form1 form = printer.Connect();
                // 300 labels keep the job running long enough to stop it after two data frames
                // have gone out.
                AddCounterMarker(form, "N", 4, "1", "300");
                Ui.Click(form, "btnPrint");
                Assert.True(Ui.WaitFor(() => Texts(printer.Frames()).Length >= 2));
                Assert.Contains("repeat copies=1 labels=300", printer.Frames());
                Ui.Click(form, "btnStopPrint");
                Assert.True(printer.WaitForFrame("end"));
                // Two to five labels may be sent before the stop takes effect. The job still
                // closes with the end frame, and the printed count reads 0.
                Assert.InRange(Texts(printer.Frames()).Length, 2, 5);
                Assert.Equal("end", printer.Frames().Last());
                Assert.Equal("0", Ui.Do(() => Ui.Get<TextBox>(form, "tbPrinted").Text));
            }
        }

        [Theory]
        [InlineData("--lid-open", "Закройте крышку!", "  answer 0x82")]
        [InlineData("--no-material", "Нет материала", "  answer 0x82")]
        [InlineData("--fault 5", "Ошибка подачи материала!", "abort")]
        [InlineData("--ribbon-out", "Риббон закончился, проверьте!", "end")]
        public void PrinterFaultsAreShownAndEndTheJob(string option, string message, string lastFrame)
        {
            // Splitting on spaces turns "--fault 5" into two arguments. The expected last frame
            // shows where each fault stops the job: a status answer for the open lid and for
            // missing material, abort for fault 5 and end for ribbon out. At most one label may be
            // sent.
            using (Printer printer = new Printer(option.Split(' ')))
            {
                Form1 form = printer.Connect();
                Ui.Type(Ui.Get<TextBox>(form, "tbInLine1"), "AB");
                Ui.Type(Ui.Get<TextBox>(form, "tbInLine1"), "CD");
                Ui.Click(form, "btnPrint");
                Assert.True(Ui.WaitFor(() => Ui.Messages.Contains(message)));
                Assert.True(Ui.WaitFor(() => printer.Frames().Last() == lastFrame));
                Assert.True(Texts(printer.Frames()).Length <= 1);
            }
        }

        [Fact]
        public void PrintIsRefusedWithThePortClosedAnEmptyJobOrABackwardRange()
        {
            using (Printer printer = new Printer())
            {
                Form1 form = printer.Connect();
                // With only the empty row there is nothing to print.
                Ui.Click(form, "btnPrint");
                Assert.Equal(new[] { "Нет файла для печати!" }, Ui.Messages);

                Ui.Type(Ui.Get<TextBox>(form, "tbInLine1"), "AB");
                Ui.Type(Ui.Get<TextBox>(form, "tbInLine1"), "CD");
                Ui.Do(() => Ui.Get<CheckBox>(form, "cbCursorPrint").Checked = true);
                // Start 2 is greater than the end value, so the range is refused.
                Ui.Do(() => Ui.Get<NumericUpDown>(form, "nUDStart").Value = 2);
                Ui.Click(form, "btnPrint");
                Assert.Equal("Ошибка печати диапазона маркеров! Начальное значение больше конечного!", Ui.Messages.Last());

                // With the link off, Print refuses with the switch-on caption as its message. None
                // of the three refusals may send a parameters frame.
                Ui.Click(form, "btnConn");
                Ui.Click(form, "btnPrint");
                Assert.Equal("Вкл. USB", Ui.Messages.Last());
                Assert.DoesNotContain(printer.Frames(), f => f.StartsWith("parameters"));
            }
        }
    }
}
