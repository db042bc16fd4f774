/*
 * Handles the form's save, Excel export, print, Excel import and row-editing commands. All of them
 * work on the shared table gridviewdt, which backs dataGridView1, and on 1-based per-row arrays
 * such as SegLens, REPEATNUM and InputSNTypes, where array index k belongs to table row k-1.
 * Saving writes the table and those arrays to a sectioned text file. Importing reads two text
 * columns from the first Excel sheet through NPOI and rebuilds the table with an empty last row,
 * which the print and delete code leave out of their counts. Printing checks the rows, encodes
 * each row's text into InputBuf, sends the file parameters over serialPort1 and then asks the
 * device for its state.
 */
using System;
using System.Collections;
using System.Data;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using System.IO;
using NPOI.HSSF.Util;
using System.Threading.Tasks;

namespace COM_A
{
    public partial class Form1 : Form
    {
        #region Button命令    
        #region 保存
        /// <summary>
        /// Writes every table row and the matching per-row arrays to a text file made of sections.
        /// "Text" holds one "line1,line2" line per row, "SegAttr" and "SNAttr" hold the row
        /// parameters, "FileAttr" holds the form-wide settings on one line, and "FileEND" closes
        /// the file. With no rows it only shows a message.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            string GridRow = "";
            int RowTotal = gridviewdt.Rows.Count;
            if (RowTotal == 0)
            {
                MessageBox.Show("Нет файлов для сохранения", "Советы", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // openFileName empty means the data has not been saved or opened yet, so a path is
            // asked for. A cancelled dialog writes nothing and leaves openFileName empty.
            if (openFileName == "")
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "*.pde|*.pde";
                saveFileDialog.FilterIndex = 0;
                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.CreatePrompt = true;
                saveFileDialog.FileName = null;
                saveFileDialog.Title = "Save";
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // Keeping the chosen path makes the next save take the else branch and
                    // overwrite this file without asking.
                    openFileName = saveFileDialog.FileName;
                    //打开流
                    Stream mystream = saveFileDialog.OpenFile();
                    //输出流
                    StreamWriter sw = new StreamWriter(mystream, Encoding.GetEncoding(0));
                    // The writer uses GetEncoding(0), the default code page, rather than UTF-8, so
                    // the two text columns are stored in that code page.
                    sw.WriteLine("Text"); //  Text文本
                    for (int i = 0; i < RowTotal; i++)
                    {
                        // Columns 1 and 2 are the two text lines of a row, joined by one comma;
                        // "AB" and "12" give the line "AB,12", and an empty second line gives
                        // "AB,".
                        for (int j = 1; j < 3; j++)
                        {
                            if (j == 2) GridRow += ",";
                            GridRow += gridviewdt.Rows[i][j]?.ToString();
                        }
                        sw.WriteLine(GridRow);
                        GridRow = "";
                    }
                    sw.WriteLine("SegAttr"); //段参数段标志
                    // The arrays are 1-based, so i runs from 1 to RowTotal to match table rows 0
                    // to RowTotal-1. The field order here (repeat, segment length, size,
                    // decoration, direction) is not the order of grid columns 3 to 7.
                    for (int i = 1; i <= RowTotal; i++)
                    {
                        sw.WriteLine( REPEATNUM[i] + "," + SegLens[i] + "," + CharSizes[i] + "," + DecorateModes[i] + "," + PrintDirections[i]); 
                    }
                    sw.WriteLine("SNAttr"); //流水号参数段
                    for (int i = 1; i <= RowTotal; i++)
                    {
                        sw.WriteLine(InputSNTypes[i] + "," + InputStartSns[i] + "," + InputEndSns[i]);
                    }
                    sw.WriteLine("FileAttr"); //文件参数段
                    // Seven form-wide values: material index, half-cut mode, arrangement,
                    // character gap, density, font option and size ratio.
                    sw.WriteLine(cmbMaterial.SelectedIndex+ "," + HalfCutMode + "," + ArrangeMode + "," + CharGap + "," + Density + "," + FontOption + "," + SizeRatio); 
                    sw.WriteLine("FileEND");
                    sw.Close();
                    mystream.Close();
                }
            }
            else
            {
                // An existing file is deleted and then created again, so the write replaces its
                // whole content.
                if (File.Exists(openFileName))
                {
                    File.Delete(openFileName);
                }
                FileStream fileStream = new FileStream(openFileName, FileMode.Create);
                //输出流
                StreamWriter sw = new StreamWriter(fileStream, Encoding.GetEncoding(0));
                // This layout repeats the dialog branch line by line; a change to one branch has
                // to be made in the other as well.
                sw.WriteLine("Text"); //Text文本
                for (int i = 0; i < RowTotal; i++)
                {
                    for (int j = 1; j < 3; j++)
                    {
                        if (j == 2) GridRow += ",";
                        GridRow += gridviewdt.Rows[i][j]?.ToString();
                    }
                    sw.WriteLine(GridRow);
                    GridRow = "";
                }
                sw.WriteLine("SegAttr"); //段参数段标志
                for (int i = 1; i <= RowTotal; i++)
                {
                    sw.WriteLine( REPEATNUM[i] + "," + SegLens[i] + "," + CharSizes[i] + "," + DecorateModes[i] + "," + PrintDirections[i]); 
                }
                sw.WriteLine("SNAttr"); //流水号参数段
                for (int i = 1; i <= RowTotal; i++)
                {
                    sw.WriteLine(InputSNTypes[i] + "," + InputStartSns[i] + "," + InputEndSns[i]);
                }
                sw.WriteLine("FileAttr"); //文件参数段
                sw.WriteLine(cmbMaterial.SelectedIndex + "," + HalfCutMode + "," + ArrangeMode + "," + CharGap + "," + Density + "," + FontOption + "," + SizeRatio);
                sw.WriteLine("FileEND");
                sw.Close();
                fileStream.Close();
            }
        }

        #region 导出Excel
        /// <summary>
        /// Exports the grid as an Excel 97-2003 workbook with one sheet named fileName. Row 0 holds
        /// the column header texts, and grid row j goes to sheet row j+1. Nothing happens for an
        /// empty grid or a cancelled dialog.
        /// </summary>
        private void DgvToXls(string fileName, DataGridView dgv)
        {
            if (dgv.Rows.Count == 0) return;

            var fileSave = new SaveFileDialog();
            fileSave.Filter = "Excel 2003格式|*.xls";
            // The suggested name is the base name followed by a timestamp.
            fileSave.FileName = fileName + DateTime.Now.ToString("yyyyMMddHHmmssms");
            if (fileSave.ShowDialog() != DialogResult.OK) return;

            //创建Excel文件的对象  
            HSSFWorkbook book = new NPOI.HSSF.UserModel.HSSFWorkbook();
            //添加一个sheet  
            HSSFSheet sheet1 = (HSSFSheet)book.CreateSheet(fileName);

            //给sheet1添加第一行的头部标题  
            HSSFRow row1 = (HSSFRow)sheet1.CreateRow(0);
            for (int i = 0; i < dgv.Columns.Count; i++)
            {
                HSSFCell cell = (HSSFCell)row1.CreateCell(i, CellType.String);
                cell.SetCellValue(dgv.Columns[i].HeaderText);
            }

            //将DataGridView的值导入Excel  
            for (int j = 0; j < dgv.Rows.Count; j++)
            {
                HSSFRow row = (HSSFRow)sheet1.CreateRow(j + 1);
                for (int i = 0; i < dgv.Columns.Count; i++)
                {
                    HSSFCell cell = (HSSFCell)row.CreateCell(i);
                    // A null cell value becomes a blank cell, and no type test is made for it.
                    if (dgv.Rows[j].Cells[i].Value == null)
                        cell.SetCellType(CellType.Blank);
                    else
                    {
                        // The cell is written according to the column's value type. Decimal is
                        // stored as double and DateTime as the text "yyyy-MM-dd". A value of any
                        // other type leaves its cell created but empty.
                        if (dgv.Rows[j].Cells[i].ValueType.FullName.Contains("System.Int32"))
                            cell.SetCellValue(Convert.ToInt32(dgv.Rows[j].Cells[i].Value));
                        else if (dgv.Rows[j].Cells[i].ValueType.FullName.Contains("System.String"))
                            cell.SetCellValue(dgv.Rows[j].Cells[i].Value.ToString());
                        else if (dgv.Rows[j].Cells[i].ValueType.FullName.Contains("System.Single"))
                            cell.SetCellValue(Convert.ToSingle(dgv.Rows[j].Cells[i].Value));
                        else if (dgv.Rows[j].Cells[i].ValueType.FullName.Contains("System.Double"))
                            cell.SetCellValue(Convert.ToDouble(dgv.Rows[j].Cells[i].Value));
                        else if (dgv.Rows[j].Cells[i].ValueType.FullName.Contains("System.Decimal"))
                            cell.SetCellValue(Convert.ToDouble(dgv.Rows[j].Cells[i].Value));
                        else if (dgv.Rows[j].Cells[i].ValueType.FullName.Contains("System.DateTime"))
                            cell.SetCellValue(Convert.ToDateTime(dgv.Rows[j].Cells[i].Value).ToString("yyyy-MM-dd"));
                    }
                }
            }
            // Columns are auto-sized only after every row is filled, so widths fit the longest
            // value.
            for (int columnNum = 0; columnNum < dgv.Columns.Count; columnNum++)
            {
                sheet1.AutoSizeColumn(columnNum);
            }
            // FileMode.Create replaces a file that already has the chosen name.
            using (FileStream stm = new FileStream(fileSave.FileName, FileMode.Create))
            {
                book.Write(stm);
            }
            MessageBox.Show("Экспорт успешно завершён");
        }

        /// <summary>
        /// Only a ".xls" ending, in any letter case, counts as the old binary format; any other
        /// path is treated as .xlsx.
        /// </summary>
        private static bool GetIsCompatible(string filePath)
        {
            return filePath.EndsWith(".xls", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns a new empty workbook: HSSF for .xls and XSSF for .xlsx.
        /// </summary>
        private static IWorkbook CreateWorkbook(bool isCompatible)
        {
            if (isCompatible)
            {
                return new HSSFWorkbook();
            }
            else
            {
                return new XSSFWorkbook();
            }
        }

        /// <summary>
        /// Same steps as DgvToXls, but with XSSF types, which produce an .xlsx workbook.
        /// </summary>
        private void DgvToXlsx(string fileName, DataGridView dgv)
        {
            if (dgv.Rows.Count == 0) return;

            var fileSave = new SaveFileDialog();
            fileSave.Filter = "Excel 2007 Format File（*.xlsx）|*.xlsx";
            fileSave.FileName = fileName + DateTime.Now.ToString("yyyyMMddHHmmssms");
            if (fileSave.ShowDialog() != DialogResult.OK) return;

            //创建Excel文件的对象  
            XSSFWorkbook book = new NPOI.XSSF.UserModel.XSSFWorkbook();
            //添加一个sheet  
            XSSFSheet sheet1 = (XSSFSheet)book.CreateSheet(fileName);

            //给sheet1添加第一行的头部标题  
            XSSFRow row1 = (XSSFRow)sheet1.CreateRow(0);
            for (int i = 0; i < dgv.Columns.Count; i++)
            {
                XSSFCell cell = (XSSFCell)row1.CreateCell(i, CellType.String);
                cell.SetCellValue(dgv.Columns[i].HeaderText);
            }

            //将DataGridView的值导入Excel  
            for (int j = 0; j < dgv.Rows.Count; j++)
            {
                XSSFRow row = (XSSFRow)sheet1.CreateRow(j + 1);
                for (int i = 0; i < dgv.Columns.Count; i++)
                {
                    XSSFCell cell = (XSSFCell)row.CreateCell(i);
                    if (dgv.Rows[j].Cells[i].Value == null)
                        cell.SetCellType(CellType.Blank);
                    else
                    {
                        if (dgv.Rows[j].Cells[i].ValueType.FullName.Contains("System.Int32"))
                            cell.SetCellValue(Convert.ToInt32(dgv.Rows[j].Cells[i].Value));
                        else if (dgv.Rows[j].Cells[i].ValueType.FullName.Contains("System.String"))
                            cell.SetCellValue(dgv.Rows[j].Cells[i].Value.ToString());
                        else if (dgv.Rows[j].Cells[i].ValueType.FullName.Contains("System.Single"))
                            cell.SetCellValue(Convert.ToSingle(dgv.Rows[j].Cells[i].Value));
                        else if (dgv.Rows[j].Cells[i].ValueType.FullName.Contains("System.Double"))
                            cell.SetCellValue(Convert.ToDouble(dgv.Rows[j].Cells[i].Value));
                        else if (dgv.Rows[j].Cells[i].ValueType.FullName.Contains("System.Decimal"))
                            cell.SetCellValue(Convert.ToDouble(dgv.Rows[j].Cells[i].Value));
                        else if (dgv.Rows[j].Cells[i].ValueType.FullName.Contains("System.DateTime"))
                            cell.SetCellValue(Convert.ToDateTime(dgv.Rows[j].Cells[i].Value).ToString("yyyy-MM-dd"));
                    }
                }
            }
            for (int columnNum = 0; columnNum < dgv.Columns.Count; columnNum++)
            {
                sheet1.AutoSizeColumn(columnNum);
            }
            using (FileStream stm = new FileStream(fileSave.FileName, FileMode.Create))
            {
                book.Write(stm);
            }
            MessageBox.Show("Экспорт успешно завершён");
        }
        #endregion
        #endregion
        #region Печать
        /// <summary>
        /// Checks the rows, encodes them into InputBuf and InputBufLen, sends the file parameters
        /// and then asks for the device state. Any failed check shows a message and returns before
        /// anything is written to the port. The method is async so that the 500 ms waits do not
        /// block the form.
        /// </summary>
        private async void btnPrint_Click(object sender, EventArgs e)
        {
            bool havetext = false;
            string str = "";
            string line2 = "";
            // The last table row is the empty input row, so it is left out here.
            int RowTotal= gridviewdt.Rows.Count-1;
            if (serialPort1.IsOpen)
            {
                //检查文件
                if (dataGridView1.Rows.Count == 1)
                {
                    // A single grid row can only be the empty input row.
                    MessageBox.Show("Нет файла для печати!"); return;
                }
                // At least one row must have text in its first line, or nothing is sent.
                for (int i = 0; i < RowTotal; i++)
                {
                    str = gridviewdt.Rows[i][1].ToString();
                    if (str != "") havetext = true;
                }
                if (!havetext)
                {
                    MessageBox.Show("Нет данных для печати!"); return;
                }
                //检查两行字符长度
                for (int i = 0; i < RowTotal; i++)
                {
                    str = gridviewdt.Rows[i][1].ToString();
                    line2 = gridviewdt.Rows[i][2].ToString();
                    // Column 6 holds the print direction and column 3 the segment length; both are
                    // parsed as bytes, so a value outside 0-255 or non-numeric text throws.
                    Byte direction = Convert.ToByte(gridviewdt.Rows[i][6].ToString());
                    Byte seglen = Convert.ToByte(gridviewdt.Rows[i][3].ToString());
                    // A segment length of 0 is checked as 100.
                    if (seglen == 0) seglen = 100;
                    // A false result for any row (i + 1 is its 1-based number) stops the whole
                    // print.
                    if (!JudgeChars4Excel(str, line2, direction, seglen, i + 1))
                    {
                        MessageBox.Show("Слишком большая длина маркера!");
                        return;
                    }
                }
                //如果打印序列号范围，则判断是否合法。
                if (cbCursorPrint.Checked)
                {
                    // In range mode the start may equal the end, which selects one marker; a start
                    // above the end is refused.
                    PrintStart = (ushort)nUDStart.Value;
                    PrintEnd = (ushort)nUDEnd.Value;
                    if (PrintStart > PrintEnd)
                    {
                        MessageBox.Show("Ошибка печати диапазона маркеров! Начальное значение больше конечного!");
                        return;
                    }
                }
                //组织数据段
                for (int i = 0; i < RowTotal; i++)
                {
                    // m is the write position in row i+1 of InputBuf and restarts at 0 for each
                    // row.
                    int m = 0;
                    // Encoding stops at the first row with an empty number column.
                    if (gridviewdt.Rows[i][0].ToString() == "")
                    {
                        break;
                    }
                    str = gridviewdt.Rows[i][1].ToString();
                    if (i == 0)
                    {
                        if (str.Trim() == "")
                        {
                            MessageBox.Show("Нет данных в первой строке!");
                            return;
                        }
                    }
                    line2 = gridviewdt.Rows[i][2].ToString();
                    byte[] bTwoline1 = { CH_TWOLINE };
                    // When there is a second line, the CH_TWOLINE byte, read as text, goes between
                    // the two lines, and the length count below includes it.
                    if (line2 != "") str = str + System.Text.Encoding.UTF8.GetString(bTwoline1) + line2;
                    // The length counts one byte for each ASCII character and for each of the
                    // three markers, and two for any other character. For example, "A№中" gives 1 +
                    // 1 + 2 = 4.
                    InputBufLen[i + 1] = 0;
                    char[] cstr = str.ToCharArray();
                    for (int j = 0; j < cstr.Length; j++)
                        if (cstr[j] < 128)
                        {
                            InputBufLen[i + 1] += 1;
                        }
                        else if (cstr[j] == '№' || cstr[j] == '↖' || cstr[j] == '↙')
                        {
                            InputBufLen[i + 1] += 1;
                        }
                        else
                        {
                            InputBufLen[i + 1] += 2;
                        }
                    // This loop writes the bytes and must advance m by the same amounts the count
                    // above added, so that InputBufLen matches the data.
                    for (int j = 0; j < str.Length; j++)
                    {
                        if (cstr[j] == '↖') InputBuf[i + 1, m++] = CH_UPPERSCRIPT;
                        else if (cstr[j] == '↙') InputBuf[i + 1, m++] = CH_DOWNSCRIPT;
                        else if (cstr[j] == '№')
                        {
                            // The serial-number marker becomes one byte chosen by the row's
                            // InputSNTypes value; types 1 to 4 each have their own code, and any
                            // other value gives 0xFC.
                            if (InputSNTypes[i + 1] == 1) InputBuf[i + 1, m++] = 5; //000
                            else if (InputSNTypes[i + 1] == 2) InputBuf[i + 1, m++] = 6;//111
                            else if (InputSNTypes[i + 1] == 3) InputBuf[i + 1, m++] = 4; //001
                            else if (InputSNTypes[i + 1] == 4) InputBuf[i + 1, m++] = 3; //011
                            else InputBuf[i + 1, m++] = 0xFC;//110
                        }
                        else if (cstr[j] >= 128)//出现不是Ascii字符
                        {
                            int n;
                            for (n = 0; n < aChars.Length; n++)
                            {
                                if (cstr[j] == aChars[n])
                                {
                                    // A character found in aChars is written as 128 followed by
                                    // its index halved, so entries n and n+1 share one code; index
                                    // 7 gives 128, 3.
                                    InputBuf[i + 1, m++] = 128;
                                    InputBuf[i + 1, m++] = (Byte)(n / 2);
                                    break;
                                }
                            }
                            // A character not found in aChars is taken from its GB2312 bytes. Two
                            // bytes are read, in step with the length counted above; a character
                            // GB2312 lacks becomes the two-byte '？'.
                            if (n >= aChars.Length)
                            {
                                Byte[] byteArray = Encoding.GetEncoding("GB2312", new EncoderReplacementFallback("？"), DecoderFallback.ReplacementFallback).GetBytes(str.Substring(j, 1));
                                InputBuf[i + 1, m++] = byteArray[0];
                                InputBuf[i + 1, m] = byteArray[1];
                                m++;
                            }
                        }
                        else
                        {
                            // ASCII characters are written as their own code.
                            InputBuf[i + 1, m++] = (Byte)cstr[j];
                        }
                    }
                }
                //发送至打印芯片
                CharGap = (byte)cmbFontGap.Value;
                // Bytes 2 to 9 of the 12-byte parameter frame are filled from the current
                // settings; bytes 0, 1, 10 and 11 keep whatever Tx2Paras already holds.
                Tx2Paras[2] = (Byte)HalfCutMode; 
                Tx2Paras[3] = (Byte)ArrangeMode; 
                Tx2Paras[4] = CharGap; 
                Tx2Paras[5] = (Byte)Density; 
                Tx2Paras[6] = Material; 
                Tx2Paras[7] = MaterialSize; 
                Tx2Paras[8] = FontOption; 
                Tx2Paras[9] = SizeRatio;
                serialPort1.Write(Tx2Paras, 0, 12);
                PrintCopies = (ushort)nUDCopy.Value;
                if (cbCursorPrint.Checked)
                {
                    // Type 3 prints the chosen range; CaluPrintScope works from PrintStart and
                    // PrintEnd, which are set above.
                    PrintType = 3; CaluPrintScope();
                }
                else
                {
                    // Without a range, markers 1 to the last data row are printed; type 1 is used
                    // for one copy and type 2 for more copies.
                    PrintStart = 1;
                    LastRow = (ushort)(dataGridView1.Rows.Count - 1);
                    PrintEnd = LastRow;
                    if (PrintCopies == 1)
                    {
                        PrintType = 1;
                    }
                    else
                    {
                        PrintType = 2;
                    }
                }
                //表明芯片计数器器归零
                ReadChipTimes = 0;
                // RcvedBZ is cleared before the request, so a true value after the wait can only
                // come from a reply to this request.
                RcvedBZ = false;
                RequestChipState();
                await Task.Delay(500);
                // If no reply has arrived after 500 ms, the request is sent once more, and
                // ReadChipTimes counts both sends.
                if (RcvedBZ == false)
                {
                    RequestChipState();
                    await Task.Delay(500);
                }
            }
            else
            {
                MessageBox.Show("Вкл. USB");
            }
        }
        /// <summary>
        /// Sends a 5-byte state request and counts it in ReadChipTimes. Byte 1 is set to 0x30, and
        /// byte 2 is 1 only when Material equals 0x32, otherwise 0.
        /// </summary>
        private void RequestChipState()
        {
            ReadChipTimes++;
            Tx2ChipState[1] = 0x30;
            if (Material == 0x32) Tx2ChipState[2] = 0X01; else Tx2ChipState[2] = 0X00;
            serialPort1.Write(Tx2ChipState, 0, 5);
        }
        #endregion
        #region Import
        private void btnImport_Click(object sender, EventArgs e)
        {
            int row;
            DataRow dr; 
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.InitialDirectory = @".\";
            dialog.Filter = "*.xls|*.xls"; 
            dialog.RestoreDirectory = true;
            dialog.FilterIndex = 1;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // The controls are reset while the old rows are still there for their handlers.
                ClrInterface2();
                // The table and the view are cleared together, because the rest of the form treats
                // their row indexes as the same.
                gridviewdt.Rows.Clear(); 
                dataGridView1.Rows.Clear();
                rowSelectdindex = 1;
                string filename = dialog.FileName;
                // On a read failure ImportFromExcel has already shown a message and returns an
                // empty table, so only the empty input row is added.
                DataTable sheetTable = ImportFromExcel(filename, "", 0);
                int r = sheetTable.Rows.Count;
                // More than 250 sheet rows are refused, and the form starts again from a new first
                // line.
                if (r > 250)
                {
                    MessageBox.Show("Максимальное количество маркеров 249 превышено", "Советы");
                    NewFirstLine();
                }
                else
                {
                    for (int i = 0; i < r; i++)
                    {
                        // Import stops at the first sheet row whose first column is empty.
                        if (sheetTable.Rows[i][0].ToString() == "")
                        {
                            break;
                        }
                        dr = gridviewdt.NewRow();
                        // Column 0 holds the 1-based row number that the other handlers use to
                        // find rows.
                        dr[0] = i + 1;
                        dr[1] = sheetTable.Rows[i][0].ToString();
                        dr[2] = sheetTable.Rows[i][1].ToString();
                        gridviewdt.Rows.Add(dr);
                        // A view row is added for each table row, so both keep the same count.
                        dataGridView1.Rows.Add();
                        row = gridviewdt.Rows.Count;
                        // getLineParas fills the 1-based arrays at index row, the count right
                        // after the Add; columns 3 to 7 are then copied from them.
                        getLineParas(row);
                        dr[3] = SegLens[row];
                        dr[4] = REPEATNUM[row];
                        dr[5] = CharSizes[row];
                        dr[6] = PrintDirections[row];
                        dr[7] = DecorateModes[row];
                    }
                    dataGridView1.Rows.Add(); //刷新一个空行
                    dr = gridviewdt.NewRow();
                    gridviewdt.Rows.Add(dr);
                    r = gridviewdt.Rows.Count;
                    getLineParas(r);
                    dr[0] = r;
                    dr[1] = "";
                    dr[3] = SegLens[r];
                    dr[4] = REPEATNUM[r];
                    dr[5] = CharSizes[r];
                    dr[6] = PrintDirections[r];
                    dr[7] = DecorateModes[r];
                    for (int i = 0; i < r; i++) DisplayOneRow(i);
                    for (int i = 0; i < dataGridView1.Rows.Count; i++) dataGridView1.Rows[i].Selected = false;
                    // The empty input row is selected, and rowSelectdindex holds its 1-based
                    // number.
                    dataGridView1.Rows[r-1].Selected = true;
                    rowSelectdindex = r;
                    // LastRow counts the empty input row as well.
                    LastRow = (ushort)gridviewdt.Rows.Count; 
                }
            }
        }

    
        /// <summary>
        /// Reads the first sheet of the workbook in the stream into a two-column table and closes
        /// the stream before returning.
        /// </summary>
        public static DataTable ImportFromExcel(System.IO.Stream excelFileStream, string sheetName, int headerRowIndex, bool isCompatible)
        {
            IWorkbook workbook = CreateWorkbook(isCompatible, excelFileStream);
            ISheet sheet = workbook.GetSheetAt(0);
            DataTable data = GetDataTableFromSheet(sheet, headerRowIndex);

            excelFileStream.Close();
            return data;
        }
        /// <summary>
        /// Opens the file, picks .xls or .xlsx parsing from its extension and reads it. Any
        /// exception shows a message and returns an empty table, so callers get a table even when
        /// reading fails.
        /// </summary>
        public static DataTable ImportFromExcel(string excelFilePath, string sheetName, int headerRowIndex)
        {
            try
            {
                using (FileStream fileStream = File.OpenRead(excelFilePath))
                {
                    bool isCompatible = GetIsCompatible(excelFilePath);
                    return ImportFromExcel(fileStream, sheetName, headerRowIndex, isCompatible);
                }
            }
            catch (Exception ex)
            {
                // The exact type name is compared, so only a plain IOException gives the
                // close-the-file message; every other exception, including types derived from
                // IOException, gives the format message.
                if (ex.GetType().ToString() == "System.IO.IOException")
                {
                    MessageBox.Show("Сначала закройте файл!", "Советы", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show("Неправильный формат файла!", "Советы", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return new DataTable();
            }
        }
        /// <summary>
        /// Parses an existing workbook from the stream, using HSSF for .xls and XSSF for .xlsx.
        /// </summary>
        private static IWorkbook CreateWorkbook(bool isCompatible, Stream stream)
        {
            if (isCompatible)
            {
                return new HSSFWorkbook(stream);
            }
            else
            {
                return new XSSFWorkbook(stream);
            }
    
        } 

        /// <summary>
        /// 读取excel数据
        /// </summary>
        private static DataTable GetDataTableFromSheet(ISheet sheet, int headerRowIndex)
        {
            // Builds a two-column table from the sheet. The first pass finds the first row that
            // has a non-empty cell and the column of that cell. The second pass copies that column
            // and the one to its right from every later row whose cell in that column is
            // non-empty. If no non-empty cell is found, reading starts at row 0, column 0.
            bool start = false;
            DataTable table = new DataTable();
            int StartRow = 0;
            int Startcell = 0;
            int col = 0;
            IEnumerator rows = sheet.GetRowEnumerator();
            while (rows.MoveNext())
            {
                IRow row = (HSSFRow)rows.Current;
                for (int i = row.FirstCellNum; i < row.LastCellNum; i++)
                {
                    // Convert.ToString of a missing cell gives "", so missing and empty cells are
                    // passed over alike.
                    if (Convert.ToString(row.GetCell(i)) != "")
                    {
                        start = true;
                        Startcell = i;
                        break;
                    }
                }
                if (start)
                {
                    StartRow = row.RowNum;
                    break;
                }
            }

            // 创建相应的列
            try
            {
                // The columns are named "1" and "2"; callers read them by index.
                DataColumn Column0 = new DataColumn("1");
                table.Columns.Add(Column0);
                DataColumn Column1 = new DataColumn("2");
                table.Columns.Add(Column1);
                //有数据的行的行数
                for (int lastrow = StartRow; lastrow <= sheet.LastRowNum; lastrow++)
                {
                    IRow row = sheet.GetRow(lastrow);
                    ICell lastCell = row == null ? null : row.GetCell(Startcell);
                    string lastCell1 = GetCellValue(lastCell);
                    if (row == null && !string.IsNullOrEmpty(lastCell1))
                    {
                        break;
                    }
                    // A row whose first column is empty is skipped, and reading goes on with the
                    // next row rather than stopping.
                    if ((row != null) && (!string.IsNullOrEmpty(lastCell1)))
                    {
                        DataRow dataRow = table.NewRow();
                        col = 0;
                        for (int i = Startcell; i <= Startcell+1; i++)
                        {
                            // A missing second cell is not written, so that column stays DBNull in
                            // the data row.
                            if (row.GetCell(i) != null)
                            {
                                ICell cell = row.GetCell(i);
                                dataRow[col++] = GetCellValue(cell);//赋值进行了显示了
                            }
                        }

                        table.Rows.Add(dataRow);
                    }
                }
            }
            catch
            {
                // After this message the rows read so far are still returned.
                MessageBox.Show("Неправильный формат файла\n\nЕсть пустые данные или одинакове имена столбцов\n\nВыберите заново", "Советы", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return table;
        }

        /// <summary>
        /// 获得单元格的值
        /// </summary>
        private static string GetCellValue(ICell cell)
        {
            // Turns a cell into text by its type; a null cell gives an empty string. Numbers and
            // dates are formatted with the current culture.
            if (cell == null)
            { return string.Empty; }
            switch (cell.CellType)
            {
                case CellType.Blank:
                    return string.Empty;
                case CellType.Boolean:
                    return cell.BooleanCellValue.ToString();
                case CellType.Error:
                    return cell.ErrorCellValue.ToString();
                case CellType.Numeric:
                    if (DateUtil.IsCellDateFormatted(cell))
                    {
                        return cell.DateCellValue.ToString();
                    }
                    return cell.NumericCellValue.ToString();
                case CellType.String:
                    return cell.StringCellValue;
                case CellType.Formula:
                    {
                        try
                        {
                            // EvaluateInCell replaces the formula with its result, so ToString
                            // returns the computed value. If evaluation throws, the cached numeric
                            // value is used.
                            HSSFFormulaEvaluator eva = new HSSFFormulaEvaluator(cell.Sheet.Workbook);
                            eva.EvaluateInCell(cell);
                            return cell.ToString();
                        }
                        catch
                        {
                            return cell.NumericCellValue.ToString();
                        }
                    }
                default:
                    return cell.ToString();
            }
        }

        #endregion
        #region 配置触屏
        private void cmbCut_SelectedIndexChanged(object sender, EventArgs e)
        {
            // List index 0 gives mode 1, so the stored mode is 1-based.
            HalfCutMode = cmbCut.SelectedIndex+1;
        }
 
        private void cmbDensity_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The density value is the list index plus 49, so index 2 gives 51.
            Density = cmbDensity.SelectedIndex + 49;
        }
        #endregion  

        #region 输入按钮
        private void btnUpper_Click(object sender, EventArgs e)
        {
            string MarkChar = "↖";
            if (Line1Bz == true)
            {
                int i = tbInLine1.SelectionStart;
                if (i == 0)
                {
                    tbInLine1.Focus();
                }
                else
                {
                    tbInLine1.Text = tbInLine1.Text.Insert(i, MarkChar);
                    tbInLine1.SelectionStart = i + MarkChar.Length;
                    tbInLine1.Focus();
                }
            }
            else if (Line2Bz == true)
            {
                int i = tbInLine2.SelectionStart;
                if (i == 0)
                {
                    tbInLine2.Focus();
                }
                else
                {
                    tbInLine2.Text = tbInLine2.Text.Insert(i, MarkChar);
                    tbInLine2.SelectionStart = i + MarkChar.Length;
                    tbInLine2.Focus();
                }
            }
        }
        #endregion

        /// <summary>
        /// Same as btnUpper_Click with the "↙" marker, which is encoded as CH_DOWNSCRIPT when
        /// printing.
        /// </summary>
        private void btnLower_Click(object sender, EventArgs e)
        {
            string MarkChar = "↙";
            if (Line1Bz == true)
            {
                int i = tbInLine1.SelectionStart;
                if (i == 0)
                {
                    tbInLine1.Focus();
                }
                else
                {
                    tbInLine1.Text = tbInLine1.Text.Insert(i, MarkChar);
                    tbInLine1.SelectionStart = i + MarkChar.Length;
                    tbInLine1.Focus();
                }
            }
            else if (Line2Bz == true)
            {
                int i = tbInLine2.SelectionStart;
                if (i == 0)
                {
                    tbInLine2.Focus();
                }
                else
                {
                    tbInLine2.Text = tbInLine2.Text.Insert(i, MarkChar);
                    tbInLine2.SelectionStart = i + MarkChar.Length;
                    tbInLine2.Focus();
                }
            }
        }

        #endregion


        #region 段按钮
        /// <summary>
        /// Deletes each selected data row from the table and the view, moves the later rows'
        /// per-row array entries down one place, renumbers the rows and selects the row that now
        /// takes the deleted place. For example, with three data rows and the empty row, deleting
        /// the second row copies array entries 3 and 4 into 2 and 3 and selects the old third row,
        /// now numbered 2.
        /// </summary>
        private void btnDelSeg_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow dgvr in dataGridView1.SelectedRows)
            {
                int thisRow = dgvr.Index;
                // The empty last row is never deleted.
                if (thisRow + 1 == dataGridView1.Rows.Count) continue;
                gridviewdt.Rows.RemoveAt(thisRow);
                dataGridView1.Rows.RemoveAt(thisRow);
                int r = gridviewdt.Rows.Count;
                rowSelectdindex= thisRow+1;
                // rowSelectdindex is the 1-based index of the deleted row, so entry i takes the
                // values of entry i+1 from there up to the new row count.
                for (int i = rowSelectdindex; i <= r; i++)
                {
                    REPEATNUM[i] = REPEATNUM[i + 1];
                    SegLens[i] = SegLens[i + 1];
                    CharSizes[i] = CharSizes[i + 1];
                    DecorateModes[i] = DecorateModes[i + 1];
                    PrintDirections[i] = PrintDirections[i + 1];
                    InputSNTypes[i] = InputSNTypes[i + 1];
                    InputStartSns[i] = InputStartSns[i + 1];
                    InputEndSns[i] = InputEndSns[i + 1];
                }
                for (int i = 0; i < r; i++)
                {
                    gridviewdt.Rows[i][0] = (i + 1).ToString();
                }
                for (int i = 0; i < r; i++)
                {
                    if (gridviewdt.Rows[i][0].ToString() == "")
                    {
                        break;
                    }
                    dataGridView1.Rows[i].Cells[0].Value = (i + 1).ToString();
                    dataGridView1.Rows[i].Selected = false;
                }
                dataGridView1.Rows[rowSelectdindex - 1].Selected = true;
                if (rowSelectdindex == dataGridView1.Rows.Count)
                {
                    tbInLine1.Text = "";
                    Line1Len = 0;
                    Line1TB = "";
                    InputSNTypes[rowSelectdindex] = 0;
                    InputStartSns[rowSelectdindex]  =0;
                    InputEndSns[rowSelectdindex]=0;
                    tbSN1.Text = "";
                    tbSN2.Text = "";
                }
                else tbInLine1.Text = dataGridView1.Rows[rowSelectdindex - 1].Cells[1].Value.ToString();
            }
        }
        #endregion
    }
}
