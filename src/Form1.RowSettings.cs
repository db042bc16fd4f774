/*
 * Manages the per-row settings of a list of text rows that are kept in three places at once. The
 * three are 1-based arrays such as CharSizes, SegLens and REPEATNUM, the DataTable gridviewdt, and
 * the visible dataGridView1; array slot n matches table and view row n - 1. Most handlers check a
 * new value for the selected row (rowSelectdindex), write it to its array, copy it into the
 * matching table column and redraw the view cell with a readable label. OpenFiles fills all three
 * from a sectioned .pde text file. ReplaceSegmentBySN and getLineIndex count labels over the input
 * buffers to map a print position to a row. The copy, cut and paste handlers move one row's
 * settings to another row.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace COM_A
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// After a Yes answer, copies the selected row's font size code to every later row. Codes
        /// are bytes: 65 ('A') is shown with the automatic label, and any other code is shown as
        /// the code minus 48, so code 51 appears as "3".
        /// </summary>
        private void 字号ToolStripMenuItem_Click(object sender, EventArgs e)
        {

			if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show("Изменить размер шрифта для всех маркеров после текущего?",
                "Внимание", MessageBoxButtons.YesNo))
            {
                // rowSelectdindex is 1-based and 0 means no row is selected, in which case nothing
                // is copied.
                if (rowSelectdindex > 0)
                {
					// i runs over 1-based array slots, so the bound is inclusive and table and
					// view rows are addressed as i - 1. Example: with 5 rows and row 2 selected,
					// slots 3, 4 and 5 (table rows 2, 3 and 4) take row 2's value.
					for (int i = rowSelectdindex + 1; i <= gridviewdt.Rows.Count; i++)
					{
						CharSizes[i] = CharSizes[rowSelectdindex];
						gridviewdt.Rows[i - 1][5] = CharSizes[i];
						if ((Convert.ToDecimal(gridviewdt.Rows[i - 1][5])) == 65)
							dataGridView1.Rows[i - 1].Cells[5].Value = "Автоматическая";
						else
							dataGridView1.Rows[i - 1].Cells[5].Value = (Convert.ToDecimal(gridviewdt.Rows[i - 1][5]) - 48).ToString();
					}
				}
            }
        }

        /// <summary>
        /// Same pattern for the print direction in column 6: code 1 gets the horizontal label, 2
        /// the vertical one, and any other code leaves the view cell as it was.
        /// </summary>
        private void 方向ToolStripMenuItem_Click(object sender, EventArgs e)
        {
			if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show("Изменить направление печати для всех маркеров после текущего?", 
                "Внимание", MessageBoxButtons.YesNo))
            {
                if (rowSelectdindex > 0)
                {
					for (int i = rowSelectdindex + 1; i <= gridviewdt.Rows.Count; i++) 
					{
						PrintDirections[i] = PrintDirections[rowSelectdindex];
						gridviewdt.Rows[i - 1][6] = PrintDirections[i];
						if (Convert.ToDecimal(gridviewdt.Rows[i - 1][6]) == 1)
							dataGridView1.Rows[i - 1].Cells[6].Value = "Горизонтальное";
						else if (Convert.ToDecimal(gridviewdt.Rows[i - 1][6]) == 2)
							dataGridView1.Rows[i - 1].Cells[6].Value = "Вертикальное";
					}
				}
            }
        }

        /// <summary>
        /// Same pattern for the decoration mode in column 7: code 1 gets the plain label, 2 the
        /// underlined one, and other codes leave the view cell unchanged.
        /// </summary>
        private void 修饰ToolStripMenuItem_Click(object sender, EventArgs e)
        {
			if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show("Изменить параметры подчёркивания для всех маркеров после текущего?", 
                "Внимание", MessageBoxButtons.YesNo))
            {
                if (rowSelectdindex > 0)
                {
					for (int i = rowSelectdindex + 1; i <= gridviewdt.Rows.Count; i++) 
					{
						DecorateModes[i] = DecorateModes[rowSelectdindex];
						gridviewdt.Rows[i - 1][7] = DecorateModes[i];
						if (Convert.ToDecimal(gridviewdt.Rows[i - 1][7]) == 1)
							dataGridView1.Rows[i - 1].Cells[7].Value = "Обычный";
						else if (Convert.ToDecimal(gridviewdt.Rows[i - 1][7]) == 2)
							dataGridView1.Rows[i - 1].Cells[7].Value = "Подчёркивание";
					}
				}
            }
        }

        /// <summary>
        /// Opens SpecialCharFrm and, on OK, inserts its SpecialChar text at the caret of tbInLine1.
        /// </summary>
        private void toolStripButton11_Click(object sender, EventArgs e)
        {
            SpecialCharFrm form = new SpecialCharFrm();
            if (form.ShowDialog() == DialogResult.OK)
            {
                string tempspecialchar = form.SpecialChar;
                int tempselectionstart = this.tbInLine1.SelectionStart;

                this.tbInLine1.Text = this.tbInLine1.Text.Insert(tempselectionstart, tempspecialchar);
                // The caret is moved past the inserted text so that repeated inserts follow one
                // another in order. Example: inserting a 1-character string at position 4 leaves
                // the caret at 5.
                this.tbInLine1.SelectionStart = tempselectionstart + tempspecialchar.Length;
                this.tbInLine1.Focus();
            }
            // The dialog is disposed whether or not it returned OK.
            form.Dispose();


        }

        private void button2_Click_2(object sender, EventArgs e)
        {
            string SNSymbleStr = "№";

            InputSN form = new InputSN();
            form.StartPosition = FormStartPosition.CenterParent;

            // When the line already has a counter, the dialog's button caption changes to say the
            // counter is being edited.
            if (this.tbInLine1.Text.Contains(SNSymbleStr))
            {
                form.btnInsert.Text = "Измените счётчик";
            }

            if (form.ShowDialog() == DialogResult.OK)     //插入计数器
            {               
                // The counter settings go both to the current-entry fields and to the selected
                // row's 1-based slots, which OpenFiles fills and the label counting reads.
                InputSNType = form.SNType;
                InputStartSn = form.StartSn;
                InputEndSn = form.EndSn;
                InputSNTypes[rowSelectdindex] = InputSNType;
                InputStartSns[rowSelectdindex] = InputStartSn;
                InputEndSns[rowSelectdindex] = InputEndSn;

                // The insert check runs before the text is changed, on the symbol's single
                // character.
                bool tempCanInsertSN = judgeinputchars2(SNSymbleStr[0]);

                // Types 1 and 2 hold character codes, so start and end are shown as the characters
                // with those codes; types 3 and 4 are shown as numbers.
                if (InputSNType == 1)
                {
                    this.tbDispSN.Text = "Заглавные буквы";

                    char[] letter = new char[1];
                    letter[0] = Convert.ToChar(InputStartSn);

                    StringBuilder sb = new StringBuilder();
                    sb.Append(letter);
                    this.tbSN1.Text = sb.ToString();
                    sb.Clear();
                    letter[0] = Convert.ToChar(InputEndSn);
                    sb.Append(letter);
                    this.tbSN2.Text = sb.ToString();
                }
                else if (InputSNType == 2)
                {
                    this.tbDispSN.Text = "Строчные буквы";

                    char[] letter = new char[1];
                    letter[0] = Convert.ToChar(InputStartSn);
                    StringBuilder sb = new StringBuilder();
                    sb.Append(letter);
                    this.tbSN1.Text = sb.ToString();
                    sb.Clear();
                    letter[0] = Convert.ToChar(InputEndSn);
                    sb.Append(letter);
                    this.tbSN2.Text = sb.ToString();
                }
                else if (InputSNType == 3)
                {
                    this.tbDispSN.Text = "SEQ 000-999";
                    // The "#000" format pads to three digits, so 7 shows as "007", while type 4
                    // shows it as "7".
                    this.tbSN1.Text = InputStartSn.ToString("#000");
                    this.tbSN2.Text = InputEndSn.ToString("#000");
                }
                else if (InputSNType == 4)
                {
                    this.tbDispSN.Text = "SEQ 0-999";
                    this.tbSN1.Text = InputStartSn.ToString();
                    this.tbSN2.Text = InputEndSn.ToString();
                }
                int tempselectionstart = tbInLine1.SelectionStart;
                // The symbol is added only when the line has none yet and judgeinputchars2 allowed
                // it; otherwise only the counter fields change.
                if (!this.tbInLine1.Text.Contains(SNSymbleStr))
                {
                    if (tempCanInsertSN == true)
                    {
                        tbInLine1.Text = tbInLine1.Text.Insert(tempselectionstart, SNSymbleStr);
                        this.tbInLine1.SelectionStart = tempselectionstart + SNSymbleStr.Length;
                    }
                }

                this.tbInLine1.Focus();
            }
            form.Dispose();
        }

        /// <summary>
        /// Checks a font size choice for the selected row and stores it as a code: index 0 means
        /// automatic and is stored as 'A' (65), and index n is stored as n + 48.
        /// </summary>
        private void cmbFont_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            // Automatic font size cannot be combined with automatic segment length, so index 0 is
            // reset while cbAutoSeg is checked. There is no return here, so the rest of the
            // handler runs with the restored index.
            if (cbAutoSeg.Checked)
            {
                if (cmbFont.SelectedIndex == 0)
                {
                    MessageBox.Show("Нельзя одновременно выбрать автоматическую длину маркера и автоматический размер шрифта!");
                    cmbFont.SelectedIndex = CharSizeSelectIndex;
                }
            }
            string str;
            // Index 0 gives 48 here, which the limits below never reject; the automatic code 65 is
            // used only when the value is stored.
            int CharSize = cmbFont.SelectedIndex + 48;

            // First size limits, by Material and MaterialSize codes. For Material 49, indexes
            // above 3 (codes above 51) are refused with MaterialSize 49, and indexes above 5 with
            // MaterialSize 50. For Material 50 with MaterialSize 49, indexes above 5 are refused.
            if (Material == 49)
            {
                if (((MaterialSize == 49) && (CharSize > 51)) || ((MaterialSize == 50) && (CharSize > 53)))
                {
                    Disp_WordSizeError();
                    cmbFont.SelectedIndex = CharSizeSelectIndex;
                    return;
                }
            }
            else if (Material == 50)
            {
                if ((MaterialSize == 49) && (CharSize > 53))
                {
                    Disp_WordSizeError();
                    cmbFont.SelectedIndex = CharSizeSelectIndex;
                    return;
                }
            }

            // Records the index that passed the limits; the resets earlier in this handler restore
            // the last value recorded here.
            CharSizeSelectIndex = cmbFont.SelectedIndex;

            if (rowSelectdindex > 0)
            {
                // judgecharsizecond gets the row's first text line and the code that would be
                // stored. A result of 1 shows a tip and leaves the row unchanged.
                if (judgecharsizecond(gridviewdt.Rows[rowSelectdindex - 1][1].ToString(), Convert.ToByte(cmbFont.SelectedIndex == 0 ? 'A' : cmbFont.SelectedIndex + 48)) == 1)
                {
                    DispTipsInContextPage(1);
                }
                else
                {
                    if (cmbFont.SelectedIndex == 0) CharSizes[rowSelectdindex] = Convert.ToByte('A');
                    else CharSizes[rowSelectdindex] = Convert.ToByte(cmbFont.SelectedIndex + 48);

                    if (gridviewdt.Rows.Count > 0)
                    {
						// The stricter table below applies only to a row that is not the last one
						// and has a non-empty second text line.
						if (rowSelectdindex < gridviewdt.Rows.Count)
						{
							str = gridviewdt.Rows[rowSelectdindex - 1][2].ToString();
							if (str != "")
							{
								// Example: Material 50, MaterialSize 49 and index 3 give code 51.
								// That passes the first limits but exceeds 50 here, so the message
								// with range 1-2 is shown and the handler returns before the table
								// column is written.
								if ((Material == 49 && MaterialSize == 51 && CharSize > 52)
									|| (Material == 50 && MaterialSize == 49 && CharSize > 50)
									|| (Material == 50 && MaterialSize == 50 && CharSize > 52)
									|| (Material == 50 && MaterialSize == 51 && CharSize > 54)
									|| (Material == 51 && CharSize > 52)
									)
								{
									if (CharSize == 65) { }
									else
									{
										if (Material == 49 && MaterialSize == 51)
										{
											MessageBox.Show("Размер шрифта1-4");
										}
										else if (Material == 50 && MaterialSize == 49)
										{
											MessageBox.Show("Размер шрифта1-2");
										}
										else if (Material == 50 && MaterialSize == 50)
										{
											MessageBox.Show("Размер шрифта1-4");
										}
										else if (Material == 50 && MaterialSize == 51)
										{
											MessageBox.Show("Размер шрифта1-6");
										}
										else if (Material == 51)
										{
											MessageBox.Show("Размер шрифта1-4");
										}
										cmbFont.SelectedIndex = CharSizeSelectIndex;
										return;
									}
								}
							}
						}
                        // Column 5 of the table holds the raw code, while the view shows either
                        // the automatic label or the code minus 48.
                        gridviewdt.Rows[rowSelectdindex - 1][5] = CharSizes[rowSelectdindex];
                        if ((Convert.ToDecimal(gridviewdt.Rows[rowSelectdindex - 1][5])) == 65)
                            dataGridView1.Rows[rowSelectdindex - 1].Cells[5].Value = "Автоматическая";
                        else
                            dataGridView1.Rows[rowSelectdindex - 1].Cells[5].Value = (Convert.ToDecimal(gridviewdt.Rows[rowSelectdindex - 1][5]) - 48).ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Toggles automatic segment length for the selected row, which is stored as length 0 in
        /// SegLens and in column 3.
        /// </summary>
        private void cbAutoSeg_Click(object sender, EventArgs e)
        {
            if (this.cbAutoSeg.Checked)
            {
                // The rule from cmbFont_SelectedIndexChanged_1 also applies from this side:
                // checking automatic length while the font is automatic is undone.
                if (cmbFont.SelectedIndex == 0)
                {
                    MessageBox.Show("Нельзя одновременно выбрать автоматическую длину маркера и автоматический размер шрифта!");
                    cbAutoSeg.Checked = false;
                }
                else
                {
                    if (rowSelectdindex > 0)
                    {
                        SegLens[rowSelectdindex] = 0;

                        gridviewdt.Rows[rowSelectdindex - 1][3] = SegLens[rowSelectdindex];
                        if (Convert.ToDecimal(gridviewdt.Rows[rowSelectdindex - 1][3]) == 0)
                            dataGridView1.Rows[rowSelectdindex - 1].Cells[3].Value = "Автоматический";
                        else
                            dataGridView1.Rows[rowSelectdindex - 1].Cells[3].Value = Convert.ToDecimal(gridviewdt.Rows[rowSelectdindex - 1][3]).ToString();
                    }
                }
            }
            else if (rowSelectdindex > 0)
            {
                if (cmbDir.SelectedIndex == 0)
                {
                    if (judgeLineChars2(tbInLine1.Text,
                                        (byte)tbSegLen.Value,
                                       0,
                                       (byte)tbInLine1.Text.Length,
                                        rowSelectdindex) == 0)
                    {
                        MessageBox.Show("Слишком большая длина маркера!\r\n Исправьте");
                        // On failure the box is checked again, so the row stays automatic and
                        // nothing is stored.
                        cbAutoSeg.Checked = true;
                        return;
                    }

                }
                else if (cmbDir.SelectedIndex == 1)
                {
                    if (judgeinputcond4Vertival2(this.tbInLine1.Text, (byte)tbSegLen.Value) == 1)
                    {
                        MessageBox.Show("Слишком большая длина маркера!\r\n Исправьте");
                        cbAutoSeg.Checked = true;
                        return;
                    }
                    if (this.tbInLine2.Text.Length > 0)
                    {
                        if (judgeinputcond4Vertival2(this.tbInLine2.Text, (byte)tbSegLen.Value) == 1)
                        {
                            MessageBox.Show("Слишком большая длина маркера!\r\n Исправьте");
                            cbAutoSeg.Checked = true;
                            return;
                        }
                    }

                }
                // A tbSegLen value of 0 is still displayed as automatic.
                SegLens[rowSelectdindex] = Convert.ToByte(tbSegLen.Value);
                gridviewdt.Rows[rowSelectdindex - 1][3] = SegLens[rowSelectdindex];
                if (Convert.ToDecimal(gridviewdt.Rows[rowSelectdindex - 1][3]) == 0)
                    dataGridView1.Rows[rowSelectdindex - 1].Cells[3].Value = "Автоматический";
                else
                    dataGridView1.Rows[rowSelectdindex - 1].Cells[3].Value = gridviewdt.Rows[rowSelectdindex - 1][3].ToString();
            }
        }

        /// <summary>
        /// Checks whether two text lines fit a segment length for a given direction code and row.
        /// Code 1 uses the horizontal check, 2 the vertical one, and any other direction passes. An
        /// empty second line is not checked, and the first failing line makes the result false.
        /// </summary>
        private bool JudgeChars4Excel(string line1, string line2, byte direction, byte seglen, int line)
        {
			if (direction == 1)//水平
			{
				if (judgeLineChars2(line1, seglen, 0, (byte)line1.Length, line) == 0)
				{
					return false;
				}
				if (line2.Length > 0)
				{
					if (judgeLineChars2(line2, seglen, 0, (byte)line2.Length, line) == 0)
					{
						return false;
					}
				}
			}
			else if (direction == 2)
			{
				if (judgeinputcond4Vertival2(line1, seglen) == 1)
				{
					return false;
				}
				if (line2.Length > 0)
				{
					if (judgeinputcond4Vertival2(line2, seglen) == 1)
					{
						return false;
					}
				}
			}
			return true;
		}

        /// <summary>
        /// Stores a manually entered segment length for the selected row after the same fit checks
        /// as cbAutoSeg_Click. Nothing happens while automatic length is checked.
        /// </summary>
        private void tbSegLen_ValueChanged(object sender, EventArgs e)
        {
            if (!this.cbAutoSeg.Checked)
            {
                if (rowSelectdindex > 0)
                {
                    if (cmbDir.SelectedIndex == 0)
                    {
						if (tbInLine1.Text != "")
						{
							if (tbSegLen.Value > 0)
							{
								if (judgeLineChars2(tbInLine1.Text, (byte)tbSegLen.Value, 0, (byte)tbInLine1.Text.Length, rowSelectdindex) == 0)
								{
									MessageBox.Show("Слишком большая длина маркера!\r\n Исправьте");
									// Setting the control back to the stored length raises
									// ValueChanged again, this time with the stored value.
									this.tbSegLen.Value = SegLens[rowSelectdindex];
									return;
								}
							}
						}
                    }
                    else if (cmbDir.SelectedIndex == 1)
                    {
                        if (judgeinputcond4Vertival2(this.tbInLine1.Text, (byte)tbSegLen.Value) == 1)
                        {
                            MessageBox.Show("Слишком большая длина маркера!\r\n Исправьте");
                            this.tbSegLen.Value = SegLens[rowSelectdindex];
                            return;
                        }
                        if (this.tbInLine2.Text.Length > 0)
                        {
                            if (judgeinputcond4Vertival2(this.tbInLine2.Text, (byte)tbSegLen.Value) == 1)
                            {
                                MessageBox.Show("Слишком большая длина маркера!\r\n Исправьте");
                                this.tbSegLen.Value = SegLens[rowSelectdindex];
                                return;
                            }
                        }
                    }

                    SegLens[rowSelectdindex] = Convert.ToByte(tbSegLen.Value);
                    gridviewdt.Rows[rowSelectdindex - 1][3] = SegLens[rowSelectdindex];
                    if (Convert.ToDecimal(gridviewdt.Rows[rowSelectdindex - 1][3]) == 0)
                        dataGridView1.Rows[rowSelectdindex - 1].Cells[3].Value = "Автоматический";
                    else
                        dataGridView1.Rows[rowSelectdindex - 1].Cells[3].Value = gridviewdt.Rows[rowSelectdindex - 1][3].ToString();
                }
            }
        }

        /// <summary>
        /// Stores the selected row's repeat count in REPEATNUM and column 4; the label counting
        /// below multiplies by it.
        /// </summary>
        private void tbRepeat_ValueChanged(object sender, EventArgs e)
        {
            if (rowSelectdindex > 0)
            {
                REPEATNUM[rowSelectdindex] = Convert.ToByte(tbRepeat.Value);
                if (gridviewdt.Rows.Count > 0)
                {
                    gridviewdt.Rows[rowSelectdindex - 1][4] = REPEATNUM[rowSelectdindex];
                    dataGridView1.Rows[rowSelectdindex - 1].Cells[4].Value = gridviewdt.Rows[rowSelectdindex - 1][4].ToString();
                }
            }
        }

        private void cmbArrange_SelectedIndexChanged(object sender, EventArgs e)
        {
            // ArrangeMode is 1-based, matching the arrange field of the file, which OpenFiles
            // loads as its value minus 1.
            ArrangeMode = this.cmbArrange.SelectedIndex + 1;
        }

        private void tbInLine1_Click(object sender, EventArgs e)
        {
            this.btnUpper.Enabled = true;
            this.btnLower.Enabled = true;
            this.btnSN.Enabled = true;
            this.btnSigns.Enabled = true;
        }

        private void tbInLine1_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Loads a job file with this line layout: any lines up to "Text", then one "line1,line2"
        /// row per text row until "SegAttr". Next comes one
        /// "repeat,length,size,decoration,direction" row per row until "SNAttr", then one
        /// "type,start,end" row per row until "FileAttr", and finally a single line of seven
        /// settings.
        /// </summary>
        private void OpenFiles()
        {

            string strline = "";

            OpenFileDialog ofd = new OpenFileDialog();
            ofd.InitialDirectory = ".\\";
            ofd.Filter = "*.pde|*.pde";
            ofd.RestoreDirectory = true;
            ofd.FilterIndex = 1;
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // The interface and both grids are cleared only after a file was chosen;
                // cancelling keeps the current list.
                ClrInterface2();
                this.dataGridView1.Rows.Clear();
                this.gridviewdt.Rows.Clear();
                
                openFileName = ofd.FileName;
                Stream myStream = ofd.OpenFile();
                // GetEncoding(0) reads the text with the default code page.
                StreamReader sr = new StreamReader(myStream, System.Text.Encoding.GetEncoding(0));

                strline = sr.ReadLine();
                while (strline != "Text")
                {
                    // A file without the "Text" line is no job file: a fresh first line is made.
                    if (strline == null)
                    {
                        MessageBox.Show("Неправильный формат файла!", "Советы", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        sr.Close();
                        openFileName = "";
                        rowSelectdindex = 1;
                        this.NewFirstLine();
                        return;
                    }
                    strline = sr.ReadLine();
                }

                strline = sr.ReadLine();
                string[] toks2;
                while (strline != "SegAttr")
                {
                    // Each text line needs at least one comma, because toks2[1] is read, and the
                    // section must be closed by the "SegAttr" line.
                    toks2 = strline.Split(',');
                    int iline = gridviewdt.Rows.Count;
                    DataRow dr = gridviewdt.NewRow();
                    // Row numbers are 1-based and follow the table's count, so the first row read
                    // gets 1.
                    dr[0] = iline + 1;
                    dr[1] = toks2[0];
                    dr[2] = toks2[1];
                    this.gridviewdt.Rows.Add(dr);

                    strline = sr.ReadLine();

                    this.dataGridView1.Rows.Add();
                    this.dataGridView1.Rows[iline].Cells[0].Value = iline + 1;
                    this.dataGridView1.Rows[iline].Cells[1].Value = toks2[0];
                    this.dataGridView1.Rows[iline].Cells[2].Value = toks2[1];

                    this.dataGridView1.Rows[iline].Selected = false;
                }

                // More than 250 rows discards the whole load and starts again with one new line.
                if (this.dataGridView1.Rows.Count > 250)
                {
                    MessageBox.Show("Максимальное количество маркеров 249 превышено", "Советы");
                    this.dataGridView1.Rows.Clear();
                    this.gridviewdt.Rows.Clear();
                    sr.Close();
                    myStream.Close();
                    openFileName = "";
                    rowSelectdindex = 1;
                    this.NewFirstLine();
                }
                else
                {
                    
                    // After a successful load, the last row becomes the selected row.
                    rowSelectdindex = dataGridView1.Rows.Count;
                    this.dataGridView1.Rows[rowSelectdindex - 1].Selected = true;

                    strline = sr.ReadLine();
                    int attrRow = 0;
                    // Attribute lines are matched to text rows by position. attrRow counts
                    // from 1 like the per-row arrays, and grid row attrRow - 1 is the same
                    // row.
                    while (strline != "SNAttr")
                    {
                        attrRow++;
                        toks2 = strline.Split(',');
                        // Field order in a line is repeat, length, size code, decoration,
                        // direction. This differs from the table's column order 3 to 7, which is
                        // length, repeat, size, direction, decoration.
                        REPEATNUM[attrRow] = Convert.ToByte(toks2[0]);
                        SegLens[attrRow] = Convert.ToByte(toks2[1]);
                        CharSizes[attrRow] = Convert.ToByte(toks2[2]);
                        DecorateModes[attrRow] = Convert.ToByte(toks2[3]);
                        PrintDirections[attrRow] = Convert.ToByte(toks2[4]);

                        gridviewdt.Rows[attrRow - 1][3] = SegLens[attrRow];
                        gridviewdt.Rows[attrRow - 1][4] = REPEATNUM[attrRow];
                        gridviewdt.Rows[attrRow - 1][5] = CharSizes[attrRow];
                        gridviewdt.Rows[attrRow - 1][6] = PrintDirections[attrRow];
                        gridviewdt.Rows[attrRow - 1][7] = DecorateModes[attrRow];

                        // The view labels are built with the same rules DisplayOneRow uses.
                        if (Convert.ToDecimal(gridviewdt.Rows[attrRow - 1][3]) == 0)
                            dataGridView1.Rows[attrRow - 1].Cells[3].Value = "Автоматический";
                        else
                            dataGridView1.Rows[attrRow - 1].Cells[3].Value = gridviewdt.Rows[attrRow - 1][3].ToString();
                        dataGridView1.Rows[attrRow - 1].Cells[4].Value = gridviewdt.Rows[attrRow - 1][4].ToString();
                        if ((Convert.ToDecimal(gridviewdt.Rows[attrRow - 1][5])) == 65)
                            dataGridView1.Rows[attrRow - 1].Cells[5].Value = "Автоматический";
                        else
                            dataGridView1.Rows[attrRow - 1].Cells[5].Value = (Convert.ToDecimal(gridviewdt.Rows[attrRow - 1][5]) - 48).ToString();

                        if (Convert.ToDecimal(gridviewdt.Rows[attrRow - 1][6]) == 1)
                            dataGridView1.Rows[attrRow - 1].Cells[6].Value = "Горизонтальное";
                        else if (Convert.ToDecimal(gridviewdt.Rows[attrRow - 1][6]) == 2)
                            dataGridView1.Rows[attrRow - 1].Cells[6].Value = "Вертикальное";

                        if (Convert.ToDecimal(gridviewdt.Rows[attrRow - 1][7]) == 1)
                            dataGridView1.Rows[attrRow - 1].Cells[7].Value = "Обычный";
                        else if (Convert.ToDecimal(gridviewdt.Rows[attrRow - 1][7]) == 2)
                            dataGridView1.Rows[attrRow - 1].Cells[7].Value = "Подчёркивание";

                        strline = sr.ReadLine();
                    }
                    strline = sr.ReadLine();
                    // The counter section is matched to rows from row 1 again, filling
                    // InputSNTypes, InputStartSns and InputEndSns by position.
                    attrRow = 0;
                    while (strline != "FileAttr")
                    {
                        attrRow++;
                        toks2 = strline.Split(',');
                        InputSNTypes[attrRow] = Convert.ToInt16(toks2[0]);
                        InputStartSns[attrRow] = Convert.ToInt16(toks2[1]);
                        InputEndSns[attrRow] = Convert.ToInt16(toks2[2]);
                        strline = sr.ReadLine();
                    }

                    // The settings line holds, in order, material index, cut, arrange, font gap,
                    // density, second font and size ratio. Cut, arrange, second font and ratio are
                    // stored 1-based, and density with an offset of 49, so a stored density of 49
                    // selects index 0.
                    strline = sr.ReadLine();
                    toks2 = strline.Split(',');
                    cmbMaterial.SelectedIndex = Convert.ToInt16(toks2[0]);
                    cmbCut.SelectedIndex = Convert.ToInt16(toks2[1]) - 1;
                    cmbArrange.SelectedIndex = Convert.ToInt16(toks2[2]) - 1;
                    cmbFontGap.Value = Convert.ToInt16(toks2[3]);
                    cmbDensity.SelectedIndex = Convert.ToInt16(toks2[4]) - 49;
                    cmbFont2.SelectedIndex = Convert.ToInt16(toks2[5]) - 1;
                    cmbSizeRatio.SelectedIndex = Convert.ToInt16(toks2[6]) - 1;

                    sr.Close();
                    myStream.Close();

                    // Clears InputBuf and InputBufLen for the new list. With every length at 0,
                    // the label counting skips all rows until the buffers are filled again;
                    // LastRow then becomes the new row count, the bound that ReplaceSegmentBySN
                    // and getLineIndex walk to.
                    for (int it1 = 0; it1 < 5000; it1++)
                    {
                        for (int it2 = 0; it2 < 90; it2++)
                            InputBuf[it1, it2] = 0;
                    }
                    Array.Clear(InputBufLen, 0, 5000);

                    LastRow = (ushort)(gridviewdt.Rows.Count);
                }
            }
            else
            {
                // Cancelling with an empty grid still creates one blank line to edit.
                if (dataGridView1.Rows.Count == 0)
                    NewFirstLine();
            }
        }

        /// <summary>
        /// Counts how many labels the rows from startline to endline produce and stores the total
        /// in ReplacedSum, which getLineIndex uses to wrap print positions.
        /// </summary>
        private void ReplaceSegmentBySN(ushort startline, ushort endline)
        {
            ushort templastrow = LastRow;
            ushort templineindex = 1;
            int sncount = 0;
            ReplacedSum = 0;
            // First pass over rows 1 to LastRow: LineIndex maps each row to itself, and a 0 is
            // written just after each row's buffered content.
            while (templineindex <= templastrow)
            {

                LineIndex[templineindex] = templineindex;

                InputBuf[templineindex, InputBufLen[templineindex]] = 0;
                templineindex++;
            }
            // Second pass walks down from LastRow; rows outside the range and rows with an empty
            // buffer add nothing.
            while (templastrow > 0)
            {
                if (templastrow < startline || templastrow > endline)
                {
                    templastrow--;
                    continue;
                }
                if (InputBufLen[templastrow] == 0)
                    templastrow--;
                else if (InputBufLen[templastrow] > 0)
                {
                    // A counter row adds its count times its repeat. Example: start 5, end 9 and
                    // repeat 2 give (9 - 5 + 1) × 2 = 10. A plain row adds its repeat, with 0 and
                    // 1 both counting as one label.
                    if (InputSNTypes[templastrow] != 0)//计数器
                    {
						if (InputSNTypes[templastrow] == 1 || InputSNTypes[templastrow] == 2)
						{
							sncount = (InputEndSns[templastrow] - InputStartSns[templastrow] + 1);
						}
						else if (InputSNTypes[templastrow] == 3 || InputSNTypes[templastrow] == 4)
						{
							sncount = (InputEndSns[templastrow] - InputStartSns[templastrow] + 1);
						}

						// The sum is cast to ushort, so totals above 65535 wrap.
						ReplacedSum = (ushort)(ReplacedSum + sncount * REPEATNUM[templastrow]);
                    }
                    else
                    {
						if (REPEATNUM[templastrow] > 1)
						{
							ReplacedSum += REPEATNUM[templastrow];
						}
						else ReplacedSum++;
                    }
                    templastrow--;
                    continue;
                }
            }
        }

        /// <summary>
        /// Returns the LineIndex entry of the row that prints label number printline, counting rows
        /// from inputline upward, or 0 if the rows run out first. It reads the ReplacedSum and
        /// LineIndex values that ReplaceSegmentBySN sets.
        /// </summary>
        private ushort getLineIndex(ushort printline, short printtype, ushort inputline)
        {
            ushort pos, templineindex; int labelsum = 0, skipped = 0; int sncount;

            // Positions wrap into the range 1 to ReplacedSum. With ReplacedSum 10, printline 23
            // becomes 3, and 20 becomes 0 and then 10. ReplacedSum must not be 0 here, because a
            // remainder by 0 throws.
            printline %= ReplacedSum;

            if (printline == 0) printline = ReplacedSum;
            templineindex = inputline;
            while (templineindex <= LastRow)
            {
                if (InputBufLen[templineindex] == 0)
                {
                    templineindex++;
                    continue;
                }
                else if (InputBufLen[templineindex] > 0)
                {
                    // A row counts only if some entry among its first InputBufLen values differs
                    // from 29; rows holding only 29s are passed over like empty ones.
                    byte havegraph = 0;
                    for (pos = 0; pos < InputBufLen[templineindex]; pos++)
                    {
                        if (InputBuf[templineindex, pos] == 29)
                            continue;
                        else
                        {
                            havegraph = 1;
                            break;
                        }
                    }

                    // Example with inputline 1: plain row 1 with repeat 3 brings labelsum to 3.
                    // Row 2, a counter from 1 to 4 with repeat 1, brings it to 7, so printline 5
                    // returns LineIndex[2].
                    sncount = 0;
					if (havegraph == 1)
					{
						if (InputSNTypes[templineindex] != 0) //计数器
						{
							if (InputSNTypes[templineindex] == 1 || InputSNTypes[templineindex] == 2)
							{
								sncount = InputEndSns[templineindex] - InputStartSns[templineindex] + 1;
							}
							else if (InputSNTypes[templineindex] == 3 || InputSNTypes[templineindex] == 4)
							{
								sncount = InputEndSns[templineindex] - InputStartSns[templineindex] + 1;
							}

							labelsum += sncount * REPEATNUM[templineindex];
							// Rows before inputline only build up skipped, and it is subtracted
							// before comparing. That makes printline count from inputline, not
							// from row 1.
							if (templineindex >= inputline)
							{
								if (labelsum - skipped >= printline)
								{
									return (LineIndex[templineindex]);
								}
							}
							else skipped = labelsum;
						}
						else
						{
							if (templineindex >= inputline)
							{
								if (REPEATNUM[templineindex] > 1)
								{
									labelsum = labelsum + REPEATNUM[templineindex] - skipped;
									if (labelsum >= printline)
									{
										return (LineIndex[templineindex]);
									}
								}
								else
								{
									labelsum++;
									if (labelsum - skipped >= printline)
									{
										return (LineIndex[templineindex]);
									}
								}

							}
							else
							{
								if (REPEATNUM[templineindex] > 1)
								{
									skipped += REPEATNUM[templineindex];
									labelsum = skipped;
								}
								else
								{
									skipped++;
									labelsum = skipped;
								}
							}
						}
                    }
                }
                templineindex++;
            }
            return 0;
        }

        /// <summary>
        /// Copies the selected row unless it is the last row. CopySegNum keeps its 1-based number,
        /// and list keeps its table columns 1 to 7 followed by the counter type, start and end.
        /// </summary>
        private void toolStripButton5_Click(object sender, EventArgs e)
        {
            if (rowSelectdindex != this.dataGridView1.RowCount)
            {
                CopySegNum = rowSelectdindex;

                list.Clear();
                list.Add(gridviewdt.Rows[rowSelectdindex - 1][1]);
                list.Add(gridviewdt.Rows[rowSelectdindex - 1][2]);
                list.Add(gridviewdt.Rows[rowSelectdindex - 1][3]);
                list.Add(gridviewdt.Rows[rowSelectdindex - 1][4]);
                list.Add(gridviewdt.Rows[rowSelectdindex - 1][5]);
                list.Add(gridviewdt.Rows[rowSelectdindex - 1][6]);
                list.Add(gridviewdt.Rows[rowSelectdindex - 1][7]);
                list.Add(InputSNTypes[rowSelectdindex]);
                list.Add(InputStartSns[rowSelectdindex]);
                list.Add(InputEndSns[rowSelectdindex]);
            }
        }

        private void btnPasteSeg_Click(object sender, EventArgs e)
        {
            // A copied row can be pasted once; a CopySegNum of 0 means there is nothing to paste.
            if (CopySegNum > 0)
            {
                PasteInputContent();
                CopySegNum = 0;
            }
        }

        /// <summary>
        /// Pastes into the selected row through CopyLineParas, then refreshes that row's view
        /// cells; the source text is read from table row CopySegNum - 1.
        /// </summary>
        private void PasteInputContent()
        {
            CopyLineParas(rowSelectdindex);

            dataGridView1.Rows[rowSelectdindex - 1].Cells[1].Value =gridviewdt.Rows[CopySegNum - 1][1];
            dataGridView1.Rows[rowSelectdindex - 1].Cells[2].Value =gridviewdt.Rows[CopySegNum-1][2];

            DisplayOneRow(rowSelectdindex - 1);

            // Pasting into the last row fills it, so a new blank row is appended after it and
            // selected.
            if (rowSelectdindex == dataGridView1.Rows.Count)
            {
                this.dataGridView1.Rows.Add();
                DataRow dr = gridviewdt.NewRow();
                // The DataRow is added to the table before its fields are set. getLineParas is
                // called with the new 1-based row number before the arrays are copied into the
                // row.
                gridviewdt.Rows.Add(dr);
                int rowcount = gridviewdt.Rows.Count;

                getLineParas(rowcount);

                dr[0] = rowcount;
                dr[1] = "";
                dr[2] = "";
                dr[3] = SegLens[rowcount];
                dr[4] = REPEATNUM[rowcount];
                dr[5] = CharSizes[rowcount];
                dr[6] = PrintDirections[rowcount];
                dr[7] = DecorateModes[rowcount];

                // Redrawing every row also clears each row's selection, because DisplayOneRow
                // deselects the row it draws.
                for (int i = 0; i < rowcount; i++)
                {
                    DisplayOneRow(i);
                }
                for (int i = 0; i < dataGridView1.Rows.Count; i++)
                    dataGridView1.Rows[i].Selected = false;
                this.dataGridView1.Rows[rowcount - 1].Selected = true;
                rowSelectdindex = dataGridView1.Rows.Count;

                // The editing fields and the counter state are reset for the empty new row.
                tbInLine1.Text = "";
                this.tbInLine2.Text = "";
                LastRow = (ushort)(gridviewdt.Rows.Count);
                Line1Len = 0;
                InputSNType = 0;
                InputStartSn = 0;
                InputEndSn = 0;
                this.tbDispSN.Text = "Нет счётчика";
                this.tbSN1.Text = "";
                this.tbSN2.Text = "";
            }
        }

        /// <summary>
        /// Draws one 0-based table row into the view, turning codes into labels. Length 0 and size
        /// 65 become the automatic label, size n becomes n - 48, and directions 1 and 2 and
        /// decorations 1 and 2 get their texts; other direction or decoration codes leave the cell
        /// as it is.
        /// </summary>
        private void DisplayOneRow(int line)
        {
            dataGridView1.Rows[line].Cells[0].Value = (line + 1).ToString();
            dataGridView1.Rows[line].Cells[1].Value = gridviewdt.Rows[line][1].ToString();
            dataGridView1.Rows[line].Cells[2].Value = gridviewdt.Rows[line][2].ToString();
            if (Convert.ToDecimal(gridviewdt.Rows[line][3]) == 0)
                dataGridView1.Rows[line].Cells[3].Value = "Автоматический";
            else
                dataGridView1.Rows[line].Cells[3].Value = gridviewdt.Rows[line][3].ToString();
            dataGridView1.Rows[line].Cells[4].Value = gridviewdt.Rows[line][4].ToString();
            if ((Convert.ToDecimal(gridviewdt.Rows[line][5])) == 65)
                dataGridView1.Rows[line].Cells[5].Value = "Автоматический";
            else
                dataGridView1.Rows[line].Cells[5].Value = (Convert.ToDecimal(gridviewdt.Rows[line][5]) - 48).ToString();

            if (Convert.ToDecimal(gridviewdt.Rows[line][6]) == 1)
                dataGridView1.Rows[line].Cells[6].Value = "Горизонтальное";
            else if (Convert.ToDecimal(gridviewdt.Rows[line][6]) == 2)
                dataGridView1.Rows[line].Cells[6].Value = "Вертикальное";

            if (Convert.ToDecimal(gridviewdt.Rows[line][7]) == 1)
                dataGridView1.Rows[line].Cells[7].Value = "Обычный";
            else if (Convert.ToDecimal(gridviewdt.Rows[line][7]) == 2)
                dataGridView1.Rows[line].Cells[7].Value = "Подчёркивание";

            dataGridView1.Rows[line].Selected = false;
        }

        private void cmbFontGap_ValueChanged(object sender, EventArgs e)
        {
            // CharGap follows the gap control's value, cast to byte.
            CharGap = (byte)this.cmbFontGap.Value;
        }

        /// <summary>
        /// Cuts the selected row by storing the same snapshot as the copy button, then passes the
        /// same sender and arguments to btnDelSeg_Click. The last row cannot be cut.
        /// </summary>
        private void btnCutSeg_Click(object sender, EventArgs e)
        {
            if (rowSelectdindex != this.dataGridView1.RowCount)
            {
				CopySegNum = rowSelectdindex;
				list.Clear(); 
				list.Add(gridviewdt.Rows[rowSelectdindex - 1][1]);
                list.Add(gridviewdt.Rows[rowSelectdindex - 1][2]);
                list.Add(gridviewdt.Rows[rowSelectdindex - 1][3]);
                list.Add(gridviewdt.Rows[rowSelectdindex - 1][4]);
                list.Add(gridviewdt.Rows[rowSelectdindex - 1][5]);
                list.Add(gridviewdt.Rows[rowSelectdindex - 1][6]);
                list.Add(gridviewdt.Rows[rowSelectdindex - 1][7]);
                list.Add(InputSNTypes[rowSelectdindex]);
                list.Add(InputStartSns[rowSelectdindex]);
                list.Add(InputEndSns[rowSelectdindex]);

                this.btnDelSeg_Click(sender, e);
            }
        }
    }
}
