/*
 * Drives the job file round trip through the form's buttons. It saves to a .pde text file, opens
 * that file again, starts a new job and saves under another name, imports marker text from an .xls
 * sheet and exports the grid to .xls and .xlsx. Each test queues the path or dialog result a click
 * needs before making that click. Each test closes its form in a finally block, so a failed
 * assertion does not leave the form open.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace COM_A.Tests
{
    public class FileTests
    {
        /// <summary>
        /// Returns a path in the com_a_tests folder under the temp directory. CreateDirectory does
        /// nothing when the folder already exists, and File.Delete does nothing when the file is
        /// absent, so the path is free for the test to create without a stale file from an earlier
        /// run.
        /// </summary>
        static string NewPath(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "com_a_tests");
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            File.Delete(path);
            return path;
        }

        [Fact]
        public void SaveAndOpenKeepEveryRowSettingAndCounter()
        {
            string path = NewPath("job.pde");
            Form1 form = Ui.NewForm();
            try
            {
                // A file without the "Text" line is refused and leaves a fresh first line.
                string other = NewPath("other.pde");
                // Adding XY first gives the grid two rows. The single row asserted afterwards
                // shows that the refused open still dropped the edited job.
                File.WriteAllText(other, "AB,\r\n");
                Ui.Add(form, "XY");
                Ui.Answers.Enqueue(other);
                Ui.Click(form, "btnOpen");
                Assert.Equal(new[] { "Неправильный формат файла!" }, Ui.Messages);
                Assert.Equal(1, Ui.Rows(form));

                // Two markers give three rows, counting the trailing empty one. Row 1 (CD) then
                // gets a non-default value in each editable setting so the round trip can be
                // checked cell by cell.
                Ui.Add(form, "AB", "CD");
                Ui.ClickRow(form, 1);
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbFont").SelectedIndex = 3);
                Ui.Do(() => Ui.Get<NumericUpDown>(form, "tbSegLen").Value = 40);
                Ui.Do(() => Ui.Get<NumericUpDown>(form, "tbRepeat").Value = 7);
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbDecorate").SelectedIndex = 1);
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbSizeRatio").SelectedIndex = 2);
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbFont2").SelectedIndex = 3);
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbDensity").SelectedIndex = 1);
                // Snapshots the first eight cells of row 1 as text, so one comparison later covers
                // the number, the text and the setting columns together.
                string[] before = Enumerable.Range(0, 8).Select(c => Ui.Cell(form, 1, c)).ToArray();

                Ui.Answers.Enqueue(path);
                Ui.Click(form, "btnSave");
                Assert.True(File.Exists(path));

                // No declines saving on New, so the grid drops to one row while the file just
                // written stays on disk.
                Ui.Answers.Enqueue(DialogResult.No);
                Ui.Click(form, "btnNew");
                Assert.Equal(1, Ui.Rows(form));

                Ui.Answers.Enqueue(path);
                Ui.Click(form, "btnOpen");
                // Three rows again: AB, CD and the trailing empty row.
                Assert.Equal(3, Ui.Rows(form));
                Assert.Equal("AB", Ui.Cell(form, 0, 1));
                Assert.Equal(before, Enumerable.Range(0, 8).Select(c => Ui.Cell(form, 1, c)).ToArray());
                // Size ratio, second font and density are read back from their combo boxes, so
                // these values must also survive the file.
                Assert.Equal(2, Ui.Do(() => Ui.Get<ComboBox>(form, "cmbSizeRatio").SelectedIndex));
                Assert.Equal(3, Ui.Do(() => Ui.Get<ComboBox>(form, "cmbFont2").SelectedIndex));
                Assert.Equal(1, Ui.Do(() => Ui.Get<ComboBox>(form, "cmbDensity").SelectedIndex));

                // Save writes an opened file again without asking for its name.
                Ui.ClickRow(form, 0);
                // Changing row 0's repeat count makes the job changed. Save then runs with no path
                // queued, and the Open that follows first asks about the open file, which is
                // answered No.
                Ui.Do(() => Ui.Get<NumericUpDown>(form, "tbRepeat").Value = 3);
                Ui.Click(form, "btnSave");
                Ui.Answers.Enqueue(DialogResult.No);
                Ui.Answers.Enqueue(path);
                Ui.Click(form, "btnOpen");
                Assert.Equal("Файл сейчас открыт, сохранить его?", Ui.Messages.Last());
                // A repeat of 3 in column 4 of row 0 after reopening proves that the second save
                // reached the same file, while row 1 still matches its snapshot.
                Assert.Equal("3", Ui.Cell(form, 0, 4));
                Assert.Equal(before, Enumerable.Range(0, 8).Select(c => Ui.Cell(form, 1, c)).ToArray());
            }
            finally
            {
                Ui.Close(form);
            }
        }

        [Fact]
        public void NewAsksToSaveAChangedJobAndSaveAsWritesAnotherFile()
        {
            string path = NewPath("saved-as.pde");
            Form1 form = Ui.NewForm();
            try
            {
                Ui.Add(form, "AB");
                // Cancel on the save question must leave the job alone, so the two rows stay.
                Ui.Answers.Enqueue(DialogResult.Cancel);
                Ui.Click(form, "btnNew");
                Assert.Equal(new[] { "Файл изменён, сохранить его?" }, Ui.Messages);
                Assert.Equal(2, Ui.Rows(form));

                // Yes, then no name: nothing is saved and the job stays.
                Ui.Answers.Enqueue(DialogResult.Yes);
                Ui.Click(form, "btnNew");
                // Row 0 still holds AB and row 1 is empty, so the name dialog left without a path
                // stopped New from clearing the grid.
                Assert.Equal(new[] { "AB", "" }, new[] { Ui.Cell(form, 0, 1), Ui.Cell(form, 1, 1) });

                Ui.Answers.Enqueue(path);
                Ui.Click(form, "btnSaveNew");
                // The expected lines give the file layout. A Text header is followed by one line
                // per grid row, and the trailing empty row is a lone comma. SegAttr, SNAttr and
                // FileAttr blocks follow, with one line per row in the first two, and FileEND
                // closes the file. The numbers are the form's untouched values.
                string[] lines = File.ReadAllLines(path);
                Assert.Equal(new[] { "Text", "AB,", ",", "SegAttr", "1,25,52,1,1", "1,25,52,1,1", "SNAttr", "0,0,0", "0,0,0", "FileAttr", "1,1,1,8,52,1,1", "FileEND" }, lines);

                // Save As keeps the name, so saving on New writes that file again.
                Ui.Add(form, "CD");
                Ui.Answers.Enqueue(DialogResult.Yes);
                Ui.Click(form, "btnNew");
                Assert.Equal(1, Ui.Rows(form));
                Assert.Equal("CD,", File.ReadAllLines(path)[2]);
            }
            finally
            {
                Ui.Close(form);
            }
        }

        [Fact]
        public void ImportTakesTwoColumnsAndPassesOverEmptyRowsAndCells()
        {
            string path = NewPath("markers.xls");
            // Builds the .xls workbook in memory. Rows 0, 1 and 3 carry text only in columns 2 and
            // 3, so the import must skip the leading columns.
            HSSFWorkbook book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("1");
            // Row 2 is empty, and the first row has a blank cell before an absent one.
            foreach (int r in new[] { 0, 1, 3 })
            {
                IRow row = sheet.CreateRow(r);
                row.CreateCell(2).SetCellValue("A" + r);
                row.CreateCell(3).SetCellValue("B" + r);
            }
            sheet.GetRow(0).CreateCell(0).SetCellValue("");
            using (FileStream stream = File.Create(path))
                book.Write(stream);

            Form1 form = Ui.NewForm();
            try
            {
                // cmbFont index 3, chosen before the import, must show as 4 in column 5 of
                // imported row 0.
                Ui.Do(() => Ui.Get<ComboBox>(form, "cmbFont").SelectedIndex = 3);
                Ui.Answers.Enqueue(path);
                Ui.Click(form, "btnImport");
                Assert.Empty(Ui.Messages);
                // Three sheet rows plus the trailing empty grid row make four.
                Assert.Equal(4, Ui.Rows(form));
                Assert.Equal(new[] { "A0", "B0", "A1", "B1", "A3", "B3", "" }, new[] { Ui.Cell(form, 0, 1), Ui.Cell(form, 0, 2), Ui.Cell(form, 1, 1), Ui.Cell(form, 1, 2), Ui.Cell(form, 2, 1), Ui.Cell(form, 2, 2), Ui.Cell(form, 3, 1) });
                Assert.Equal("4", Ui.Cell(form, 0, 5));
            }
            finally
            {
                Ui.Close(form);
            }
        }

        [Fact]
        public void ExportWritesTheGridToXlsAndXlsx()
        {
            Form1 form = Ui.NewForm();
            try
            {
                Ui.Add(form, "AB", "CD");
                // The same grid is exported once per format and read back with the matching NPOI
                // type: HSSFWorkbook for .xls, XSSFWorkbook for .xlsx.
                foreach (string ext in new[] { "xls", "xlsx" })
                {
                    string path = NewPath("export." + ext);
                    Ui.Answers.Enqueue(path);
                    Ui.Click(form, ext == "xls" ? "btnExportXls" : "btnExportXlsx");
                    Assert.Equal("Экспорт успешно завершён", Ui.Messages.Last());
                    IWorkbook book;
                    using (FileStream stream = File.OpenRead(path))
                        book = ext == "xls" ? (IWorkbook)new HSSFWorkbook(stream) : new XSSFWorkbook(stream);
                    ISheet sheet = book.GetSheetAt(0);
                    // Sheet row 0 is a header, so the second marker CD lands on sheet row 2, with
                    // its direction as text in column 6. LastRowNum 3 shows the trailing empty
                    // grid row is written too: header, AB, CD, empty.
                    Assert.Equal("Строка 1", sheet.GetRow(0).GetCell(1).StringCellValue);
                    Assert.Equal("CD", sheet.GetRow(2).GetCell(1).StringCellValue);
                    Assert.Equal("Горизонтальное", sheet.GetRow(2).GetCell(6).StringCellValue);
                    Assert.Equal(3, sheet.LastRowNum);
                }
            }
            finally
            {
                Ui.Close(form);
            }
        }
    }
}
