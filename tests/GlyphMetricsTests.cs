/*
 * Checks how the form measures marker text against the room it has. It covers a fixed 30 mm
 * segment in each second font, the vertical direction, typing one key at a time, counters and the
 * automatic size. Most tests only set controls and read the grid and the collected messages. The
 * last test connects a Printer and reads the size and length from the row frames the printer
 * process logs.
 */
using System.Windows.Forms;
using Xunit;

namespace COM_A.Tests
{
    public class GlyphMetricsTests
    {
        // Size 4, 30 mm, gap 8: how many characters of "MARKERWIDTH" fit in each font.
        [Theory]
        [InlineData(0, 8)]
        [InlineData(1, 7)]
        [InlineData(2, 6)]
        [InlineData(3, 8)]
        [InlineData(4, 8)]
        public void HorizontalRuleKeepsAMarkerThatFitsAndRefusesOneCharacterMore(int font, int fits)
        {
            // The data rows give, per cmbFont2 index, how many leading characters of MARKERWIDTH
            // fit. For font 0 that is 8, MARKERWI, and 9 must be refused.
            Form1 form = Ui.NewForm();
            try
            {
                TextBox line1 = Ui.Get<TextBox>(form, "tbInLine1");
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbFont2").SelectedIndex = font);
                // cbAutoSeg is toggled around each length check. The 30 mm length is set between
                // the first two clicks, and the refused case at the end leaves the box checked.
                Ui.Click(form, "cbAutoSeg");
                Ui.Do(() => Ui.Get<NumericUpDown>(form, "tbSegLen").Value = 30);

                Ui.Do(() => line1.Text = "MARKERWIDTH".Substring(0, fits));
                Ui.Click(form, "cbAutoSeg");
                Assert.Empty(Ui.Messages);
                // Column 3 of row 0 holds the segment length.
                Assert.Equal("30", Ui.Cell(form, 0, 3));

                Ui.Click(form, "cbAutoSeg");
                // One character more than the data row allows must give the too-long message.
                Ui.Do(() => line1.Text = "MARKERWIDTH".Substring(0, fits + 1));
                Ui.Click(form, "cbAutoSeg");
                Assert.Equal(new[] { "Слишком большая длина маркера!\r\n Исправьте" }, Ui.Messages);
                Assert.True(Ui.Do(() => Ui.Get<CheckBox>(form, "cbAutoSeg").Checked));
            }
            finally
            {
                Ui.Close(form);
            }
        }

        [Fact]
        public void VerticalDirectionHoldsFourCharactersOfSizeFourIn25Mm()
        {
            Form1 form = Ui.NewForm();
            try
            {
                // At the form's default size 4 and length 25, ABCD fits vertically. ABCDE makes
                // the switch fail: the combo falls back to index 0 and the row's direction cell
                // stays horizontal.
                ComboBox dir = Ui.Get<ComboBox>(form, "cmbDir");
                Ui.Do(() => Ui.Get<TextBox>(form, "tbInLine1").Text = "ABCD");
                Ui.Do(() => dir.SelectedIndex = 1);
                Assert.Empty(Ui.Messages);
                Assert.Equal("Вертикальное", Ui.Cell(form, 0, 6));

                Ui.Do(() => dir.SelectedIndex = 0);
                // ABCDE is set while the direction is horizontal, so the measurement happens on
                // the switch to vertical.
                Ui.Do(() => Ui.Get<TextBox>(form, "tbInLine1").Text = "ABCDE");
                Ui.Do(() => dir.SelectedIndex = 1);
                Assert.Single(Ui.Messages);
                Assert.StartsWith("   Вертикальное направление", Ui.Messages[0]);
                Assert.Equal(0, Ui.Do(() => dir.SelectedIndex));
                Assert.Equal("Горизонтальное", Ui.Cell(form, 0, 6));
            }
            finally
            {
                Ui.Close(form);
            }
        }

        [Fact]
        public void TypingPastTheSegmentIsRefusedAndEnterKeepsWhatFits()
        {
            Form1 form = Ui.NewForm();
            try
            {
                TextBox line1 = Ui.Get<TextBox>(form, "tbInLine1");
                // Ten W typed one key at a time are refused once the segment is full. The kept
                // text holds between one and nine characters, depending on the font's W width.
                Ui.Type(line1, "WWWWWWWWWW", false);
                string kept = Ui.Do(() => line1.Text);
                Assert.True(kept.Length > 0 && kept.Length < 10);
                Assert.Equal("Длина маркера выходит за допустимые значения", Ui.Messages[0]);

                // Text set directly is not checked key by key, so Enter on ten W must give the
                // same message and add no row.
                Ui.Do(() => line1.Text = "WWWWWWWWWW");
                Ui.Messages.Clear();
                Ui.Type(line1, "");
                Assert.Equal(new[] { "Длина маркера выходит за допустимые значения" }, Ui.Messages);
                Assert.Equal(1, Ui.Rows(form));

                // Enter keeps all that typing took, across and down the marker.
                Ui.Do(() => line1.Text = kept);
                // Enter with the kept text fills row 0 and adds a new empty row.
                Ui.Type(line1, "");
                Assert.Equal(2, Ui.Rows(form));
                Assert.Equal(kept, Ui.Cell(form, 0, 1));
                ComboBox dir = Ui.Get<ComboBox>(form, "cmbDir");
                Ui.Do(() => dir.SelectedIndex = 1);
                // Typed vertically, ABCDE keeps only ABCD, the four characters that fit down the
                // marker.
                Ui.Type(line1, "ABCDE");
                Assert.Equal(3, Ui.Rows(form));
                Assert.Equal("ABCD", Ui.Cell(form, 1, 1));

                // A counter takes the room of its digits, and a character GB2312 lacks is taken.
                Ui.Do(() => dir.SelectedIndex = 0);
                // Typing N000 and then W records how many W fit after three digits. A counter up
                // to 999 inserted after N must leave room for the same count of W, so the result
                // equals that reading with 000 replaced by the counter sign.
                Ui.Type(line1, "N000WWWWWWWWWW", false);
                string digit = Ui.Do(() => line1.Text);
                Ui.Do(() => line1.Text = "");
                Ui.Type(line1, "N", false);
                Ui.Answers.Enqueue(Ui.CounterDialog(4, "1", "999"));
                Ui.Click(form, "btnSN");
                Ui.Type(line1, "WWWWWWWWWW", false);
                Assert.Equal(digit.Replace("000", "№"), Ui.Do(() => line1.Text));
                Ui.Do(() => line1.Text = "");
                Ui.Type(line1, "Aі");
                // Row 2 is the third row because rows 0 and 1 were filled above.
                Assert.Equal("Aі", Ui.Cell(form, 2, 1));
            }
            finally
            {
                Ui.Close(form);
            }
        }

        [Fact]
        public void AutomaticSizeIsSmallerForALongerText()
        {
            // The chosen size only shows in the row frames the printer logs. With font index 0 the
            // grid reads Автоматический, and the printed size drops from 4 for AB to 1 for ten
            // letters at the same 25 mm length.
            using (Printer printer = new Printer())
            {
                Form1 form = printer.Connect();
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbFont").SelectedIndex = 0);
                Ui.Type(Ui.Get<TextBox>(form, "tbInLine1"), "AB");
                Ui.Type(Ui.Get<TextBox>(form, "tbInLine1"), "ABCDEFGHIJ");
                Assert.Equal("Автоматический", Ui.Cell(form, 1, 5));
                Ui.Click(form, "btnPrint");
                Assert.True(printer.WaitForFrame("end"));
                Assert.Contains("row 1 size=4 length=25 decoration=1 direction=1", printer.Frames());
                Assert.Contains("row 2 size=1 length=25 decoration=1 direction=1", printer.Frames());
            }
        }
    }
}
