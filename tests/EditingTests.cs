using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace COM_A.Tests
{
    /// <summary>
    /// These tests drive Form1 through the Ui helpers. Ui.Answers holds replies for the dialogs the
    /// next clicks open, taken in order, and Ui.Messages holds the message box texts a test asserts
    /// on.
    /// </summary>
    public class EditingTests
    {
        /// <summary>
        /// One cell per grid row, including the blank row kept at the end.
        /// </summary>
        static string[] Column(Form1 form, int column)
        {
            return Enumerable.Range(0, Ui.Rows(form)).Select(r => Ui.Cell(form, r, column)).ToArray();
        }

        [Fact]
        public void MarkersTakeScriptsSpecialCharactersAndACounter()
        {
            Form1 form = Ui.NewForm();
            try
            {
                TextBox line1 = Ui.Get<TextBox>(form, "tbInLine1");
                Ui.Do(() => Ui.Get<NumericUpDown>(form, "tbSegLen").Value = 60);
                // With the caret at the start, no script mark is put in.
                Ui.Click(form, "btnUpper");
                Assert.Equal("", Ui.Do(() => line1.Text));

                Ui.Type(line1, "M", false);
                Ui.Click(form, "btnUpper");
                Ui.Type(line1, "2", false);
                Ui.Click(form, "btnLower");
                Ui.Type(line1, "3", false);
                // The first button of the next dialog is clicked, and for toolStripButton11 the
                // second. Each adds one character after the caret.
                Ui.Answers.Enqueue((Action<Form>)(dialog => Ui.AllControls(dialog).OfType<Button>().First().PerformClick()));
                Ui.Click(form, "btnSigns");
                Ui.Answers.Enqueue((Action<Form>)(dialog => Ui.AllControls(dialog).OfType<Button>().ElementAt(1).PerformClick()));
                Ui.Click(form, "toolStripButton11");
                // A counter whose start is past its end is refused by the dialog.
                Ui.Answers.Enqueue((Action<Form>)(dialog =>
                {
                    // Both tries go to the same dialog: the refused one leaves it open, and the
                    // second closes it.
                    Ui.CounterDialog(1, "D", "B")(dialog);
                    Ui.CounterDialog(1, "B", "D")(dialog);
                }));
                Ui.Click(form, "btnSN");
                Assert.Equal(new[] { "Неверное начальное или конечное значение счётчика!" }, Ui.Messages);
                // The pending counter shows before the line is committed, and committing resets
                // the display.
                Assert.Equal("Заглавные буквы", Ui.Do(() => Ui.Get<TextBox>(form, "tbDispSN").Text));
                Ui.Type(line1, "");
                Assert.Equal("M↖2↙3\u2126\u00B5№", Ui.Cell(form, 0, 1));
                Assert.Equal("Нет счётчика", Ui.Do(() => Ui.Get<TextBox>(form, "tbDispSN").Text));

                Ui.Add(form, "X");
                Ui.ClickRow(form, 0);
                Assert.Equal("M↖2↙3\u2126\u00B5№", Ui.Do(() => line1.Text));
                // The counter's ends come back as letters, though the dialog hands back character
                // codes.
                Assert.Equal(new[] { "Заглавные буквы", "B", "D" }, Ui.Do(() => new[]
                {
                    Ui.Get<TextBox>(form, "tbDispSN").Text, Ui.Get<TextBox>(form, "tbSN1").Text, Ui.Get<TextBox>(form, "tbSN2").Text
                }));
                Ui.ClickRow(form, 1);
                Assert.Equal("X", Ui.Do(() => line1.Text));
                Assert.Equal("Нет счётчика", Ui.Do(() => Ui.Get<TextBox>(form, "tbDispSN").Text));
            }
            finally
            {
                Ui.Close(form);
            }
        }

        [Fact]
        public void LineTwoIsRefusedOnNarrowMaterialsAndForLargeSizes()
        {
            Form1 form = Ui.NewForm();
            try
            {
                TextBox line1 = Ui.Get<TextBox>(form, "tbInLine1");
                TextBox line2 = Ui.Get<TextBox>(form, "tbInLine2");
                Ui.Type(line1, "AB", false);
                Ui.Type(line2, "CD");
                // The default material takes one line only. Line two is cleared and no row is
                // added.
                Assert.Equal(new[] { "Этот материал не позволяет печатать в 2 строки!" }, Ui.Messages);
                Assert.Equal("", Ui.Do(() => line2.Text));
                Assert.Equal(1, Ui.Rows(form));

                // Material 2 allows two lines, but only font indexes within the size range in the
                // message. Index 5 is refused, and 4 goes through.
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbMaterial").SelectedIndex = 2);
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbFont").SelectedIndex = 5);
                Ui.Type(line2, "CD");
                Assert.Equal("Размер шрифта1-4", Ui.Messages.Last());
                Assert.Equal(1, Ui.Rows(form));

                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbFont").SelectedIndex = 4);
                Ui.Type(line2, "CD");
                Assert.Equal(2, Ui.Rows(form));
                // Both lines share one row, in columns 1 and 2.
                Assert.Equal(new[] { "AB", "CD" }, new[] { Ui.Cell(form, 0, 1), Ui.Cell(form, 0, 2) });
            }
            finally
            {
                Ui.Close(form);
            }
        }

        [Fact]
        public void RowSettingsAreKeptForTheSelectedRowAndCopiedToTheRowsAfterIt()
        {
            Form1 form = Ui.NewForm();
            try
            {
                Ui.Add(form, "A", "B", "C");
                Ui.ClickRow(form, 1);
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbFont").SelectedIndex = 3);
                NumericUpDown repeat = Ui.Get<NumericUpDown>(form, "tbRepeat");
                Ui.Do(() => repeat.Value = 5);
                // Leaving the box runs its range check, and 5 is within it.
                Ui.Raise(repeat, "OnLeave", EventArgs.Empty);
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbDecorate").SelectedIndex = 1);
                Ui.Do(() => Ui.Get<NumericUpDown>(form, "tbSegLen").Value = 40);
                Assert.Equal(new[] { "2", "B", "", "40", "5", "3", "Горизонтальное", "Подчёркивание" },
                    Enumerable.Range(0, 8).Select(c => Ui.Cell(form, 1, c)).ToArray());
                Ui.Click(form, "cbAutoSeg");
                Assert.Equal("Автоматический", Ui.Cell(form, 1, 3));

                // A repeat outside 1-200 is refused when the box is left.
                Ui.Do(() => Ui.AllControls(repeat).OfType<TextBox>().Single().Text = "300");
                Ui.Raise(repeat, "OnLeave", EventArgs.Empty);
                Assert.Equal(new[] { "Диапазон 1-200" }, Ui.Messages);
                Assert.Equal("5", Ui.Do(() => repeat.Text));

                foreach (string item in new[] { "toolStripMenuItem4", "重复ToolStripMenuItem", "字号ToolStripMenuItem", "修饰ToolStripMenuItem" })
                {
                    // Each menu item asks first. Yes copies row 2's setting to the rows after it,
                    // and row 1 keeps its own values.
                    Ui.Answers.Enqueue(DialogResult.Yes);
                    Ui.Click(form, item);
                }
                Assert.Equal(new[] { "25", "Автоматический", "Автоматическая", "Автоматическая" }, Column(form, 3));
                Assert.Equal(new[] { "1", "5", "5", "5" }, Column(form, 4));
                Assert.Equal(new[] { "4", "3", "3", "3" }, Column(form, 5));
                Assert.Equal(new[] { "Обычный", "Подчёркивание", "Подчёркивание", "Подчёркивание" }, Column(form, 7));

                Ui.ClickRow(form, 0);
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbDir").SelectedIndex = 1);
                // No still sets the selected row but leaves the rows after it as they were.
                Ui.Answers.Enqueue(DialogResult.No);
                Ui.Click(form, "方向ToolStripMenuItem");
                Assert.Equal(new[] { "Вертикальное", "Горизонтальное", "Горизонтальное", "Горизонтальное" }, Column(form, 6));
                Ui.Answers.Enqueue(DialogResult.Yes);
                Ui.Click(form, "方向ToolStripMenuItem");
                Assert.Equal(new[] { "Вертикальное", "Вертикальное", "Вертикальное", "Вертикальное" }, Column(form, 6));

                // A click on the header selects no row, so the row settings change none.
                string[][] rows = Enumerable.Range(0, 8).Select(c => Column(form, c)).ToArray();
                // Mono's grid raises no CellClick for its header, so the handler is called as Windows' grid does.
                Ui.Do(() => typeof(Form1).GetMethod("dataGridView1_CellClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(form, new object[] { null, new DataGridViewCellEventArgs(1, -1) }));
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbDir").SelectedIndex = 0);
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbDecorate").SelectedIndex = 1);
                Ui.Click(form, "cbAutoSeg");
                Ui.Click(form, "cbAutoSeg");
                Ui.Do(() => Ui.Get<NumericUpDown>(form, "tbSegLen").Value = 30);
                Ui.Do(() => repeat.Value = 9);
                Assert.Equal(rows, Enumerable.Range(0, 8).Select(c => Column(form, c)).ToArray());
            }
            finally
            {
                Ui.Close(form);
            }
        }

        [Fact]
        public void JobSettingsAreCheckedAgainstTheRowsAndSaved()
        {
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "com_a_job_settings.pde");
            // The fixed temp file is removed first so a file left by an earlier run can't pass the
            // check.
            System.IO.File.Delete(path);
            Form1 form = Ui.NewForm();
            try
            {
                Ui.Add(form, "A");
                Ui.ClickRow(form, 0);
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbFont").SelectedIndex = 5);
                ComboBox material = Ui.Get<ComboBox>(form, "cmbMaterial");
                Ui.Do(() => material.SelectedIndex = 0);
                Assert.Equal(new[] { "Выбранный материал не поддерживает заданный размер шрифта!" }, Ui.Messages);
                // The refused material is undone, and the combo goes back to its earlier index.
                Assert.Equal(1, Ui.Do(() => material.SelectedIndex));

                Ui.Do(() => material.SelectedIndex = 4);
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbCut").SelectedIndex = 1);
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbArrange").SelectedIndex = 1);
                Ui.Do(() => Ui.Get<NumericUpDown>(form, "cmbFontGap").Value = 5);
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbDensity").SelectedIndex = 0);
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbFont2").SelectedIndex = 2);
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbSizeRatio").SelectedIndex = 1);
                Ui.Answers.Enqueue(path);
                Ui.Click(form, "btnSaveNew");
                // The job settings are the second-last line, checked whole, so field order and
                // values must both stay.
                Assert.Equal("4,2,2,5,49,3,2", System.IO.File.ReadAllLines(path).Reverse().ElementAt(1));

                DataGridView grid = Ui.Get<DataGridView>(form, "dataGridView1");
                // btnBlack toggles bold on the grid font.
                Ui.Click(form, "btnBlack");
                Assert.True(Ui.Do(() => grid.DefaultCellStyle.Font.Bold));
                Ui.Click(form, "btnBlack");
                Assert.False(Ui.Do(() => grid.DefaultCellStyle.Font.Bold));
            }
            finally
            {
                Ui.Close(form);
            }
        }

        [Fact]
        public void RowsAreInsertedDeletedCopiedCutAndPastedWithTheirSettings()
        {
            Form1 form = Ui.NewForm();
            try
            {
                Ui.Add(form, "A", "B", "C");
                Ui.ClickRow(form, 1);
                Ui.Do(() => Ui.Get<NumericUpDown>(form, "tbRepeat").Value = 5);
                // The caret goes after "B", so the counter mark is added behind it.
                Ui.Do(() => Ui.Get<TextBox>(form, "tbInLine1").SelectionStart = 1);
                Ui.Answers.Enqueue(Ui.CounterDialog(4, "1", "9"));
                Ui.Click(form, "btnSN");
                Ui.Type(Ui.Get<TextBox>(form, "tbInLine1"), "");
                Assert.Equal("B№", Ui.Cell(form, 1, 1));

                // End and front jump to the last and first marker and skip the blank row.
                Ui.Click(form, "btnSegEnd");
                Assert.Equal("C", Ui.Do(() => Ui.Get<TextBox>(form, "tbInLine1").Text));
                Ui.Click(form, "btnSegFront");
                Assert.Equal("A", Ui.Do(() => Ui.Get<TextBox>(form, "tbInLine1").Text));

                // Insert before row 2: the rows after it move down with their settings and counters.
                Ui.ClickRow(form, 1);
                Ui.Click(form, "btnSegInsert");
                Assert.Equal(new[] { "A", "", "B№", "C", "" }, Column(form, 1));
                // Numbers are rewritten after an insert so they stay 1 to n.
                Assert.Equal(new[] { "1", "2", "3", "4", "5" }, Column(form, 0));
                Assert.Equal(new[] { "1", "5", "5", "1", "1" }, Column(form, 4));
                Ui.ClickRow(form, 2);
                Assert.Equal("SEQ 0-999", Ui.Do(() => Ui.Get<TextBox>(form, "tbDispSN").Text));

                // Delete the inserted row: all comes back in step.
                Ui.ClickRow(form, 1);
                Ui.Click(form, "btnDelSeg");
                Assert.Equal(new[] { "A", "B№", "C", "" }, Column(form, 1));
                Assert.Equal(new[] { "1", "5", "1", "1" }, Column(form, 4));
                Ui.ClickRow(form, 1);
                Assert.Equal(new[] { "1", "9" }, Ui.Do(() => new[] { Ui.Get<TextBox>(form, "tbSN1").Text, Ui.Get<TextBox>(form, "tbSN2").Text }));

                // Copy row 2 onto the blank row: a new blank row follows.
                Ui.Click(form, "toolStripButton5");
                Ui.ClickRow(form, 3);
                // Pasting onto the blank row fills it and adds a new blank row after it.
                Ui.Click(form, "btnPasteSeg");
                Assert.Equal(new[] { "A", "B№", "C", "B№", "" }, Column(form, 1));
                Assert.Equal(new[] { "1", "5", "1", "5", "1" }, Column(form, 4));
                Ui.ClickRow(form, 3);
                Assert.Equal("SEQ 0-999", Ui.Do(() => Ui.Get<TextBox>(form, "tbDispSN").Text));

                // Cut row 1 and paste it over row 3.
                Ui.ClickRow(form, 0);
                // Cut takes the row out at once, and the rows below move up.
                Ui.Click(form, "btnCutSeg");
                Assert.Equal(new[] { "B№", "C", "B№", "" }, Column(form, 1));
                Ui.ClickRow(form, 2);
                Ui.Click(form, "btnPasteSeg");
                // The pasted row replaces row 3's text, settings and counter. Row 1 had no
                // counter, so none is shown.
                Assert.Equal(new[] { "B№", "C", "A", "" }, Column(form, 1));
                Assert.Equal(new[] { "5", "1", "1", "1" }, Column(form, 4));
                Ui.ClickRow(form, 2);
                Assert.Equal("Нет счётчика", Ui.Do(() => Ui.Get<TextBox>(form, "tbDispSN").Text));

                // Deleting the last marker selects the blank row; the first row keeps its counter.
                Ui.Click(form, "btnDelSeg");
                Assert.Equal(new[] { "B№", "C", "" }, Column(form, 1));
                Ui.ClickRow(form, 0);
                Assert.Equal("SEQ 0-999", Ui.Do(() => Ui.Get<TextBox>(form, "tbDispSN").Text));
            }
            finally
            {
                Ui.Close(form);
            }
        }

        [Fact]
        public void ClipboardLinesBecomeMarkersOrTheirSecondLines()
        {
            Form1 form = Ui.NewForm();
            try
            {
                Ui.Do(() => Clipboard.SetText("A1\r\nA2\r\nA3\r\n"));
                Ui.Click(form, "toolStripMenuItem1");
                // Each CRLF-ended line becomes a marker, and the blank row follows.
                Assert.Equal(new[] { "A1", "A2", "A3", "" }, Column(form, 1));
                Assert.Equal(new[] { "1", "2", "3", "4" }, Column(form, 0));

                Ui.Do(() => Clipboard.SetText("B1\r\nB2"));
                // Line two is filled from the top, and rows past the clipboard lines get it empty.
                Ui.Click(form, "toolStripMenuItem2");
                Assert.Equal(new[] { "B1", "B2", "", "" }, Column(form, 2));

                // A last line without CRLF is a marker too.
                Ui.Click(form, "toolStripMenuItem1");
                // Pasting markers replaces all earlier rows, so four rows become three.
                Assert.Equal(new[] { "B1", "B2", "" }, Column(form, 1));

                // An empty clipboard leaves the markers as they are.
                Ui.Do(() => Clipboard.Clear());
                Ui.Click(form, "toolStripMenuItem1");
                Assert.Equal(new[] { "Буфер обмена пуст" }, Ui.Messages);
                Assert.Equal(new[] { "B1", "B2", "" }, Column(form, 1));
            }
            finally
            {
                Ui.Close(form);
            }
        }
    }
}
