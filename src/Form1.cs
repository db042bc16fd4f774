/*
 * Keeps a table of text lines with per-line print settings, talks to a label printer over a serial
 * port, and reacts to the status frames the printer sends back. Each line's settings are held
 * twice: as text in the gridviewdt DataTable, and as bytes in arrays indexed by the 1-based row
 * number. dataGridView1 mirrors that table row for row. Form1_Load must run InitCtrl before
 * getFileParas, and must create the table columns before NewFirstLine, because each step reads
 * what the one before it set. Frames arrive on the port's worker thread in
 * serialPort1_DataReceived and are handed to CopeRcvData on the UI thread, which starts, advances
 * or stops printing through shared fields such as isPrinting, PrintType and Printtime.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using System.IO;
using System.Text.RegularExpressions;

namespace COM_A
{
    public partial class Form1 : Form
    {
        #region Util方法 

        /// <summary>
        /// 将字节数组转为16进制字符串 
        /// </summary>
        public static string byteToHexStr(byte[] bytes)
        {

            // Builds the text by concatenation, and null input gives an empty string. Example:
            // {0x0A, 0xFF} becomes "0A FF ", with a space after every byte including the last.
            string returnStr = "";

            if (bytes != null)
            {

                for (int i = 0; i < bytes.Length; i++)
                {

                    returnStr += bytes[i].ToString("X2") + " ";

                }

            }

            return returnStr;

        }

        /// <summary>
        /// True only for code points U+4E00 through U+9FA5, the basic CJK Unified Ideographs block;
        /// Han characters outside that block count as false.
        /// </summary>
        static bool isChinese(char c)
        {
            if (c >= 0x4e00 && c <= 0x9fa5)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Shows the connection label in black with the online text, while DispCommError shows red
        /// offline text; both only touch lblDisp, so they must run on the UI thread.
        /// </summary>
        private void DispCommNormal()
        {
            lblDisp.ForeColor = Color.Black;
            lblDisp.Text = "Онлайн";
        }

        private void DispCommError()
        {
            lblDisp.ForeColor = Color.Red;
            lblDisp.Text = "Оффлайн";
        }

        // 配置第一行参数
        private void NewFirstLine()
        {
            // Resets the grid to a single row built from the current entry controls; both
            // collections are cleared together because rows in gridviewdt and dataGridView1 are
            // paired by index.
            gridviewdt.Rows.Clear();
            dataGridView1.Rows.Clear();

            dataGridView1.Rows.Add();
            DataRow dr = gridviewdt.NewRow();
            gridviewdt.Rows.Add(dr);
            // rowscounts is 1 here, so getLineParas fills slot 1 of the per-line arrays; slot 0
            // stays unused in this 1-based scheme.
            int rowscounts = gridviewdt.Rows.Count;

            getLineParas(rowscounts);

            // The columns are created with only a name, so they hold strings; byte values are
            // stored as text (CharSizes 52 becomes "52") and parsed back with Convert.ToDecimal
            // below. Column 2 is left unset.
            dr[0] = rowscounts;
            dr[1] = "";
            dr[3] = SegLens[rowscounts];
            dr[4] = REPEATNUM[rowscounts];
            dr[5] = CharSizes[rowscounts];
            dr[6] = PrintDirections[rowscounts];
            dr[7] = DecorateModes[rowscounts];

            for (int i = 0; i < rowscounts; i++)
            {
                // A row with a blank number ends the display pass early.
                if (gridviewdt.Rows[i][0].ToString() == "")
                    return;

                dataGridView1.Rows[i].Cells[0].Value = (i + 1).ToString();
                dataGridView1.Rows[i].Cells[1].Value = gridviewdt.Rows[i][1].ToString();

                // Segment length 0 is the auto-segment marker that getLineParas writes when
                // cbAutoSeg is checked.
                if (Convert.ToDecimal(gridviewdt.Rows[i][3]) == 0)
                    dataGridView1.Rows[i].Cells[3].Value = "Автоматическая";
                else
                    dataGridView1.Rows[i].Cells[3].Value = gridviewdt.Rows[i][3].ToString();

                dataGridView1.Rows[i].Cells[4].Value = gridviewdt.Rows[i][4].ToString();

                // 'A' converts to 65, the auto font marker; any other code is shown minus 48, so
                // 52 displays as "4", which matches the cmbFont index it came from.
                if (Convert.ToDecimal(gridviewdt.Rows[i][5]) == 'A')
                    dataGridView1.Rows[i].Cells[5].Value = "Автоматическая";
                else
                    dataGridView1.Rows[i].Cells[5].Value = (Convert.ToDecimal(gridviewdt.Rows[i][5]) - 48).ToString();

                // Direction and decoration are stored as combo index + 1; any value other than 1
                // or 2 leaves the cell as it was.
                if (Convert.ToDecimal(gridviewdt.Rows[i][6]) == 1)
                    dataGridView1.Rows[i].Cells[6].Value = "Горизонтальное";
                else if (Convert.ToDecimal(gridviewdt.Rows[i][6]) == 2)
                    dataGridView1.Rows[i].Cells[6].Value = "Вертикальное";

                if (Convert.ToDecimal(gridviewdt.Rows[i][7]) == 1)
                    dataGridView1.Rows[i].Cells[7].Value = "Обычный";
                else if (Convert.ToDecimal(gridviewdt.Rows[i][7]) == 2)
                    dataGridView1.Rows[i].Cells[7].Value = "Подчёркивание";

                dataGridView1.Rows[i].Selected = true;
            }

        }


        // 初始化
        private void Form1_Load(object sender, EventArgs e)
        {
            // Must run first, because it sets the combo indexes that getFileParas reads; the
            // default cmbMaterial index 1 becomes Material 49 and MaterialSize 50.
            InitCtrl();

            getFileParas();

            GetInitMaterialChar();

            // Columns are used by position everywhere: 0 number, 1 first text, 2 second text, 3
            // segment length, 4 repeat count, 5 char size, 6 direction, 7 decoration.
            gridviewdt.Columns.Add(new DataColumn("bh"));
            gridviewdt.Columns.Add(new DataColumn("content1"));
            gridviewdt.Columns.Add(new DataColumn("content2"));
            gridviewdt.Columns.Add(new DataColumn("seglen"));
            gridviewdt.Columns.Add(new DataColumn("repeat"));
            gridviewdt.Columns.Add(new DataColumn("charsize"));
            gridviewdt.Columns.Add(new DataColumn("printdirction"));
            gridviewdt.Columns.Add(new DataColumn("decoratemode"));

            // Must follow the column setup, since NewFirstLine writes columns 0 through 7.
            NewFirstLine();

            //  初始化串口
            try
            {
                // 波特率
                string[] baudRates = { "1200", "2400", "4800", "9600", "19200", "38400", "43000", "56000", "57600", "115200", "128000", "230400", "256000", "384000" };
                comboBox2.DataSource = baudRates;
                // Saved values are read under the same keys that the closing handlers write, so a
                // spelling such as "buadRate" must match in both places; with nothing saved, index
                // 13 selects 384000.
                comboBox2.Text = myConfing.ConfingGetValue("buadRate");
                if (comboBox2.Text == "")
                {
                    comboBox2.SelectedIndex = 13;
                }

                // 校验
                comboBox3.DataSource = Enum.GetNames(typeof(Parity));
                // Enum.Parse below needs an exact Parity name such as "None", so an empty saved
                // value falls back to that name.
                comboBox3.Text = myConfing.ConfingGetValue("Parity");
                if (comboBox3.Text == "")
                {
                    comboBox3.Text = "None";
                }

                // 数据位
                string[] dataBits = { "5", "6", "7", "8", "9", "10" };
                comboBox4.DataSource = dataBits;
                comboBox4.Text = myConfing.ConfingGetValue("dataBits");
                if (comboBox4.Text == "")
                {
                    // Index 3 in the list is "8" data bits.
                    comboBox4.SelectedIndex = 3;
                }

                // 停止位
                comboBox5.DataSource = Enum.GetNames(typeof(StopBits));
                comboBox5.Text = myConfing.ConfingGetValue("stopBits");
                if (comboBox5.Text == "")
                {
                    // Enum.GetNames orders StopBits by value (None, One, Two, OnePointFive), so
                    // index 1 defaults to One.
                    comboBox5.SelectedIndex = 1;
                }


                foreach (string s in SerialPort.GetPortNames()) comboBox1.Items.Add(s);

                if (comboBox1.Items.Count > 0) comboBox1.Text = (string)comboBox1.Items[0];

                if (comboBox1.Text == "")
                {
                    // With no ports the label shows offline, and the layout helper still runs
                    // before returning, because the early return would otherwise skip the call at
                    // the end.
                    if (comboBox1.Items.Count == 0)
                    {
                        DispCommError();
                        asc.controllInitializeSize(this);
                        return;
                    }
                    else
                        comboBox1.Text = (string)comboBox1.Items[0];
                }
                // The button offers to open the port because it is only configured below and not
                // opened; button1_Click or InitSerialPort opens it.
                button1.Text = "Открыть последовательный порт";

                // 端口
                serialPort1.PortName = comboBox1.Text;

                // 波特率
                serialPort1.BaudRate = Convert.ToInt32(comboBox2.Text);

                // 效验位
                serialPort1.Parity = (Parity)Enum.Parse(typeof(Parity), comboBox3.Text);

                // 数据位
                serialPort1.DataBits = int.Parse(comboBox4.Text);

                // 停止位
                serialPort1.StopBits = (StopBits)Enum.Parse(typeof(StopBits), comboBox5.Text);


                // GB2312 is the port's text encoding; every path that opens the port sets it
                // again.
                serialPort1.Encoding = System.Text.Encoding.GetEncoding("Gb2312");


                if (serialPort1.IsOpen)
                {
                    DispCommNormal();
                }

                else
                    DispCommError();

                tbInLine1.Focus();


            }
            catch (System.Exception ex)
            {
                // Any failure in this block lands here, such as saved baud text that is not a
                // number; the layout call below still runs.
                MessageBox.Show("Ошибка загрузки порта" + ex.Message, "Советы");
            }

            asc.controllInitializeSize(this);
        }

        // 控件初始化
        private void InitCtrl()
        {
            // Sorting is turned off so that grid rows keep the same order as gridviewdt rows,
            // which all the index-based code depends on.
            for (int i = 0; i < this.dataGridView1.Columns.Count; i++)
                this.dataGridView1.Columns[i].SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            cmbFont2.SelectedIndex = 0;
            cmbFont.SelectedIndex = 4;
            cmbDir.SelectedIndex = 0;
            cmbDecorate.SelectedIndex = 0;
            cmbMaterial.SelectedIndex = 1;
            cmbSizeRatio.SelectedIndex = 0;
            cmbCut.SelectedIndex = 0;
            cmbArrange.SelectedIndex = 0;
            cmbDensity.SelectedIndex = 3;
            dataGridView1.DefaultCellStyle.Font = new Font(cmbFont2.Text, 12);

            // These cache the entry controls; the parameterless CalCharsInSeg reads SegLenTB
            // rather than the text box.
            SegLenTB = tbSegLen.Text;
            RepeatNumTB = tbRepeat.Text;
            CharSizeSelectIndex = cmbFont.SelectedIndex;
            cmbMaterialIndex = cmbMaterial.SelectedIndex;
            tbInLine1.Text = "";
            Line1Len = 0;

            InputSNType = 0;
            InputStartSn = 0;
            InputEndSn = 0;

            // 设置行号为1
            rowSelectdindex = 1;

            // 粘贴
            this.toolStripMenuItem1.Click += new System.EventHandler(tools_Click);
            // Both paste items share tools_Click, which tells them apart by their menu text, so
            // renaming an item changes which branch runs.
            this.toolStripMenuItem2.Click += new System.EventHandler(tools_Click);
        }

        private void tools_Click(object sender, EventArgs e)
        {
            string stritem = (sender as ToolStripMenuItem).Text;

            string strGetText = Clipboard.GetText(TextDataFormat.Text);
            if (string.IsNullOrEmpty(strGetText))
            {
                MessageBox.Show("Буфер обмена пуст");
                return;
            }

            // A last line without CRLF is still a marker, followed by the blank entry row.
            if (stritem == "Вставить одну строку" && !strGetText.EndsWith("\r\n"))
                strGetText += "\r\n";
            // Example: "AB\r\nCD" becomes "AB\r\nCD\r\n" and splits into "AB", "CD" and "", giving
            // row 1 "AB", row 2 "CD" and a blank row 3.
            string[] stringList = Regex.Split(strGetText, "\r\n", RegexOptions.IgnoreCase);

            int rowscounts1, rowscounts2;
            DataRow dr;

            int stringCounts = stringList.Length;

            // 250 parts means 249 text lines plus the trailing empty entry, which is the cap the
            // message names.
            if (stringCounts > 250)
            {
                MessageBox.Show("Максимальное количество маркеров 249 превышено", "Советы");
                return;
            }

            if (stritem == "Вставить одну строку")
            {
                // A one-line paste replaces the whole table instead of appending to it.
                gridviewdt.Rows.Clear();
                dataGridView1.Rows.Clear();
                rowSelectdindex = 1;

                for (int i = 0; i < stringCounts; i++)
                {
                    dr = gridviewdt.NewRow();
                    dr[0] = i + 1;
                    // 防止末尾为\r\n时导致插入空物理行
                    if (i < stringCounts - 1)
                        dr[1] = stringList[i];
                    gridviewdt.Rows.Add(dr);
                    dataGridView1.Rows.Add();

                    // rowscounts2 is the new 1-based row number and also the per-line array index;
                    // every pasted row takes its settings from the current entry controls, so all
                    // of them share the same settings.
                    rowscounts2 = gridviewdt.Rows.Count;

                    // 插入参数
                    getLineParas(rowscounts2);

                    dr[3] = SegLens[rowscounts2];
                    dr[4] = REPEATNUM[rowscounts2];
                    dr[5] = CharSizes[rowscounts2];
                    dr[6] = PrintDirections[rowscounts2];
                    dr[7] = DecorateModes[rowscounts2];

                    // 每次插入都要录入新末尾之前的值
                    for (int j = 0; j < rowscounts2; j++)
                    {
                        // Every row up to the new one is redrawn after each insert.
                        DisplayOneRow(j);
                        dataGridView1.Rows[j].Selected = false;
                    }

                    for (int j = 0; j < dataGridView1.Rows.Count; j++)
                        dataGridView1.Rows[j].Selected = false;
                    // The loop ends with the newest row selected and rowSelectdindex, which is
                    // 1-based, pointing at it.
                    dataGridView1.Rows[rowscounts2 - 1].Selected = true;
                    rowSelectdindex = rowscounts2;
                }
                // LastRow is the zero-based index of the last grid row.
                LastRow = (ushort)(dataGridView1.Rows.Count - 1);
                // Beyond 18 rows the grid scrolls so that the last row is visible.
                if (dataGridView1.Rows.Count > 18)
                    dataGridView1.FirstDisplayedScrollingRowIndex = dataGridView1.Rows.Count - 1;
            }
            else if (stritem == "Вставить две строки")
            {
                // A two-line paste fills column 2 of existing rows only; lines beyond the row
                // count are dropped and no rows are added. No CRLF is appended here, so a trailing
                // CRLF just gives an unused empty part.
                for (int i = 0; i < stringCounts; i++)
                {
                    // 赋值
                    if (i < gridviewdt.Rows.Count)
                    {
                        gridviewdt.Rows[i][2] = stringList[i];
                    }
                }

                // 显示表格
                rowscounts1 = gridviewdt.Rows.Count;
                for (int i = 0; i < rowscounts1; i++)
                {
                    // Display stops at the first unnumbered row.
                    if (gridviewdt.Rows[i][0].ToString() == "")
                    {
                        break;
                    }

                    // The number is stored as text and parsed back with Convert.ToInt32.
                    dataGridView1.Rows[i].Cells[0].Value = Convert.ToInt32(gridviewdt.Rows[i][0]).ToString();
                    dataGridView1.Rows[i].Cells[1].Value = gridviewdt.Rows[i][1].ToString();
                    dataGridView1.Rows[i].Cells[2].Value = gridviewdt.Rows[i][2].ToString();
                    dataGridView1.Rows[i].Selected = false;
                }
            }
        }


        //计算一个物理行能打印的字符总数
        private int CalCharsInSeg(int line)
        {
            int CharsInSeg;
            // Example: SegLens 20 with CharSizes 50 gives 20 / (0.68 * 2) = 14.7, truncated to 14
            // characters. Code 65 ('A') uses MaterialCharSize in place of the line's own size, and
            // an auto segment length of 0 yields 0.
            if (CharSizes[line] == 65)
                CharsInSeg = (int)(SegLens[line] / (0.68 * (MaterialCharSize - 48)));
            else
                CharsInSeg = (int)(SegLens[line] / (0.68 * (CharSizes[line] - 48)));
            return CharsInSeg;
        }


        private int CalCharsInSeg()
        {
            int CharsInSeg;
            // Same calculation for the entry controls. cmbFont index i stands for char code i +
            // 48, so the index is used directly as the size, and index 0 (auto) falls back to
            // MaterialCharSize. SegLenTB must hold a number or Convert.ToInt32 throws.
            if (cmbFont.SelectedIndex == 0)
                CharsInSeg = (int)(Convert.ToInt32(SegLenTB) / (0.68 * (MaterialCharSize - 48)));
            else
                CharsInSeg = (int)(Convert.ToInt32(SegLenTB) / (0.68 * cmbFont.SelectedIndex));
            return CharsInSeg;
        }



        // 显示字号过大error
        private void Disp_WordSizeError()
        {
            MessageBox.Show("Слишком большой размер шрифта, печать невозможна!");
        }

        // 显示选择不适用当前材料
        private void Disp_SelMaterialError()
        {
            MessageBox.Show("Выбранный материал не поддерживает заданный размер шрифта!");
        }

        // 显示该材料不支持双排
        private int Disp_TwoLineError1()
        {
            // Warns and returns -1 for Material 49 with MaterialSize 49 or 50, which getFileParas
            // sets for cmbMaterial indexes 0 and 1; otherwise returns 0.
            if (Material == 49 && (MaterialSize == 49 || MaterialSize == 50))
            {
                MessageBox.Show("Материал не поддерживает печать в 2 строки!");
                return -1;
            }

            return 0;
        }

        // 提示字号与行参数不匹配
        private int Disp_TwoLineError2()
        {
            // The font index becomes a char code; 48 comes from index 0 (auto), which always
            // passes.
            int CharSize = cmbFont.SelectedIndex + 48;
            if (CharSize == 48)
                return 0;

            // Each clause pairs a material with the largest code it allows for two rows. Example:
            // Material 50, MaterialSize 49 and cmbFont index 3 give 51, which is above 50, so the
            // result is -1. Material 51 caps at 52 whatever its size.
            if ((Material == 49 && MaterialSize == 51 && CharSize > 52) || (Material == 50 && MaterialSize == 49 && CharSize > 50) || (Material == 50 && MaterialSize == 50 && CharSize > 52) || (Material == 50 && MaterialSize == 51 && CharSize > 54) || (Material == 51 && CharSize > 52))
            {
                MessageBox.Show("Размер символов не позволяет печатать в 2 строки!");
                return -1;
            }
            return 0;
        }

        // 根据选择材料设置打印字体大小
        // 150017    50 53 52 51 
        //2002505    51 54 53 52
        //2502505    53 54 54 54
        //150025     51 53 52 51
        //2002513    51 53 51 52
        //2502513    53 53 52 53
        //150033     50 52 51 50
        //2002519    50 52 50 51
        //2502519    52 52 51 52
        private void SetCharSizeByMaterial()
        {
            // 选择M2-W2
            if (MaterialSize == 49)
            {
                // 选择W1
                if (Material == 49)
                    MaterialCharSize = 50;
                // 选择W2
                else if (Material == 50)
                    MaterialCharSize = 51;
                //选择W3
                else if (Material == 51)
                    MaterialCharSize = 50;
            }
            // 选择M2-W3
            else if (MaterialSize == 50)
            {
                // 选择W1
                if (Material == 49)
                    MaterialCharSize = 52;
                // 选择W2
                else if (Material == 50)
                    MaterialCharSize = 53;
                //选择W3
                else if (Material == 51)
                    MaterialCharSize = 52;
            }
            // 选择M2-W4
            else if (MaterialSize == 51)
            {
                // 选择W1
                if (Material == 49)
                    MaterialCharSize = 53;
                // 选择W2
                else if (Material == 50)
                    MaterialCharSize = 54;
                //选择W3
                else if (Material == 51)
                    MaterialCharSize = 53;
            }
        }

        // 获取连接打印参数下拉列表值
        private void getFileParas()
        {
            // Only indexes 0 to 6 are mapped; any other index leaves Material and MaterialSize at
            // their previous values. Both are stored as the char codes 49 to 51.
            switch (cmbMaterial.SelectedIndex)
            {
                // 选择W1-M2
                case 0:
                    Material = 49;
                    MaterialSize = 49;
                    break;
                // 选择W1-M3
                case 1:
                    Material = 49;
                    MaterialSize = 50;
                    break;
                // 选择W1-M4
                case 2:
                    Material = 49;
                    MaterialSize = 51;
                    break;
                // 选择W2-M2
                case 3:
                    Material = 50;
                    MaterialSize = 49;
                    break;
                // 选择W2-M3
                case 4:
                    Material = 50;
                    MaterialSize = 50;
                    break;
                // 选择W2-M4
                case 5:
                    Material = 50;
                    MaterialSize = 51;
                    break;
                //选择W3-M2
                case 6:
                    Material = 51;
                    MaterialSize = 49;
                    break;
            }

            // Must follow the switch because it reads Material and MaterialSize. The cut and
            // arrange modes below are stored as combo index + 1, and density as index + 49, so the
            // default index 3 gives 52.
            SetCharSizeByMaterial();
            //选择半切方式
            HalfCutMode = (byte)(cmbCut.SelectedIndex + 1);

            //选择单双排方式
            ArrangeMode = (byte)(cmbArrange.SelectedIndex + 1);

            // 设置字距
            CharGap = (byte)(cmbFontGap.Value);

            // 打印头加热度
            Density = (byte)(cmbDensity.SelectedIndex + 49);
        }


        private void getLineParas(int line)
        {
            // line is the 1-based row number and is used directly as the array index.
            // Convert.ToByte throws on non-numeric repeat text or on values over 255.
            REPEATNUM[line] = Convert.ToByte(tbRepeat.Text);

            // 0 marks auto segmenting, and the displays show it as automatic.
            if (cbAutoSeg.Checked) SegLens[line] = 0;
            else SegLens[line] = Convert.ToByte(tbSegLen.Text);

            // Auto font is stored as 'A' (65); otherwise the code is cmbFont index + 48, so index
            // 4 gives 52.
            if (cmbFont.SelectedIndex == 0) CharSizes[line] = (byte)'A';
            else CharSizes[line] = (byte)(cmbFont.SelectedIndex + 48);

            // Index + 1 gives the 1 and 2 values that NewFirstLine tests for.
            PrintDirections[line] = (byte)(cmbDir.SelectedIndex + 1);
            DecorateModes[line] = (byte)(cmbDecorate.SelectedIndex + 1);
        }

        // 拷贝一行参数
        private void CopyLineParas(int line)
        {
            // The table row is line - 1 while the arrays use line, the same 1-based scheme as
            // getLineParas; list elements 0 to 6 go to columns 1 to 7.
            gridviewdt.Rows[line - 1][1] = list[0];
            gridviewdt.Rows[line - 1][2] = list[1];
            gridviewdt.Rows[line - 1][3] = list[2];
            gridviewdt.Rows[line - 1][4] = list[3];
            gridviewdt.Rows[line - 1][5] = list[4];
            gridviewdt.Rows[line - 1][6] = list[5];
            gridviewdt.Rows[line - 1][7] = list[6];

            // Elements 2 to 6 must convert to bytes from 0 to 255, or Convert.ToByte throws.
            SegLens[line] = Convert.ToByte(list[2]);
            REPEATNUM[line] = Convert.ToByte(list[3]);
            CharSizes[line] = Convert.ToByte(list[4]);
            PrintDirections[line] = Convert.ToByte(list[5]);
            DecorateModes[line] = Convert.ToByte(list[6]);

            // Elements 7 to 9 fill this line's serial-number type, start and end.
            InputSNTypes[line] = (short)list[7];
            InputStartSns[line] = (short)list[8];
            InputEndSns[line] = (short)list[9];
        }

        private void closeport()
        {
            // Closing re-enables the settings combos that opening locked.
            serialPort1.Close();
            comboBox1.Enabled = true;
            comboBox2.Enabled = true;
            comboBox3.Enabled = true;
            comboBox4.Enabled = true;
            comboBox5.Enabled = true;
        }

        // 连接机器
        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                // Both inner branches close the port, and the button then offers to open it again.
                if (serialPort1.IsOpen)
                {
                    if (!CopingBZ)
                    {
                        closeport();
                    }
                    else
                    {
                        NeedCloseBZ = true;
                        if (NeedCloseBZ)
                        {
                            closeport();
                            NeedCloseBZ = false;
                        }
                    }

                    button1.Text = "Открыть последовательный порт";
                }
                else
                {
                    // Nothing happens if no ports were listed at load.
                    if (comboBox1.Items.Count > 0)
                    {
                        // 端口
                        serialPort1.PortName = comboBox1.Text;

                        // 波特率
                        serialPort1.BaudRate = Convert.ToInt32(comboBox2.Text);

                        // 效验位
                        serialPort1.Parity = (Parity)Enum.Parse(typeof(Parity), comboBox3.Text);

                        // 数据位
                        serialPort1.DataBits = int.Parse(comboBox4.Text);

                        // 停止位
                        serialPort1.StopBits = (StopBits)Enum.Parse(typeof(StopBits), comboBox5.Text);

                        serialPort1.Encoding = System.Text.Encoding.GetEncoding("Gb2312");
                        // The port opens only after every property is set; a busy port or bad
                        // combo text throws into the catch, and the combos stay enabled.
                        serialPort1.Open();

                        // The combos are locked so settings cannot change while the port is open.
                        comboBox1.Enabled = false;
                        comboBox2.Enabled = false;
                        comboBox3.Enabled = false;
                        comboBox4.Enabled = false;
                        comboBox5.Enabled = false;

                        button1.Text = "Закрыть последовательный порт";

                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Последовательный порт неправильный или уже занят", "Советы");
            }
        }

        private void InitSerialPort()
        {
            try
            {
                if (serialPort1.IsOpen)
                {
                }
                else if (comboBox1.Items.Count > 0)
                {
                    comboBox1.Text = (string)comboBox1.Items[0];

                    // 端口
                    serialPort1.PortName = comboBox1.Text;

                    // 选出最新端口，做为默认连接
                    for (int i = 1; i < comboBox1.Items.Count; i++)
                    {
                        // Example: with COM3, COM10 and COM4 listed, COM10 wins because its name
                        // is longer; among names of equal length the greater string wins, so COM4
                        // beats COM3.
                        string serstr = (string)comboBox1.Items[i];
                        if (serstr.Length > serialPort1.PortName.Length || serstr.Length == serialPort1.PortName.Length && serstr.CompareTo(serialPort1.PortName) > 0)
                            serialPort1.PortName = (string)comboBox1.Items[i];
                    }
                    comboBox1.Text = serialPort1.PortName;

                    // 波特率
                    serialPort1.BaudRate = Convert.ToInt32(comboBox2.Text);

                    // 效验位
                    serialPort1.Parity = (Parity)Enum.Parse(typeof(Parity), comboBox3.Text);

                    // 数据位
                    serialPort1.DataBits = int.Parse(comboBox4.Text);

                    // 停止位
                    serialPort1.StopBits = (StopBits)Enum.Parse(typeof(StopBits), comboBox5.Text);

                    serialPort1.Encoding = System.Text.Encoding.GetEncoding("Gb2312");

                    serialPort1.Open();

                    comboBox1.Enabled = false;
                    comboBox2.Enabled = false;
                    comboBox3.Enabled = false;
                    comboBox4.Enabled = false;
                    comboBox5.Enabled = false;
                    button1.Text = "Закрыть последовательный порт";

                    // Sends the 5-byte open frame right after opening; any exception in this
                    // method is swallowed, so a failure shows no message.
                    serialPort1.Write(Tx2USBOpen, 0, 5);
                }
            }
            catch (Exception)
            {
            }
        }


        private void serialPort1_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // The pause lets the rest of a frame arrive before reading, and the port may have been
            // closed during it.
            Thread.Sleep(200);
            if (!serialPort1.IsOpen)
                return;

            int bufferLen = serialPort1.BytesToRead;
            // An earlier call may have read these bytes already; a lone byte waits for the rest.
            if (bufferLen < 2)
                return;
            byte[] buf = new byte[bufferLen];

            // Reads exactly the count taken above; bytes that arrive after it stay for a later
            // event.
            serialPort1.Read(buf, 0, bufferLen);

            // BeginInvoke queues CopeRcvData for the UI thread without waiting, so closing the
            // port from the UI never waits on this thread while it waits on the UI.
            this.BeginInvoke((EventHandler)(delegate
            {
                CopeRcvData(buf);

            }
            )

           );

        }

        private int CalCRC(List<byte> bytedata)
        {
            byte[] data = bytedata.ToArray();
            // Standard CRC-16 with the reflected 0xA001 polynomial and a 0xFFFF start, the variant
            // used by Modbus. Example: byte 0x01 gives 0xFFFE after the XOR; bit 0 is 0, so it
            // shifts to 0x7FFF; the next bit is 1, so it shifts to 0x3FFF and XORs to 0x9FFE. The
            // masks keep the value within 16 bits.
            int crc16 = 0xFFFF;
            for (int i = 0; i < data.Length; i++)
            {
                crc16 ^= data[i];

                for (byte j = 0; j < 8; j++)
                {
                    int tmp = crc16 & 0x0001;
                    crc16 >>= 1;
                    crc16 &= 0x7fff;
                    if (tmp == 1)
                    {
                        crc16 ^= 0xA001;
                    }
                    crc16 &= 0xffff;
                }

            }

            return crc16;
        }

        private DialogResult PromptWindow(string str)
        {
            // MessageBoxBZ is 1 only while the modal box is open, and timer1 polls nothing
            // meanwhile.
            MessageBoxBZ = 1;
            DialogResult result = MessageBox.Show(str, "Ошибка печати");
            MessageBoxBZ = 0;
            return result;
        }

        // 正确停止，表格指向行1
        private void StopPrintOperate()
        {
            // Sends the 6-byte end frame, then resets every print counter and both stop/restore
            // flags so that the next 0x82 frame starts fresh, and clears the progress boxes.
            serialPort1.Write(Tx2PrintEnd, 0, 6);

            SendNum = 0;
            isPrinting = 0;
            StartPrintBz = 0;
            PrintType = 0;
            ConnectCount = 0;

            tbAll.Text = "0";
            tbPrinted.Text = "0";

            RestorePrintBZ = 0;
            StopPrintBZ = 0;
        }

        // Abort 命令停止操作
        private void AbortPrintOperate()
        {
            // Same resets as StopPrintOperate but with the abort frame; the progress boxes,
            // RestorePrintBZ and StopPrintBZ keep their values.
            serialPort1.Write(Tx2PrintAbort, 0, 6);
            SendNum = 0;
            isPrinting = 0;
            StartPrintBz = 0;
            PrintType = 0;
            ConnectCount = 0;
        }

        private int CopeRcvData(byte[] buf)
        {
            int i;

            // Frames are identified by 0x5A in byte 0 and a code in byte 1, and later bytes are
            // read at fixed offsets. The method returns -1 when printing stops or cannot start and
            // 0 otherwise; serialPort1_DataReceived discards the value.
            if (buf[0] == 0x5A && buf[1] == 0x81)
            {
                // Code 0x81 marks the link as alive: ConnectBZ is set and ConnectCount is cleared.
                ConnectBZ = 1;
                ConnectCount = 0;
            }
            // 接收到-Start命令，即操作命令接收完成
            else if (buf[0] == 0x5A && buf[1] == 0x82)
            {

                RcvedBZ = true;
                // 机盖未关
                DOORSTATE = buf[2];
                if (DOORSTATE == 0)
                {

                    // 还在打印
                    if (isPrinting == 1)
                    {
                        // While printing, StopPrintBZ is raised but StopPrintOperate is not called
                        // here, unlike the material-out case below.
                        StopPrintBZ = 1;
                        PromptWindow("Закройте крышку!");
                    }
                    else
                    {
                        PromptWindow("Закройте крышку!");
                    }

                    return -1;
                }

                // 材料耗尽
                MaterialSTATE = buf[3];
                // Byte 3 is the material state; 0 blocks the start, and during a print it also
                // stops the job.
                if (MaterialSTATE == 0)
                {
                    if (isPrinting == 0)
                        PromptWindow("Нет материала");
                    else if (isPrinting == 1)
                    {
                        StopPrintBZ = 1;
                        PromptWindow("Материал закончился, проверьте!");
                        StopPrintOperate();
                    }
                    return -1;
                }

                // 立即打印，开始主打印过程
                if (PrintType == 1 || PrintType == 4)
                {
                    isPrinting = 1;
                    PrintCopies = 1;
                    Printtime = 0;
                    printfunc(PrintCopies, PrintStart, PrintEnd);
                }
                // 拷贝打印
                else if (PrintType == 2)
                {
                    isPrinting = 1;
                    Printtime = 0;
                    printfunc(PrintCopies, PrintStart, PrintEnd);
                }
                else if (PrintType == 3)
                {
                    isPrinting = 1;
                    Printtime = 0;
                    PrintCopies = 1;
                    printfunc(PrintCopies, (ushort)nUDStart.Value, (ushort)nUDEnd.Value);
                }

                MaterialSTATE = 0;
            }
            //90 87 00 2C 02 76 [某行标签ID变化有误，重打印时发生错误]或者[当前缓存图片无法打印]，需要停止打印,再接着重来。
            else if (buf[0] == 0x5A && buf[1] == 0x87)
            {
                // The error code is in byte 4. Code 3 stops cleanly; code 5 aborts and sets
                // beltErrBZ, which makes the next ribbon-out report in the 0x88 or 0x8D handlers
                // clear the flag instead of prompting. The other codes only show a message.
                switch (buf[4])
                {
                    case 0x02:
                        PromptWindow("Неправильный риббон!");
                        break;
                    case 0x03:
                        PromptWindow("Обрыв риббона!");
                        StopPrintOperate();
                        break;
                    case 0x04:
                        MessageBox.Show("Материал закончился!");
                        break;
                    case 0x05:
                        PromptWindow("Ошибка подачи материала!");
                        AbortPrintOperate();
                        beltErrBZ = 1;
                        return -1;
                    case 0x06:
                        MessageBox.Show("Неправильная этик. лента!");
                        break;
                    default:
                        break;
                }

            }
            //90 86 00 01 26 0E 87 22 02 16 36 00 20 5F 21 6D 
            // 打印结束或当前字幕完成一则
            else if (buf[0] == 0x5A && buf[1] == 0x86)
            {

                // Total segments for the job, cut to 16 bits. Example: ReplacedSum 5 and
                // PrintCopies 2 give 10, so each 0x86 frame while Printtime is below 10 sends the
                // next segment and counts it, and the first frame at 10 ends the job.
                UInt16 ALLNUM1 = (UInt16)(ReplacedSum * PrintCopies);

                if (Printtime < ALLNUM1)
                {
                    // Frames that arrive after a stop are ignored.
                    if (isPrinting == 0)
                        return -1;

                    SendNum++;

                    // Type 3 measures progress as Printtime against PrintSegSum and stops once
                    // Printtime passes it; other types show SendNum out of the total.
                    if (PrintType == 3)
                    {
                        if (Printtime <= PrintSegSum)
                        {

                            IsPrintingDisp(Printtime, PrintSegSum);
                        }
                        else
                        {
                            StopPrintOperate();
                            return -1;
                        }
                    }
                    else
                        IsPrintingDisp(SendNum, ALLNUM1);
                    // If GetSegmentZM fails, Printtime is not advanced.
                    if (!GetSegmentZM(1))
                    {
                        return -1;
                    }
                    Printtime++;
                }
                else
                {
                    // A one-segment job shows 1 of 1 before stopping.
                    if (ALLNUM1 == 1)
                    {
                        IsPrintingDisp(1, 1);
                    }

                    StopPrintOperate();
                }

            }   // 准备信息
            //5A 88 10 00 00 00 00 20 E4 B2 
            else if (buf[0] == 0x5A && buf[1] == 0x88)
            {
                // Status codes 0xF1 and 0xF3 re-request chip state until ReadChipTimes reaches 8
                // and then warn; 0xF2, 0xF4 and 0xF5 only warn. Any other value carries chip data.
                if (buf[2] == 0xf1)
                {
                    if (ReadChipTimes < 8)
                        RequestChipState();
                    else
                        PromptWindow("Используйте правильный риббон!");
                }
                else if (buf[2] == 0xf2)
                {
                    PromptWindow("Ошибка риббона!");
                }
                else if (buf[2] == 0xf3)
                {
                    if (ReadChipTimes < 8)
                        RequestChipState();
                    else
                    {
                        PromptWindow("Используйте правильную этик. ленту!");
                        return -1;
                    }

                }
                else if (buf[2] == 0xf4)
                {
                    PromptWindow("Ошибка этикеточной ленты!");
                }
                else if (buf[2] == 0xf5)
                {
                    PromptWindow("Неправильный риббон!");
                }
                else
                {
                    // Chip data sits at fixed offsets: bytes 2 to 5 go into Chip1CC and bytes 7
                    // and 8 into Chip1MT.
                    for (i = 0; i < 4; i++)     // 2>8
                    {
                        Chip1CC[i] = buf[2 + i];
                    }

                    for (i = 0; i < 2; i++)     // 7,8>12,13
                    {
                        Chip1MT[i] = buf[7 + i];
                    }

                    // Chip1MT must read "00" to "04" as ASCII digits; otherwise the state is
                    // requested again, or after 8 reads the user is warned.
                    if ((Chip1MT[0] == '0') && (Chip1MT[1] >= '0' && Chip1MT[1] <= '4'))
                    {

                    }
                    else
                    {
                        if (ReadChipTimes < 8)
                        {
                            RequestChipState();
                            return 0;
                        }
                        else
                        {
                            PromptWindow("Неправильная модель принтера!");
                            return -1;
                        }

                    }
                    Chip1Sum = buf[12];     // 12>30
                    Chip1Rest = buf[13];    // 13>80

                    // 色带有效打印长度为0
                    if (Chip1Rest == 1)
                    {
                        // A remaining value of 1 prompts and stops unless beltErrBZ was set by
                        // 0x87 code 5; in that case the flag is cleared and handling continues.
                        if (beltErrBZ == 0)
                        {
                            PromptWindow("Риббон закончился, проверьте!");
                            return -1;
                        }
                        else
                        {
                            beltErrBZ = 0;
                        }

                    }
                    // 1:1
                    if (Material != (byte)'2')
                    {
                        // Sent here only when Material is not char '2' (50); for Material 50 the
                        // frame waits for the second chip in 0x8C, so both chips go in one frame.
                        // Byte 2 is the model digit, so "03" gives 3, and bytes 4 and 5 are zero
                        // because there is no second-chip data.
                        Tx2MaterialState[2] = (byte)(Chip1MT[1] - '0');
                        Tx2MaterialState[3] = Chip1Rest;
                        Tx2MaterialState[4] = 0;
                        Tx2MaterialState[5] = 0;
                        serialPort1.Write(Tx2MaterialState, 0, 8);
                    }
                }
            }
            else if (buf[0] == 0x5A && buf[1] == 0x8C)
            {
                // The second chip uses the same byte layout as the first.
                for (i = 0; i < 4; i++)
                    Chip2CC[i] = buf[2 + i];

                for (i = 0; i < 2; i++)
                    Chip2MT[i] = buf[7 + i];
                Chip2Sum = buf[12];
                Chip2Rest = buf[13];

                // A remaining value below 2 stops with a label-out message.
                if (Chip2Rest < 2)
                {
                    PromptWindow("Label Out!");
                    return -1;
                }

                // W2时才发送
                if (Material == (byte)'2')
                {
                    // Chip1 values come from an earlier 0x88 frame, so that frame must have been
                    // handled for this frame to carry them.
                    Tx2MaterialState[2] = (byte)(Chip1MT[1] - '0');
                    Tx2MaterialState[3] = Chip1Rest;
                    Tx2MaterialState[4] = (byte)(Chip2MT[1] - '0');
                    Tx2MaterialState[5] = Chip2Rest;
                    serialPort1.Write(Tx2MaterialState, 0, 8);
                }
            }

            //5A 8D 10 00 00 00 00								CC  66
            else if (buf[0] == 0x5A && buf[1] == 0x8D)
            {
                // Ribbon out: the same beltErrBZ suppression as in 0x88, but here the job is also
                // stopped.
                if (beltErrBZ == 0)
                {
                    PromptWindow("Риббон закончился, проверьте!");
                    StopPrintOperate();
                }
                else
                    beltErrBZ = 0;
            }
            return 0;
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Settings are written before the question, so they are kept even if the user cancels.
            COM_A.Properties.Settings.Default.Save();
            myConfing.SetValue("COM", this.comboBox1.Text);
            myConfing.SetValue("buadRate", this.comboBox2.Text);
            myConfing.SetValue("Parity", this.comboBox3.Text);
            myConfing.SetValue("dataBits", this.comboBox4.Text);
            myConfing.SetValue("stopBits", this.comboBox5.Text);
            if (DialogResult.Yes == MessageBox.Show("Программа сейчас используется", "Подтвердите выход", MessageBoxButtons.YesNo))
            {
                //关闭串口通讯
                if (serialPort1.IsOpen)
                {
                    // The close frame is sent only when the port is open.
                    serialPort1.Write(Tx2USBClose, 0, 5);
                }

                serialPort1.Close();
                this.Dispose();
                e.Cancel = false;
                Application.Exit();
            }
            else
            {
                // Cancelling keeps the form open and the port unchanged.
                e.Cancel = true;
            }
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Writes the same keys again once the form has closed.
            COM_A.Properties.Settings.Default.Save();
            myConfing.SetValue("COM", this.comboBox1.Text);
            myConfing.SetValue("buadRate", this.comboBox2.Text);
            myConfing.SetValue("Parity", this.comboBox3.Text);
            myConfing.SetValue("dataBits", this.comboBox4.Text);
            myConfing.SetValue("stopBits", this.comboBox5.Text);
        }

        #region 文件处理

        public static MemoryStream getMemoryStream(string strmemo, Encoding enc)
        {
            // Empty input returns null instead of an empty stream, and WriteFileMemory then
            // returns false without touching the file.
            if (strmemo == string.Empty)
            {
                return null;
            }

            byte[] by = enc.GetBytes(strmemo);

            // The stream wraps the encoded bytes and starts at position 0.
            MemoryStream ms = new MemoryStream(by);

            return ms;
        }
        public static MemoryStream getMemoryStream(string strmemo)
        {
            // Convenience overload that always uses UTF-8.
            return getMemoryStream(strmemo, Encoding.UTF8);
        }


        public static bool WriteFileMemory(MemoryStream ms, string filepath)
        {
            if (ms == null)
                return false;
            try
            {
                // FileMode.Create makes a new file or truncates an existing one.
                FileStream outputFileStreamCB = new FileStream(filepath, FileMode.Create);
                byte[] baCB = new byte[ms.Length];

                // Reads from the stream's current position; a fresh stream from getMemoryStream is
                // at 0, so all bytes are copied.
                ms.Read(baCB, 0, baCB.Length);
                outputFileStreamCB.Write(baCB, 0, baCB.Length);
                outputFileStreamCB.Close();
                return true;
            }
            catch
            {
                // Any I/O failure shows the message and returns false.
                MessageBox.Show("写入文件出错！");
                return false;
            }
        }
        #endregion
    }
}
