/*
 * Edits the rows of a marker job held in two parallel forms: the DataTable gridviewdt, shown in
 * dataGridView1 with 0-based rows, and per-row arrays such as REPEATNUM, SegLens, CharSizes,
 * DecorateModes, PrintDirections and the counter arrays. The arrays are indexed from 1, so array
 * slot n matches table row n-1. rowSelectdindex carries the 1-based selected row between the cell
 * click, the combo handlers, and the insert and copy-forward buttons; the handlers act only when
 * it is above 0. Material and font size are character codes ('1' = 0x31, 'A' = 0x41), and a
 * material change is checked against the row sizes before Material and MaterialSize are updated.
 * The code also saves the job to a sectioned text file, clears or reopens the job, converts a row
 * print range into a label range, and polls serial ports on a timer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;

namespace COM_A
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Sets Material and MaterialSize to the codes for the selected material entry, using the
        /// same table as cmbMaterial_SelectedIndexChanged. Indexes 0-2 give type '1' with sizes
        /// '1'-'3', indexes 3-5 give type '2' with sizes '1'-'3', and index 6 gives type '3' with
        /// size '1'. Any other index, such as -1, leaves both fields unchanged before
        /// SetCharSizeByMaterial runs.
        /// </summary>
        private void GetInitMaterialChar()
        {
            switch (cmbMaterial.SelectedIndex)
            {
                case 0:
                    Material = System.Convert.ToByte('1');
                    MaterialSize = System.Convert.ToByte('1');
                    break;
                case 1:
                    Material = System.Convert.ToByte('1');
                    MaterialSize = System.Convert.ToByte('2');
                    break;
                case 2:
                    Material = System.Convert.ToByte('1');
                    MaterialSize = System.Convert.ToByte('3');
                    break;
                case 3:
                    Material = System.Convert.ToByte('2');
                    MaterialSize = System.Convert.ToByte('1');
                    break;
                case 4:
                    Material = System.Convert.ToByte('2');
                    MaterialSize = System.Convert.ToByte('2');
                    break;
                case 5:
                    Material = System.Convert.ToByte('2');
                    MaterialSize = System.Convert.ToByte('3');
                    break;
                case 6:
                    Material = System.Convert.ToByte('3');
                    MaterialSize = System.Convert.ToByte('1');
                    break;
            }
            SetCharSizeByMaterial();
        }

        /// <summary>
        /// Returns the largest character-size code a material allows, as a character code so it
        /// compares directly with a CharSizes entry. Both arguments are codes, not digits: type
        /// 0x31 ('1') with size 0x32 ('2') gives 53, which is '5', so sizes '1' to '5' pass. Type
        /// '1' allows 51/53/55 for sizes '1'/'2'/'3', type '2' allows 53/55/55, and type '3' allows
        /// 55. An unknown type, or an unknown size under type '1' or '2', keeps the start value
        /// 100, which is above every size code used here.
        /// </summary>
        private int GetCharSizeByMaterial(int materialtype, int materialsize)
        {
            int materialcharsize = 100;
            if (materialtype == '1')
            {
                if (materialsize == '1')
                {
                    materialcharsize = 51;
                }
                else if (materialsize == '2')
                {
                    materialcharsize = 53;
                }
                if (materialsize == '3')
                {
                    materialcharsize = 55;
                }
            }
            else if (materialtype == '2')
            {
                if (materialsize == '1')
                {
                    materialcharsize = 53;
                }
                else if (materialsize == '2')
                {
                    materialcharsize = 55;
                }
                if (materialsize == '3')
                {
                    materialcharsize = 55;
                }
            }
            else if (materialtype == '3')
            {
                materialcharsize = 55;
            }
            return materialcharsize;
        }

        private void cmbMaterial_SelectedIndexChanged(object sender, EventArgs e)
        {
            int materialtype = 0;
            int materialsize = 0;

            // Same index-to-code table as GetInitMaterialChar, but the codes are kept in locals so
            // the new material can be checked before anything is stored.
            switch (cmbMaterial.SelectedIndex)
            {
                case 0:
                    materialtype = 0x31;
                    materialsize = 0x31;
                    break;
                case 1:
                    materialtype = 0x31;
                    materialsize = 0x32;
                    break;
                case 2:
                    materialtype = 0x31;
                    materialsize = 0x33;
                    break;
                case 3:
                    materialtype = 0x32;
                    materialsize = 0x31;
                    break;
                case 4:
                    materialtype = 0x32;
                    materialsize = 0x32;
                    break;
                case 5:
                    materialtype = 0x32;
                    materialsize = 0x33;
                    break;
                case 6:
                    materialtype = 0x33;
                    materialsize = 0x31;
                    break;
            }
            int i;
            // With no committed rows (LastRow below 1), only the size currently chosen in cmbFont
            // is checked. Index 0 stands for code 'A', which is measured as MaterialSize; other
            // indexes map to index + 0x30, so index 4 gives 0x34 ('4').
            if (LastRow < 1)
            {
                if (cmbFont.SelectedIndex == 0)
                    i = Convert.ToInt32('A');
                else
                    i = cmbFont.SelectedIndex + 0x30;
                // MaterialSize still holds the previous material's size here, because
                // GetInitMaterialChar runs only after every check has passed.
                if (i == 0x41)
                    i = MaterialSize;
                if (GetCharSizeByMaterial(materialtype, materialsize) < i)
                {
                    Disp_SelMaterialError();
                    // Putting the old index back raises this handler again for the earlier index.
                    // The return keeps the rejected material from being stored.
                    cmbMaterial.SelectedIndex = cmbMaterialIndex;
                    return;
                }
            }

			// The job counts as two-line when any table row has text in column 2, the second line.
			bool twoline = false;
            string str;
			int charsize;
			for (int j=0;j<gridviewdt.Rows.Count;j++ )
			{ 
				str=gridviewdt.Rows[j][2].ToString();
				if (str != "")
					twoline = true;						
			}
			// On this path font index 0 yields 0x30 rather than 'A', which is below every limit in
			// the test that follows.
			charsize=cmbFont.SelectedIndex+0x30;
			if(twoline)
            {
				// Two-line jobs get tighter size limits on some materials: type '1' size '3'
				// allows up to '4', type '2' size '1' up to '2', type '2' size '2' up to '4', type
				// '2' size '3' up to '6', and type '3' up to '4'. Example: material index 3 (type
				// '2', size '1') with font index 3 gives 0x33 > 0x32, so the 1-2 range is shown.
				if( (materialtype == 0x31 && materialsize == 0x33 && charsize > 0x34)||
					(materialtype == 0x32 && materialsize == 0x31 && charsize > 0x32)||
					(materialtype == 0x32 && materialsize == 0x32 && charsize > 0x34)||
					(materialtype == 0x32 && materialsize == 0x33 && charsize > 0x36)||
					(materialtype == 0x33 && charsize > 0x34))
				{
					if (charsize!=0x41)
					{
                        if (materialtype == 0x31 && materialsize == 0x33)
                            System.Windows.Forms.MessageBox.Show("Размер шрифта1-4");
                        else if (materialtype == 0x32 && materialsize == 0x31)
                            System.Windows.Forms.MessageBox.Show("Размер шрифта1-2");
                        else if (materialtype == 0x32 && materialsize == 0x32)
                            System.Windows.Forms.MessageBox.Show("Размер шрифта1-4");
                        else if (materialtype == 0x32 && materialsize == 0x33)
                            System.Windows.Forms.MessageBox.Show("Размер шрифта1-6");
                        else if (materialtype == 0x33)
                            System.Windows.Forms.MessageBox.Show("Размер шрифта1-4");

                        // On this path the font combo is restored from CharSizeSelectIndex, and
                        // cmbMaterialIndex, Material and MaterialSize keep their previous values.
                        cmbFont.SelectedIndex = CharSizeSelectIndex;
						return;
					}
                }
			}
            // Every committed row from 1 to LastRow must fit the new material. The first row whose
            // size code exceeds the limit rejects the change, and 'A' rows are measured as the old
            // MaterialSize.
            for (int i2 = 1; i2 <= LastRow; i2++)
            {
                i = CharSizes[i2];
                if (i == 0x41)
                    i = MaterialSize;
                if (GetCharSizeByMaterial(materialtype, materialsize) < i)
                {
                    Disp_SelMaterialError();
                    cmbMaterial.SelectedIndex = cmbMaterialIndex;
                    return;
                }
            }
            // Only after all checks pass is the index remembered as the fallback for later
            // rejections and the material codes updated.
            cmbMaterialIndex = cmbMaterial.SelectedIndex;
            GetInitMaterialChar();
        }
        /// <summary>
        /// Loads the clicked row into the editing controls. e.RowIndex is 0-based and -1 for the
        /// header, so rowSelectdindex becomes the 1-based row, or 0 for the header.
        /// </summary>
        private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            rowSelectdindex = e.RowIndex + 1;
            // Out-of-range rows clear the line boxes only when the index equals RowCount. Inside
            // this branch that happens only when the grid is empty and the header is clicked (0 ==
            // 0).
            if (rowSelectdindex <= 0 || rowSelectdindex > dataGridView1.RowCount)
            {
                if (rowSelectdindex == dataGridView1.RowCount)
                {
                    tbInLine1.Text = "";
                    tbInLine2.Text = "";
                    Line1Len = 0;
                }
            }
            else
            {
                // The text boxes are filled before the combos are set. Setting cmbDir fires its
                // handler, which checks the vertical limit against tbInLine1 and tbInLine2 for
                // this row.
                tbInLine1.Text = Convert.ToString(dataGridView1.Rows[rowSelectdindex - 1].Cells[1].Value);
                tbInLine2.Text = Convert.ToString(dataGridView1.Rows[rowSelectdindex - 1].Cells[2].Value);
                tbRepeat.Text = REPEATNUM[rowSelectdindex].ToString();
                tbSegLen.Text = SegLens[rowSelectdindex].ToString();
                // A stored segment length of 0 means automatic segmentation, the same value
                // toolStripMenuItem4_Click shows as automatic text in the grid.
                if (SegLens[rowSelectdindex] == 0)
                {
                    cbAutoSeg.Checked = true;
                }
                else
                {
                    cbAutoSeg.Checked = false;
                }
                // Inverse of the mapping in cmbMaterial_SelectedIndexChanged: code 'A' selects
                // index 0, and other codes subtract 0x30, so 0x35 selects index 5.
                if (CharSizes[rowSelectdindex] == 0x41)
                {
                    cmbFont.SelectedIndex = 0;
                }
                else
                {
                    cmbFont.SelectedIndex = CharSizes[rowSelectdindex] - 0x30;
                }
                // Decoration and direction are stored 1-based, so a stored 1 selects combo index
                // 0.
                cmbDecorate.SelectedIndex = DecorateModes[rowSelectdindex] - 1;
                cmbDir.SelectedIndex = PrintDirections[rowSelectdindex] - 1;
                Line1TB = tbInLine1.Text;
                Line1Len = GetLineLen(Line1TB);
                Line2TB = tbInLine2.Text;
                Line2Len = GetLineLen(Line2TB);
            }
            // The counter section runs on every click, including the header case where
            // rowSelectdindex is 0, and then shows slot 0 of the counter arrays. Types other than
            // 1-4 leave the no-counter text and empty boxes.
            tbDispSN.Text = "Нет счётчика";
            tbSN1.Text = "";
            tbSN2.Text = "";
            // Types 1 and 2 store letters as their character codes. Each code is turned back into
            // a one-character string for display.
            if (InputSNTypes[rowSelectdindex] == 1)
            {
                tbDispSN.Text = "Заглавные буквы";
                char[] letter= { Convert.ToChar(InputStartSns[rowSelectdindex]) };
                StringBuilder builder=new StringBuilder();
                builder.Append(letter);
                tbSN1.Text = builder.ToString();
                builder.Clear();
                letter[0] = Convert.ToChar(InputEndSns[rowSelectdindex]);
                builder.Append(letter);
                tbSN2.Text = builder.ToString();
            }
            else if (InputSNTypes[rowSelectdindex] == 2)
            {
                tbDispSN.Text = "Строчные буквы";
                char[] letter = { Convert.ToChar(InputStartSns[rowSelectdindex]) };
                StringBuilder builder = new StringBuilder();
                builder.Append(letter);
                tbSN1.Text = builder.ToString();
                builder.Clear();
                letter[0] = Convert.ToChar(InputEndSns[rowSelectdindex]);
                builder.Append(letter);
                tbSN2.Text = builder.ToString();
            }
            else if (InputSNTypes[rowSelectdindex] == 3)
            {
                tbDispSN.Text = "SEQ 000-999";
                // Type 3 pads to three digits, so 7 shows as 007 and 123 as 123. Type 4 below
                // prints the number as it is.
                tbSN1.Text = InputStartSns[rowSelectdindex].ToString("#000");
                tbSN2.Text = InputEndSns[rowSelectdindex].ToString("#000");
            }
            else if (InputSNTypes[rowSelectdindex] == 4)
            {
                tbDispSN.Text = "SEQ 0-999";
                tbSN1.Text = InputStartSns[rowSelectdindex].ToString();
                tbSN2.Text = InputEndSns[rowSelectdindex].ToString();
            }
        }

        private void cmbDir_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rowSelectdindex > 0)
            {
                if (cmbDir.SelectedIndex == 1)
                {
                    if (Judgeinputcond4Vertival(tbInLine1.Text) == 1)
                    {
                        MessageBox.Show("   Вертикальное направление\r\nприведёт к превышению заданной длины маркера\r\n Исправьте");
                        cmbDir.SelectedIndex = 0;
                        return;
                    }
                    if (tbInLine2.Text.Length > 0)
                    {
                        if (Judgeinputcond4Vertival(tbInLine2.Text) == 1)
                        {
                            MessageBox.Show("   Вертикальное направление\r\nприведёт к превышению заданной длины маркера\r\n Исправьте");
                            cmbDir.SelectedIndex = 0;
                            return;
                        }
                    }
                }
                PrintDirections[rowSelectdindex] = Convert.ToByte(cmbDir.SelectedIndex + 1);
                gridviewdt.Rows[rowSelectdindex - 1][6] = PrintDirections[rowSelectdindex];
                // The display text follows the stored value; a value other than 1 or 2 leaves the
                // cell unchanged.
                if (Convert.ToDecimal(gridviewdt.Rows[rowSelectdindex - 1][6]) == 1)
                    dataGridView1.Rows[rowSelectdindex - 1].Cells[6].Value = "Горизонтальное";
                else if (Convert.ToDecimal(gridviewdt.Rows[rowSelectdindex - 1][6]) == 2)
                    dataGridView1.Rows[rowSelectdindex - 1].Cells[6].Value = "Вертикальное";
            }
        }

        /// <summary>
        /// Stores the decoration mode for the selected row as combo index + 1, so 1 is normal and 2
        /// is underline. The array is written even when the table is empty; the table and grid
        /// cells are updated only when the table has rows.
        /// </summary>
        private void cmbDecorate_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rowSelectdindex > 0)
            {
                DecorateModes[rowSelectdindex] =Convert.ToByte(cmbDecorate.SelectedIndex + 1);
                if (gridviewdt.Rows.Count > 0)
                {
                    gridviewdt.Rows[rowSelectdindex - 1][7] = DecorateModes[rowSelectdindex];
                    if (Convert.ToDecimal(gridviewdt.Rows[rowSelectdindex - 1][7]) == 1)
                        dataGridView1.Rows[rowSelectdindex - 1].Cells[7].Value = "Обычный";
                    else if (Convert.ToDecimal(gridviewdt.Rows[rowSelectdindex - 1][7]) == 2)
                        dataGridView1.Rows[rowSelectdindex - 1].Cells[7].Value = "Подчёркивание";
                }
            }
        }

        /// <summary>
        /// Moves the selection to the first row when the grid has more than one row. Only tbInLine1
        /// is refreshed; unlike a cell click, the other controls keep showing the previously
        /// selected row's settings.
        /// </summary>
        private void btnSegFront_Click(object sender, EventArgs e)
        {
            if (dataGridView1.Rows.Count > 1)
            {
                for (int i = 0; i < dataGridView1.Rows.Count; i++)
                    dataGridView1.Rows[i].Selected = false;
                dataGridView1.Rows[0].Selected = true;
                rowSelectdindex = 1;
                tbInLine1.Text = dataGridView1.Rows[0].Cells[1].Value.ToString();
            }
        }

        /// <summary>
        /// Inserts an empty row above the selected one. Nothing happens when no row is selected or
        /// when rowSelectdindex equals the grid's row count.
        /// </summary>
        private void btnSegInsert_Click(object sender, EventArgs e)
        {
            if (rowSelectdindex != dataGridView1.Rows.Count)
            {
                if (rowSelectdindex > 0)
                {
                    dataGridView1.Rows.Add();
                    gridviewdt.Rows.Add();
                    int count = gridviewdt.Rows.Count;
                    // Rows are shifted down starting from the bottom, so no row is overwritten
                    // before it is copied. Table rows are 0-based and array slots 1-based, hence i
                    // + 1 in the table and i + 2 in the arrays. Example: with 3 rows and row 2
                    // selected, the table grows to 4 rows and i runs 2 then 1, copying table row 2
                    // to 3 and row 1 to 2, and array slots 3 to 4 and 2 to 3.
                    for (int i = count - 2; i >= (rowSelectdindex - 1); i--)
                    {
                        gridviewdt.Rows[i + 1][1] = gridviewdt.Rows[i][1];
                        gridviewdt.Rows[i + 1][2] = gridviewdt.Rows[i][2];
                        gridviewdt.Rows[i + 1][3] = gridviewdt.Rows[i][3];
                        gridviewdt.Rows[i + 1][4] = gridviewdt.Rows[i][4];
                        gridviewdt.Rows[i + 1][5] = gridviewdt.Rows[i][5];
                        gridviewdt.Rows[i + 1][6] = gridviewdt.Rows[i][6];
                        gridviewdt.Rows[i + 1][7] = gridviewdt.Rows[i][7];
                        REPEATNUM[i + 2] = REPEATNUM[i + 1];
                        SegLens[i + 2] = SegLens[i + 1];
                        CharSizes[i + 2] = CharSizes[i + 1];
                        DecorateModes[i + 2] = DecorateModes[i + 1];
                        PrintDirections[i + 2] = PrintDirections[i + 1];
                        InputSNTypes[i + 2] = InputSNTypes[i + 1];
                        InputStartSns[i + 2] = InputStartSns[i + 1];
                        InputEndSns[i + 2] = InputEndSns[i + 1];
                    }
                    // Only the counter settings and the two text columns are cleared in the freed
                    // slot. Repeat, length, size, decoration and direction stay as copied, so the
                    // new row takes the selected row's attributes.
                    InputSNTypes[rowSelectdindex] = 0;
                    InputStartSns[rowSelectdindex] = 0;
                    InputEndSns[rowSelectdindex] = 0;
                    tbSN1.Text = "";
                    tbSN2.Text = "";
                    gridviewdt.Rows[rowSelectdindex - 1][1] = "";
                    gridviewdt.Rows[rowSelectdindex - 1][2] = "";
                    // Column 0 is renumbered from 1 to count for every row. The rows from the
                    // insertion point to the end are then redrawn from the table.
                    for (int j = 0; j < count; j++)
                    {
                        gridviewdt.Rows[j][0] = (j + 1).ToString();
                    }
                    for (int k = rowSelectdindex - 1; k < count; k++)
                    {
                        DisplayOneRow(k);
                    }
                    dataGridView1.Rows[rowSelectdindex - 1].Selected = true;
                    tbInLine1.Text = "";
                }
            }
        }

        /// <summary>
        /// Resets the job settings to their defaults, clears the counter type in slots 0 to 4999,
        /// and starts a new first line after getLineParas(0).
        /// </summary>
        private void ClrInterface()
        {
            Array.Clear(InputSNTypes, 0, 5000);
            nUDStart.Value = 1;
            nUDEnd.Value = 1;
            cbCursorPrint.Checked = false;
            nUDCopy.Value = 1;
            tbRepeat.Value = 1;
            cmbFont2.SelectedIndex = 0;
            // The font is reset before the material and the job counts as empty, so the material
            // check runs against the new font alone.
            cmbFont.SelectedIndex = 4;
            LastRow = 0;
            cmbMaterial.SelectedIndex = 1;
            cmbCut.SelectedIndex = 0;
            cmbDensity.SelectedIndex = 3;
            cmbFontGap.Value = 8;
            cbAutoSeg.Checked = false;
            tbSegLen.Text = "25";
            cmbDir.SelectedIndex = 0;
            cmbDecorate.SelectedIndex = 0;
            cmbArrange.SelectedIndex = 0;
            tbSN1.Text = "";
            tbSN2.Text = "";
            openFileName = "";
            tbInLine1.Text = "";
            tbInLine2.Text = "";
            getLineParas(0);
            NewFirstLine();
        }

        /// <summary>
        /// Sets the same control defaults as ClrInterface but leaves LastRow as it is, so the
        /// material reset still checks the committed rows. It does not call getLineParas or
        /// NewFirstLine.
        /// </summary>
        private void ClrInterface2()
        {
            Array.Clear(InputSNTypes, 0, 5000);
            nUDStart.Value = 1;
            nUDEnd.Value = 1;
            cbCursorPrint.Checked = false;
            nUDCopy.Value = 1;
            tbRepeat.Value = 1;
            cmbFont2.SelectedIndex = 0;
            cmbFont.SelectedIndex = 4;
            cmbMaterial.SelectedIndex = 1;
            cmbCut.SelectedIndex = 0;
            cmbDensity.SelectedIndex = 3;
            cmbFontGap.Value = 8;
            cbAutoSeg.Checked = false;
            tbSegLen.Text = "25";
            cmbDir.SelectedIndex = 0;
            cmbDecorate.SelectedIndex = 0;
            cmbArrange.SelectedIndex = 0;
            tbSN1.Text = "";
            tbSN2.Text = "";
            openFileName = "";
            tbInLine1.Text = "";
            tbInLine2.Text = "";
        }

        /// <summary>
        /// Starts a new job, asking first only when the grid holds more than one row. Yes deletes
        /// the open file and saves again, clearing only if the save succeeds; with no file name,
        /// File.Exists is false and btnSaveFile shows a Save dialog, where Cancel keeps the job. No
        /// clears without saving, and Cancel does nothing.
        /// </summary>
        private void btnNew_Click(object sender, EventArgs e)
        {
            if (dataGridView1.Rows.Count > 1)
            {
                DialogResult dialogResult = MessageBox.Show(this, "Файл изменён, сохранить его?", "Tips", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                switch (dialogResult)
                {
                    case DialogResult.Yes:
                        if (File.Exists(openFileName))
                        {
                            File.Delete(openFileName);
                        }
                        if (btnSaveFile(openFileName))
                        {
                            gridviewdt.Rows.Clear();
                            dataGridView1.Rows.Clear();
                            rowSelectdindex = 1;
                            tbDispSN.Text = "Нет счётчика";
                            tbSN1.Text = "";
                            tbSN2.Text = "";
                            openFileName = "";
                            tbInLine1.Text = "";
                            tbInLine2.Text = "";
                            // NewFirstLine runs here and again inside ClrInterface.
                            NewFirstLine();
                            ClrInterface();
                        }
                        break;
                    case DialogResult.No:
                        gridviewdt.Rows.Clear();
                        dataGridView1.Rows.Clear();
                        rowSelectdindex = 1;
                        tbDispSN.Text = "Нет счётчика";
                        tbSN1.Text = "";
                        tbSN2.Text = "";
                        openFileName = "";
                        tbInLine1.Text = "";
                        tbInLine2.Text = "";
                        NewFirstLine();
                        ClrInterface();
                        break;
                    case DialogResult.Cancel:
                        break;
                }
            }
        }

        /// <summary>
        /// Inserts the string chosen in SpecialCharFrm at the caret of tbInLine1 and moves the
        /// caret just past it; a caret at 3 and a two-character sign leave the caret at 5. The
        /// dialog is disposed whether or not OK was pressed.
        /// </summary>
        private void btnSigns_Click(object sender, EventArgs e)
        {
            SpecialCharFrm frm = new SpecialCharFrm();
            if (frm.ShowDialog() == DialogResult.OK)
            {
                string SpecialChar = frm.SpecialChar;
                int pos = tbInLine1.SelectionStart;
                tbInLine1.Text = tbInLine1.Text.Insert(pos, SpecialChar);
                tbInLine1.SelectionStart = pos + SpecialChar.Length;
                tbInLine1.Focus();
            }
            frm.Dispose();
        }

        /// <summary>
        /// Writes the job as a sectioned text file. A 'Text' header comes first, with one line per
        /// row joining the two text columns by a comma. Then come 'SegAttr' with repeat, length,
        /// size, decoration and direction per row, 'SNAttr' with counter type, start and end, one
        /// 'FileAttr' line of job settings, and 'FileEND'. The parameter hides the field of the
        /// same name: an empty name opens a Save dialog whose choice is stored in the field, and
        /// cancelling returns false.
        /// </summary>
        private bool btnSaveFile(string openFileName)
        {
            string readstr = "";
            string str;
            int rows = gridviewdt.Rows.Count;
            Stream myStream = null;
            if (openFileName == "")
            {
                SaveFileDialog sFile = new SaveFileDialog();
                sFile.Filter = "*.pde|*.pde";
                sFile.FilterIndex = 0;
                sFile.RestoreDirectory = true;
                sFile.CreatePrompt = true;
                sFile.FileName = null;
                sFile.Title = "Сохранить";
                if (sFile.ShowDialog() == DialogResult.OK)
                {
                    // The form keeps the chosen name, so later saves skip the dialog.
                    this.openFileName = sFile.FileName;
                    myStream = sFile.OpenFile();
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // FileMode.Create replaces any existing file with this name.
                myStream = new FileStream(openFileName, FileMode.Create);
            }
            StreamWriter sWriter = new StreamWriter(myStream, Encoding.GetEncoding(0));         
            sWriter.WriteLine("Text");
            for (int i = 0; i < rows; i++)
            {
                for (int j = 1; j < 3; j++)
                {
                    if (j == 2)
                        readstr = readstr+ ",";
                    str = gridviewdt.Rows[i][j].ToString();
                    // Line breaks inside a cell are removed so each row stays on one file line:
                    // 'AB\nC' is written as 'ABC'. Only '\n' characters are removed.
                    while (str.Contains("\n"))
                    {
                        int SegEnterPos = str.IndexOf('\n');
                        if (SegEnterPos > -1)
                            str=str.Remove(SegEnterPos, 1);
                    }
                    readstr = readstr + str;
                }
                sWriter.WriteLine(readstr);
                readstr = "";
            }
            sWriter.WriteLine("SegAttr");
            // The attribute sections run from 1 to rows because the arrays are 1-based, matching
            // table rows 0 to rows-1.
            for (int i = 1; i <= rows; i++)
            {
                sWriter.WriteLine(REPEATNUM[i].ToString() + "," + SegLens[i].ToString() + "," + CharSizes[i].ToString() + "," + DecorateModes[i].ToString() + "," + PrintDirections[i].ToString() );
            }
            sWriter.WriteLine("SNAttr");
            for (int i = 1; i <= rows; i++)
            {
                sWriter.WriteLine(InputSNTypes[i].ToString() + "," + InputStartSns[i].ToString() + "," + InputEndSns[i].ToString());
            }            
            sWriter.WriteLine("FileAttr");            
            sWriter.WriteLine(cmbMaterial.SelectedIndex.ToString() + "," + HalfCutMode.ToString() + "," + ArrangeMode.ToString() + "," + CharGap.ToString() + "," + Density.ToString() + "," + FontOption.ToString() + "," + SizeRatio.ToString());
            sWriter.WriteLine("FileEND");                 
            sWriter.Close();
            myStream.Close();
            return true;
        }

        /// <summary>
        /// Save As: passing an empty name always shows the Save dialog, even when a file is already
        /// open.
        /// </summary>
        private void btnSaveNew_Click(object sender, EventArgs e)
        {
            int rows = gridviewdt.Rows.Count;
            if (rows == 0)
            {
                MessageBox.Show("Нет файлов для сохранения", "Советы", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
                btnSaveFile("");
        }

        /// <summary>
        /// Polls the serial connection while MessageBoxBZ is not 1 and isPrinting is 0.
        /// ConnectCount grows by one each tick, and a connected state is dropped once the count
        /// exceeds 3, so ConnectBZ stays 1 only while ConnectCount is kept at 3 or below.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (MessageBoxBZ != 1)
            {
                if (isPrinting == 0)
                {
                    if (SerialPort.GetPortNames().Length == 0)
                    {
                        comboBox1.Text = "";
                        ConnectBZ = 0;
                        ComN = 0;
                    }
                    ConnectCount++;
                    if (ConnectCount > 3)
                    {
                        if (ConnectBZ == 1)
                        {
                            ComN = 0;
                            ConnectBZ = 0;
                        }
                    }
                    // Any exception in this block, such as a failed open or write or a missing
                    // con1.png, is swallowed, and the next tick tries again.
                    try
                    {
                        if (ConnectBZ == 0)
                        {
                            // When disconnected, pending input is discarded and the port is closed
                            // before AutoOpenSerial below tries the next port.
                            if (serialPort1.IsOpen)
                            {
                                serialPort1.DiscardInBuffer();
                                serialPort1.Close();
                            }
                            DispCommError();
                        }
                        else if (ConnectBZ == 1)
                        {
                            // The previous button image is disposed before it is replaced, since a
                            // new image is loaded from file on every connected tick.
                            if (btnConn.Image != null) btnConn.Image.Dispose();
                            btnConn.Image = System.Drawing.Image.FromFile("con1.png");
                            btnConn.Text = "Выкл. USB";
                            DispCommNormal();
                        }
                        if (ConnectBZ == 0)
                            AutoOpenSerial();
                        // Each tick sends the first 5 bytes of Tx2USBOpen on an open port.
                        if (serialPort1.IsOpen)
                        {
                            serialPort1.Write(Tx2USBOpen, 0, 5);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Tries at most one port per call, cycling through SerialPort.GetPortNames() with ComN.
        /// With two ports, successive calls try port 0, then port 1, then reset ComN to 0 without
        /// trying a port, then try port 0 again.
        /// </summary>
        private void AutoOpenSerial()
        {
            if (SerialPort.GetPortNames().Length == 0)
            {
                comboBox1.Text = "";
            }
            else if (!serialPort1.IsOpen)
            {
                comboBox1.Items.Clear();
                foreach (string Com in SerialPort.GetPortNames())
                {
                    comboBox1.Items.Add(Com);
                }
                if (ComN == SerialPort.GetPortNames().Length)
                {
                    ComN = 0;
                }
                else
                {
                    try
                    {
                        // If ports have gone away so that ComN is past the end, the index throws
                        // and the catch below swallows it.
                        serialPort1.PortName = SerialPort.GetPortNames()[ComN];
                        ComN++;
                        if (ComN > SerialPort.GetPortNames().Length)
                            ComN = 0;
                        // The port settings are parsed from the combo texts; a text that does not
                        // parse also ends in the catch.
                        serialPort1.BaudRate = Convert.ToInt32(comboBox2.Text);
                        serialPort1.Parity = (Parity)Enum.Parse(typeof(Parity), comboBox3.Text);
                        serialPort1.DataBits = int.Parse(comboBox4.Text);
                        serialPort1.StopBits = (StopBits)Enum.Parse(typeof(StopBits), comboBox5.Text);
                        serialPort1.Encoding = Encoding.GetEncoding("Gb2312");
                        serialPort1.DtrEnable = true;
                        serialPort1.Open();
                    }
                    catch (Exception)
                    {
                    }
                    // These lines run whether or not the port opened.
                    comboBox1.Enabled = false;
                    comboBox2.Enabled = false;
                    comboBox3.Enabled = false;
                    comboBox4.Enabled = false;
                    comboBox5.Enabled = false;
                    button1.Text = "Закрыть последовательный порт";
                }
            }
        }

        private void tbInLine2_Click(object sender, EventArgs e)
        {
            if (tbInLine1.Text == "")
            {
                System.Windows.Forms.MessageBox.Show("Введите сначала данне в первую строку!");
                tbInLine1.Focus();
            }
            else
            {
                if (Disp_TwoLineError1() == -1)
                    return;
                if (Disp_TwoLineError2() == -1)
                    return;
                btnUpper.Enabled = false;
                btnLower.Enabled = false;
                btnSN.Enabled = true;
                btnSigns.Enabled = true;
            }
        }

        /// <summary>
        /// After confirmation, copies the selected row's segment length to every later row, from
        /// slot rowSelectdindex+1 up to the table's row count; with 5 rows and row 2 selected, rows
        /// 3 to 5 change. Only the array is updated; unlike toolStripMenuItem4_Click, the grid
        /// cells are not redrawn.
        /// </summary>
        private void button21_Click(object sender, EventArgs e)
        {
            if (DialogResult.Yes == MessageBox.Show("Изменить длину для всех маркеров после текущего?", "Внимание", MessageBoxButtons.YesNo))
            {
                if (rowSelectdindex > 0)
                {
                    for (int i = rowSelectdindex + 1; i <= gridviewdt.Rows.Count; i++)
                    {
                        SegLens[i] = SegLens[rowSelectdindex];
                    }
                }
            }
        }

        /// <summary>
        /// Same copy-forward as button21_Click, applied to the repeat count; the array is updated
        /// and the grid is not.
        /// </summary>
        private void btnModifyRepeat_Click(object sender, EventArgs e)
        {
            if (DialogResult.Yes == MessageBox.Show("Изменить количество повторов для всех маркеров после текущего?", "Внимание", MessageBoxButtons.YesNo))
            {
                if (rowSelectdindex > 0)
                {
                    for (int i = rowSelectdindex + 1; i <= gridviewdt.Rows.Count; i++)
                    {
                        REPEATNUM[i] = REPEATNUM[rowSelectdindex];
                    }
                }
            }
        }

        /// <summary>
        /// Same copy-forward, applied to the character-size code.
        /// </summary>
        private void btnModifyCharsize_Click(object sender, EventArgs e)
        {
            if (DialogResult.Yes == MessageBox.Show("Изменить размер шрифта для всех маркеров после текущего?", "Внимание", MessageBoxButtons.YesNo))
            {
                if (rowSelectdindex > 0)
                {
                    for (int i = rowSelectdindex + 1; i <= gridviewdt.Rows.Count; i++)
                    {
                        CharSizes[i] = CharSizes[rowSelectdindex];
                    }
                }
            }
        }

        /// <summary>
        /// Same copy-forward, applied to the print direction.
        /// </summary>
        private void btnModifyDir_Click(object sender, EventArgs e)
        {
            if (DialogResult.Yes == MessageBox.Show("Изменить направление печати для всех маркеров после текущего?", "Внимание", MessageBoxButtons.YesNo))
            {
                if (rowSelectdindex > 0)
                {
                    for (int i = rowSelectdindex + 1; i <= gridviewdt.Rows.Count; i++)
                    {
                        PrintDirections[i] = PrintDirections[rowSelectdindex];
                    }
                }
            }
        }

        /// <summary>
        /// Same copy-forward, applied to the decoration mode.
        /// </summary>
        private void btnModifyDecorate_Click(object sender, EventArgs e)
        {
            if (DialogResult.Yes == MessageBox.Show("Изменить параметры подчёркивания для всех маркеров после текущего?", "Внимание", MessageBoxButtons.YesNo))
            {
                if (rowSelectdindex > 0)
                {
                    for (int i = rowSelectdindex + 1; i <= gridviewdt.Rows.Count; i++)
                    {
                        DecorateModes[i] = DecorateModes[rowSelectdindex];
                    }
                }
            }
        }

        /// <summary>
        /// Selects the last data row, at grid index Count - 2, which is 1-based row Count - 1,
        /// since the grid's final row is not used as data here. With 4 grid rows, index 2 is
        /// selected and rowSelectdindex becomes 3. Only tbInLine1 is refreshed.
        /// </summary>
        private void btnSegEnd_Click(object sender, EventArgs e)
        {
            if (dataGridView1.Rows.Count > 1)
            {
                for (int i = 0; i < dataGridView1.Rows.Count; i++)
                    dataGridView1.Rows[i].Selected = false;
                dataGridView1.Rows[dataGridView1.Rows.Count - 2].Selected = true;
                rowSelectdindex = dataGridView1.Rows.Count - 1;
                tbInLine1.Text = dataGridView1.Rows[dataGridView1.Rows.Count - 2].Cells[1].Value.ToString();
            }
        }

        /// <summary>
        /// Accepts repeat counts from 1 to 200. An empty or out-of-range value restores
        /// RepeatNumTB, the last accepted text, and keeps focus in the box. An accepted value fits
        /// in a byte and is stored for the selected row, or in slot 0 when rowSelectdindex is 0.
        /// </summary>
        private void tbRepeat_Leave(object sender, EventArgs e)
        {
            if (tbRepeat.Text == "")
            {
                System.Windows.Forms.MessageBox.Show("Диапазон 1-200");
                tbRepeat.Text = RepeatNumTB;
                tbRepeat.Focus();
            }
            else if (System.Convert.ToInt16(tbRepeat.Text) > 200 || System.Convert.ToInt16(tbRepeat.Text) <= 0)
            {
                System.Windows.Forms.MessageBox.Show("Диапазон 1-200");
                tbRepeat.Text = RepeatNumTB;
                tbRepeat.Focus();
            }
            else
            {
                RepeatNumTB = tbRepeat.Text;
                if (rowSelectdindex > -1)
                {
                    REPEATNUM[rowSelectdindex] = System.Convert.ToByte(tbRepeat.Text);
                }
            }
        }

        /// <summary>
        /// Toggles bold on the grid's default cell font and on tbInLine1, both set to 15 pt in the
        /// family named by cmbFont2. BlackBZ records which state is shown.
        /// </summary>
        private void btnBlack_Click(object sender, EventArgs e)
        {
            System.Drawing.Font font=new Font(cmbFont2.Text, 15F);
            System.Drawing.Font fontNew;
            if (!BlackBZ)
            {
                fontNew = new Font(font, font.Style | FontStyle.Bold);
                dataGridView1.DefaultCellStyle.Font = fontNew;
                tbInLine1.Font = fontNew;
                BlackBZ = true;
            }
            else
            {
                fontNew = new Font(font, font.Style);
                tbInLine1.Font = fontNew;
                dataGridView1.DefaultCellStyle.Font = fontNew;
                BlackBZ = false;
            }
        }

        private void contextMenuStrip1_MouseClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Opens a job file, first asking whether to save when a file name is set; unlike
        /// btnNew_Click, the prompt depends on openFileName and not on the row count. Yes saves
        /// under that name and opens only if the save succeeds, No discards the job and opens, and
        /// Cancel does nothing.
        /// </summary>
        private void btnOpen_Click(object sender, EventArgs e)
        {
            if (openFileName != "")
            {
                System.Windows.Forms.DialogResult dialogResult = System.Windows.Forms.MessageBox.Show(this, "Файл сейчас открыт, сохранить его?", "Советы", System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Exclamation);
                switch (dialogResult)
                {
                    case System.Windows.Forms.DialogResult.Yes:
                        if (System.IO.File.Exists(openFileName))
                        {
                            System.IO.File.Delete(openFileName);
                        }
                        if (btnSaveFile(openFileName))
                        {
                            gridviewdt.Rows.Clear();
                            dataGridView1.Rows.Clear();
                            rowSelectdindex = 1;
                            tbDispSN.Text = "Нет счётчика";
                            tbSN1.Text = "";
                            tbSN2.Text = "";
                            openFileName = "";
                            tbInLine1.Text = "";
                            tbInLine2.Text = "";
                            NewFirstLine();
                            OpenFiles();
                        }
                        break;
                    case System.Windows.Forms.DialogResult.No:
                        gridviewdt.Rows.Clear();
                        dataGridView1.Rows.Clear();
                        rowSelectdindex = 1;
                        tbDispSN.Text = "Нет счётчика";
                        tbSN1.Text = "";
                        tbSN2.Text = "";
                        openFileName = "";
                        tbInLine1.Text = "";
                        tbInLine2.Text = "";
                        NewFirstLine();
                        OpenFiles();
                        break;
                    case System.Windows.Forms.DialogResult.Cancel:
                        break;
                }
            }
            else
            {
                OpenFiles();
            }
        }

        /// <summary>
        /// Converts PrintStart and PrintEnd from row numbers into label numbers. A row with a
        /// counter (type above 0) gives End - Start + 1 labels, and any other row gives one label.
        /// Example: row 1 plain, row 2 counting 5 to 9, row 3 plain, range rows 2-3: the running
        /// sums are 1, 6, 7, so the start becomes 6 - 5 + 1 = 2 and the end becomes 7.
        /// </summary>
        private void CaluPrintScope()
        {
            ushort i;
            ushort printRangeStarSel = PrintStart;
            ushort printRangeEndSel = PrintEnd;
            int rowlabels = 0;
            // A reversed range is left unchanged. A start or end beyond LastRow is never reached
            // by the loop and keeps its row number.
            if (PrintEnd >= PrintStart)
            {
                int labelsum = 0;
                for (i = 1; i <= LastRow; i++)
                {
                    if (InputSNTypes[i] > 0)
                    {
                        rowlabels = (InputEndSns[i] - InputStartSns[i]) + 1;
                        labelsum += rowlabels;
                    }
                    else
                    {
                        rowlabels = 1;
                        labelsum++;
                    }
                    if (i == PrintStart)
                    {
                        // Row 1 always starts at label 1, which already equals PrintStart.
                        if (PrintStart > 1)
                            printRangeStarSel = (ushort)(labelsum - rowlabels + 1);
                    }
                    if (i == PrintEnd)
                    {
                        printRangeEndSel = (ushort)labelsum;
                        break;
                    }
                }
                PrintStart = printRangeStarSel;
                PrintEnd = printRangeEndSel;
            }
        }

        /// <summary>
        /// Copies the selected row's segment length forward like button21_Click, and also writes
        /// table column 3 and the grid cell, which shows the automatic text for 0.
        /// </summary>
        private void toolStripMenuItem4_Click(object sender, EventArgs e)
        {
            if (DialogResult.Yes == MessageBox.Show("Изменить длину для всех маркеров после текущего?", "Внимание", MessageBoxButtons.YesNo))
            {
                if (rowSelectdindex > 0)
                {
                    for (int i = rowSelectdindex + 1; i <= gridviewdt.Rows.Count; i++)
                    {
                        SegLens[i] = SegLens[rowSelectdindex];
                        gridviewdt.Rows[i - 1][3] = SegLens[i];
                        if (Convert.ToDecimal(gridviewdt.Rows[i - 1][3]) == 0)
                            dataGridView1.Rows[i - 1].Cells[3].Value = "Автоматическая";
                        else
                            dataGridView1.Rows[i - 1].Cells[3].Value = gridviewdt.Rows[i - 1][3].ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Copies the repeat count forward and also updates table column 4 and grid cell 4 for each
        /// later row.
        /// </summary>
        private void ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (DialogResult.Yes == MessageBox.Show("Изменить количество повторов для всех маркеров после текущего?", "Внимание", MessageBoxButtons.YesNo))
            {
                if (rowSelectdindex > 0)
                {
                    for (int i = rowSelectdindex + 1; i <= gridviewdt.Rows.Count; i++)
                    {
                        REPEATNUM[i] = REPEATNUM[rowSelectdindex];
                        gridviewdt.Rows[i - 1][4] = REPEATNUM[i];
                        dataGridView1.Rows[i - 1].Cells[4].Value = gridviewdt.Rows[i - 1][4].ToString();
                    }
                }
            }
        }
    }
}
