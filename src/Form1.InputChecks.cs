/*
 * Checks whether text typed into the two marker input boxes still fits the selected row's segment,
 * then commits accepted text into the gridviewdt table and dataGridView1. Key handlers pass each
 * key to judgeinputcond. For horizontal rows it measures glyph widths through judgeLineChars; for
 * vertical rows it compares the GetCharsNum unit count with the capacity from CalCharsInVSeg4Line.
 * Line1TB and Line2TB hold the last accepted text so a rejected key can restore it. Enter calls
 * ConfirmInputContent, which either appends a new row or rewrites the row at rowSelectdindex, and
 * a static handler reports unhandled UI-thread exceptions.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Threading;


namespace COM_A
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Sums glyph widths from startpos up to endpos and counts characters for the gaps between
        /// them. It returns 1 when the total fits the segment, and 0 when it does not or when
        /// SizeRatio is not 1, 2 or 3. The font size is read from CharSizes[line], while the
        /// serial-number settings are read at rowSelectdindex.
        /// </summary>
        private byte judgeLineChars2(string content, byte seglen, byte startpos, byte endpos, int line)
        {
            int endsn;
            byte i, letter;
            byte sntype;
            byte hasscript = 0;
            int count = 0, width = 0;
            // Size 65 is measured as size 49, so it uses the first fontsizes entry and the first
            // CH_HXZX row.
            byte charsize = CharSizes[line] == 65 ? (byte)49 : CharSizes[line];          
            
            for (i = startpos; i < endpos; i++)
            {
                // A NUL ends the scan early. A script marker (8598 or 8601, the same codes as
                // 0x2196 and 0x2199) adds no width or count itself; it sets hasscript so that the
                // next ordinary character is measured at a smaller size.
                if (content[i] == 0) break;              
                else if (content[i] == 8598 || content[i] == 8601) //识别"←"或"←"
                    hasscript = 1;
                else if (content[i] == 8470) //识别"№"
                {
                    count++;// 执行序列号反走：结果处理：去除序列号反走中各字符非序列位所占用的打印矩阵
                    // The № digits depend on the serial type. For type 4, an InputEndSns below 10
                    // adds one digit width, below 100 adds two widths and one extra gap, and below
                    // 1000 adds three widths and two gaps; 1000 or more adds nothing beyond the
                    // marker's own count. Type 3 always takes three digit widths, and types 5 and
                    // 6 take the width of letter 119.
                    sntype = (byte)InputSNTypes[rowSelectdindex];
                    if (sntype == 0x0004)
                    {
                        endsn = InputEndSns[rowSelectdindex];
                        if (endsn < 10)
                        {
                            width += getLetterWidth(FontOption, charsize, (byte)'0');
                        }
                        else if (endsn < 100)
                        {
                            width += 2 * getLetterWidth(FontOption, charsize, 48);
                            count++;
                        }
                        else if (endsn < 1000)
                        {
                            width += 3 * getLetterWidth(FontOption, charsize, 48);
                            count += 2;
                        }
                    }
                    else if (sntype == 0x0003)
                    {
                        width += 3 * getLetterWidth(FontOption, charsize, 48);
                        count += 2;
                    }
                    else if (sntype == 0x0005 || sntype == 0x0006)
                    {
                        width += getLetterWidth(FontOption, charsize, 119);
                    }
                } else if (content[i] == 128) //识别 浣
                {
                    // The 128 marker (0x80) takes its width from column 0 of CH_HXZX at row
                    // charsize - 0x31.
                    count++;
                    //执行中文反走
                    width += CH_HXZX[charsize - 0x31, 0];
                }else
                {
                    // letter keeps only the low 8 bits of the char. After a script marker the
                    // letter is measured at size 0x31 when charsize is below 0x34 and at 0x33
                    // otherwise. hasscript is then cleared, so only that one letter is affected.
                    letter = (byte)content[i];
                    count++;
                    if (hasscript == 1)
                    {
                        if (charsize < 0x34)  //123
                            width += getLetterWidth(FontOption, 0x31, letter);   //反走  执行UTF-8字节长度>=3的双向反走（尤其是欧洲文字）
                        else//456
                            width += getLetterWidth(FontOption, 0x33, letter);   //反走  执行UTF-8字节长度>=3的双向反走（尤其是欧洲文字）
                        hasscript = 0;
                    }
                    else
                        width += getLetterWidth(FontOption, charsize, letter);
                    
                }
            }

            // charsize is reused to hold the font height from fontsizes. The clearance subtracted
            // from the segment is that height, but never less than 0x39 (57).
            charsize = fontsizes[charsize - 0x31];
            var charinterval = charsize >= 0x39 ? charsize : 0x39;

            if (SizeRatio == 1)
            {
                // The row fits when total width plus gaps stays below seglen/COEF minus the
                // interval. Example: seglen 50 and interval 57 give 602.4 - 57 ≈ 545.4. Ten
                // characters of width 40 with CharGap 5 need 445, so they fit.
                if ((width + (count - 1) * CharGap) < (seglen / COEF - charinterval))
                    return 1;
                else
                    return 0;
            }
            else if (SizeRatio == 2)
            {
                // SizeRatio 2 scales the run by 0.75 and SizeRatio 3 by 0.5 before the same
                // comparison. A run of 600 against a 545.4 limit fails at ratio 1 but fits at
                // ratio 2 (450).
                if (((width + (count - 1) * CharGap) * 0.75) < (seglen / COEF - charinterval))
                    return 1;
                else
                    return 0;
            }
            else if (SizeRatio == 3)
            {
                if (((width + (count - 1) * CharGap) * 0.5) < (seglen / COEF - charinterval))
                    return 1;
                else
                    return 0;
            }
            else
                return 0;
        }

        private void ConfirmInputContent()
        {
            string line1content = tbInLine1.Text;
            string line2content = tbInLine2.Text;
            if (rowSelectdindex == dataGridView1.Rows.Count)             //判断的依据是表格中的行总数是否等于当前的编辑行
            {
                if (line1content.Trim() != "")
                {
                    int rowcount = gridviewdt.Rows.Count;                   //获取表格的行总数
                    // The grid gets its row here and the table gets its new DataRow below. The
                    // loop further down then calls DisplayOneRow for each numbered table row.
                    dataGridView1.Rows.Add();                         //表格新增一行

                    gridviewdt.Rows[rowSelectdindex - 1][1] = line1content;      //更新到表格
                    gridviewdt.Rows[rowSelectdindex - 1][2] = line2content;      //更新到表格

                    DataRow newtr = gridviewdt.NewRow();
                    gridviewdt.Rows.Add(newtr);                    //表格的数据源新增一行
                    // rowcount is read again after the append, so it includes the new row and
                    // serves as its 1-based number. With 5 table rows before, the new row is
                    // numbered 6 and its defaults come from index 6 of the parameter arrays.
                    rowcount = gridviewdt.Rows.Count;

                    // Above 18 rows the grid scrolls so that the last row is the first one
                    // displayed.
                    if (rowcount > 18)
                        dataGridView1.FirstDisplayedScrollingRowIndex = rowcount - 1;

                         //计算列表框的滚动条的最底端行数，使列表框自动滚到最底端

                    getLineParas(rowcount);        //紧随首次触发全局变量的地方，用于在表格的数据源显示区使用

                    // These defaults are read after getLineParas(rowcount) has run for the same
                    // index.
                    newtr[0] = rowcount;
                    newtr[1] = "";
                    newtr[2] = "";
                    newtr[3] = SegLens[rowcount];
                    newtr[4] = REPEATNUM[rowcount];
                    newtr[5] = CharSizes[rowcount];
                    newtr[6] = PrintDirections[rowcount];
                    newtr[7] = DecorateModes[rowcount];

                    // Stops at the first table row whose number cell is empty, so rows after such
                    // a gap are not redisplayed.
                    for (int i = 0; i < rowcount; i++)//将表格的数据源显示在表格中
                    {
                        if (gridviewdt.Rows[i][0].ToString() == "")
                        {
                            break;
                        }
                        else
                            DisplayOneRow(i);
                    }
                    // Every selection is cleared before the row at rowcount - 1 is selected, so
                    // just that one row ends up selected.
                    for (int j = 0; j < dataGridView1.Rows.Count; j++)//再刷新处理
                    {
                        dataGridView1.Rows[j].Selected = false;
                    }
                    dataGridView1.Rows[rowcount -1].Selected = true;//让已编辑的行选中
                    // rowSelectdindex again equals the grid row count, which keeps the next Enter
                    // on the append branch.
                    rowSelectdindex = dataGridView1.Rows.Count; //更新当前编辑的行的index，现为最大值

                    //清除界面上的文本，以备下次录入新的内容
                    this.tbInLine1.Text = "";
                    this.tbInLine2.Text = "";
                    // LastRow, the length counters and the serial-number inputs are reset so the
                    // next row starts without the previous row's counter, and tbDispSN shows the
                    // no-counter text.
                    LastRow = (UInt16)gridviewdt.Rows.Count;
                    Line1Len = 0;
                    InputSNType = 0;
                    InputStartSn = 0;
                    InputEndSn = 0;
                    this.tbDispSN.Text = "Нет счётчика";
                    this.tbSN1.Text = "";
                    this.tbSN2.Text = "";
                }
            }
            else
            {
                // This branch does not call DisplayOneRow, so the table cell and the grid cell are
                // each set directly.
                gridviewdt.Rows[rowSelectdindex - 1][1] = line1content;      //更新到表格
                dataGridView1.Rows[rowSelectdindex - 1].Cells[1].Value = line1content;
                gridviewdt.Rows[rowSelectdindex - 1][2] = line2content;      //更新到表格
                dataGridView1.Rows[rowSelectdindex - 1].Cells[2].Value = line2content;
            }
        }

        /// <summary>
        /// Once the grid holds 250 rows, counting the blank entry row, a message is shown and
        /// judgeinputchars is skipped for this key.
        /// </summary>
        private void tbInLine1_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (dataGridView1.Rows.Count >= 250)
                MessageBox.Show("Максимальное количество маркеров 249 превышено", "Советы");
            else
                judgeinputchars(e);
        }

        private void judgeinputchars(KeyPressEventArgs e)
        {
            string content = tbInLine1.Text;
         
            if (e.KeyChar == '\r')
            {
                if (judgeinputcond('\0', 0, tbInLine1.Text) == 1)
                    DispTipsInContextPage(1);
                else
                { ConfirmInputContent(); }
            }
            else if (e.KeyChar == '\b')
            {
                if (content.Length > 0)
                {
                    // The shadow copy drops the last character of the current text.
                    content = content.Substring(0, content.Length - 1);
                    Line1TB = content;
                    Line1Len = GetLineLen(Line1TB);
                }
            }
            else
            {
                if (judgeinputcond(e.KeyChar, 0, tbInLine1.Text) == 1)//tbInLine1.Text:原来的内容，Convert.ToChar(e.KeyChar):下一个键入的字符，在这里判断是否符合要求
                {
                    DispTipsInContextPage(1);//提示超限，无法继续输入
                    e.Handled = true;
                    // For KeyChar 0x16 and for codes 1000 and above the box text is left as is,
                    // and only e.Handled blocks the key.
                    if (e.KeyChar != 0x16 && e.KeyChar < 1000)
                    {
                        tbInLine1.Text = Line1TB;                                   //还原到前一个符合要求的内容
                        tbInLine1.SelectionStart = Line1TB.Length;
                    }
                }
                else
                {
                    // On success Line1TB becomes the old text with the key appended at the end,
                    // whatever the caret position.
                    Line1TB = tbInLine1.Text + e.KeyChar;//当字符没达到超限时，可记下变化后的文本
                }

                Line1Len = GetLineLen(Line1TB);//一旦获取了新刷新了的Line1TB文本，计算欲加入的字符数
            }
        }

        /// <summary>
        /// Runs the same check as judgeinputchars for a single char without a key event. It returns
        /// false at the 250-row limit or on overflow, and true after storing the grown text in
        /// Line1TB. Line1Len is not updated here.
        /// </summary>
        private bool judgeinputchars2(char KeyChar)
        {
            if (dataGridView1.Rows.Count >= 250)
            {
                MessageBox.Show("Максимальное количество маркеров 249 превышено", "Советы");
                return false;
            }

            if (judgeinputcond(KeyChar, 0, tbInLine1.Text) == 1)//tbInLine1.Text:原来的内容，Convert.ToChar(e.KeyChar):下一个键入的字符，在这里判断是否符合要求
            {
                DispTipsInContextPage(1);//提示超限，无法继续输入
                return false;
            }
            else
            {
                Line1TB = tbInLine1.Text + KeyChar;//当字符没达到超限时，可记下变化后的文本
                return true;
            }
        }

        private void tbInLine2_KeyPress(object sender, KeyPressEventArgs e)
        {
            string content1 = tbInLine1.Text;

            byte charsize = CharSizes[rowSelectdindex];

            if (e.KeyChar == '\r')
            {
                if ((Material == 0x31 && MaterialSize == 0x31) || (Material == 0x31 && MaterialSize == 0x32))
                {
                    MessageBox.Show("Этот материал не позволяет печатать в 2 строки!");
                    this.tbInLine2.Text = "";
                }
                else if (((Material == 0x31 && MaterialSize == 0x33) && charsize > 0x34) || ((Material == 0x32 && MaterialSize == 0x31) && charsize > 0x32)
                      || ((Material == 0x32 && MaterialSize == 0x32) && charsize > 0x34) ||((Material == 0x32 && MaterialSize == 0x33) && charsize > 0x36)
                      || (Material == 0x33 && charsize > 0x34))
                {
                    // Size 0x41 skips the cap and goes on to the same commit as the unrestricted
                    // case.
                    if (charsize != 0x41)
                    {
                        if (Material == 0x31 && MaterialSize == 0x33)
                            MessageBox.Show("Размер шрифта1-4");
                        else if (Material == 0x32 && MaterialSize == 0x31)
                            MessageBox.Show("Размер шрифта1-2");
                        else if (Material == 0x32 && MaterialSize == 0x32)
                            MessageBox.Show("Размер шрифта1-4");
                        else if (Material == 0x32 && MaterialSize == 0x33)
                            MessageBox.Show("Размер шрифта1-6");
                        else if (Material == 0x33)
                            MessageBox.Show("Размер шрифта1-4");
                        this.tbInLine2.Text = "";
                    }
                    else
                    {
                        if (content1.Length == 0)
                        {
                            MessageBox.Show("Введите сначала данне в первую строку!");
                        }
                        else
                            ConfirmInputContent();
                    }
                }
                else
                {
                    if (content1.Length == 0)
                    {
                        MessageBox.Show("Введите сначала данне в первую строку!");
                    }
                    else
                        ConfirmInputContent();
                }
            }
            else
            {
                // Backspace shortens Line2TB as the box shortens its text, as on line 1.
                if (e.KeyChar == '\b')
                {
                    // Backspace needs no length check, and the key is left for the box to apply.
                    if (tbInLine2.Text.Length > 0)
                        Line2TB = tbInLine2.Text.Substring(0, tbInLine2.Text.Length - 1);
                    return;
                }

                if (judgeinputcond(e.KeyChar, 0, tbInLine2.Text) == 1)//tbInLine2.Text:原来的内容，e.KeyChar:下一个键入的字符
                {
                    DispTipsInContextPage(1);//提示超限
                    e.Handled = true;
                    // Line2TB is null until a key has been accepted, so the restore and the length
                    // update are skipped until then.
                    if (Line2TB != null)
                    {
                        tbInLine2.Text = Line2TB;//还原到前一个符合要求的内容
                        tbInLine2.SelectionStart = Line2TB.Length;
                    }
                }
                else
                {
                    Line2TB = tbInLine2.Text + e.KeyChar;//当字符没达到超限时，可记下变化后的文本
                }

                if (Line2TB != null)
                    Line2Len = GetLineLen(Line2TB);//一旦获取了新刷新了的Line2TB文本，计算欲加入的字符数
            }
        }

        /// <summary>
        /// Works like judgeinputcond but for a given charsize. Horizontal rows pass charsize to
        /// judgeLineChars. Vertical rows add 2 units for one more character, ignore charsize and
        /// use the row's capacity. Returns 1 on overflow and 0 otherwise.
        /// </summary>
        private byte judgecharsizecond(string content, byte charsize)
        {
            byte consequence = 0;

            if (PrintDirections[rowSelectdindex] == 1)
            {
                if (judgeLineChars(content, '\0', 0, (byte)content.Length, charsize) == 0)
                    consequence = 1;
            }
            else
            {
                int tcharn = 2, num;

                num = GetCharsNum(content, (byte)content.Length) + tcharn;

                if (num > CalCharsInVSeg4Line((byte)rowSelectdindex))
                    consequence = 1;//如果字符位超限后则提示下。
            }

            return consequence;
        }

        /// <summary>
        /// Returns 1 when content plus KeyChar would overflow the selected row and 0 otherwise. A
        /// PrintDirections value of 1 selects the width-based horizontal test; any other value uses
        /// the unit count.
        /// </summary>
        private byte judgeinputcond(char KeyChar, byte twolinepos, string content)
        {
            byte consequence = 0;

            if (PrintDirections[rowSelectdindex] == 1)  //水平方向打印
            {
                if (judgeLineChars(content, KeyChar, 0, (byte)content.Length, 0) == 0)
                    consequence = 1;                //judgeLineChars执行结果为1时无越界控制
            }
            else                                        //垂直方向打印
            {
                // tcharn starts at 2 units, the cost of the added key, and at 0 for '\0' on Enter.
                int tcharn = KeyChar == '\0' ? 0 : 2, num;

                //"№"序列号，位数由用户配置
                if (KeyChar == 0x2116)
                {
                    // A № key also costs its digits, matching GetCharsNum: type 4 adds 0, 2 or 4
                    // units for an InputEndSns below 10, 100 or 1000, and type 3 adds 4.
                    byte sntype = (byte)(InputSNTypes[rowSelectdindex] & 0xff);
                    if (sntype == 0x0004)
                    {
                        if (InputEndSns[rowSelectdindex] < 10)
                        {
                        }
                        else if (InputEndSns[rowSelectdindex] < 100)
                        {
                            tcharn += 2;
                        }
                        else if (InputEndSns[rowSelectdindex] < 1000)
                        {
                            tcharn += 4;
                        }
                    }
                    else if (sntype == 0x0003)
                        tcharn += 4;
                }

                // For example, content "AB" counts 4 units and a plain key makes 6, so the key is
                // refused when 6 exceeds the capacity.
                num = GetCharsNum(content, (byte)content.Length) + tcharn;

                if (num > CalCharsInVSeg4Line((byte)rowSelectdindex))
                    consequence = 1;//如果字符位超限后则提示。
            }

            return consequence;
        }

        /// <summary>
        /// Vertical overflow test for text already present, with no added key. Returns 1 when
        /// GetCharsNum exceeds the row's capacity.
        /// </summary>
        private byte Judgeinputcond4Vertival(string content)
        {
            byte consequence = 0;
            int nums = GetCharsNum(content, (byte)content.Length);
            if (nums > CalCharsInVSeg4Line((byte)rowSelectdindex))
                consequence = 1;//如果字符位超限后则提示。
            return consequence;
        }
        /// <summary>
        /// Same test as Judgeinputcond4Vertival, but against the seglen passed in. That seglen is
        /// used as given, so 0 is not replaced by 100.
        /// </summary>
        private byte judgeinputcond4Vertival2(string content, byte seglen)
        {
            byte consequence = 0;
            int charnums = GetCharsNum(content, (byte)content.Length);
            if (charnums > CalCharsInVSeg4Line2((byte)rowSelectdindex, seglen))
                consequence = 1;//如果字符位超限后则提示。
            return consequence;
        }

        /// <summary>
        /// Returns a vertical row's capacity in GetCharsNum units, two per character, and treats a
        /// seglen of 0 as 100. For size 0x41 the count comes from CalCharNum4AutoCharSize minus 2;
        /// for other sizes the loop counts up until a run no longer fits.
        /// </summary>
        private byte CalCharsInVSeg4Line(byte line)
        {
            byte[] numarr = new byte[6];
            byte charnum, charinterval;

            byte charsize = CharSizes[line];
            byte seglen = SegLens[line];

            if (seglen == 0)
                seglen = 100;

            charnum = 0;

            if (charsize == 0x41)
            {
                charnum = CalCharNum4AutoCharSize(seglen, numarr);
                charnum = (byte)(charnum - 2);
            }
            else
            {
                charnum = 0;
                charinterval = fontsizes[charsize - 0x31];//得到默认字符间距也就是字符自身高度

                // The height is the step per character. The larger of height and 0x39 is
                // subtracted from the segment. The divisor is 0.078 here, against COEF for
                // horizontal rows.
                var c = charinterval;
                if (charinterval < 0x39)
                    c = 0x39;
                // The loop stops at the first count that does not fit, one above the largest count
                // that does, so charnum*2-2 is twice the largest fitting count. Example: seglen
                // 100, height 40 (clearance 57), CharGap 5 and SizeRatio 1 give a limit of 1282.05
                // - 57 = 1225.05. 27 characters need 1210 and fit, 28 need 1255, so charnum ends
                // at 28 and 54 is returned.
                while (true)
                {
                    if (SizeRatio == 1)//放大为1
                    {
                        if ((charnum * charinterval + (charnum - 1) * CharGap) < (seglen / 0.078 - c))
                            charnum++;
                        else
                            break;
                    }
                    else if (SizeRatio == 2)
                    {
                        // Ratios 2 and 3 shrink the run by 0.75 and 0.5, so more characters fit
                        // under the same limit.
                        if (((charnum * charinterval + (charnum - 1) * CharGap) * 0.75) < (seglen / 0.078 - c))
                            charnum++;
                        else
                            break;
                    }
                    else if (SizeRatio == 3)
                    {
                        if (((charnum * charinterval + (charnum - 1) * CharGap) * 0.5) < (seglen / 0.078 - c))
                            charnum++;
                        else
                            break;
                    }
                }
                charnum = (byte)(charnum * 2 - 2);// 工控纠正 charnum 为需要的行数×2
            }

            return charnum;
        }

        /// <summary>
        /// Does the same computation as CalCharsInVSeg4Line, with seglen supplied by the caller
        /// instead of read from SegLens.
        /// </summary>
        private byte CalCharsInVSeg4Line2(byte line, byte seglen)
        {
            byte[] numarr = new byte[6];
            byte charnum, charinterval;

            byte charsize = CharSizes[line];
            charnum = 0;

            if (charsize == 0x41)
            {
                charnum = CalCharNum4AutoCharSize(seglen, numarr);
                charnum = (byte)(charnum - 2);
            }
            else
            {
                charnum = 0;
                charinterval = fontsizes[charsize - 0x31];//得到默认字符间距也就是字符自身高度

                var c = charinterval;
                if (charinterval < 0x39)
                    c = 0x39;
                while (true)
                {
                    if (SizeRatio == 1)//放大为1
                    {
                        if ((charnum * charinterval + (charnum - 1) * CharGap) < (seglen / 0.078 - c))
                            charnum++;
                        else
                            break;
                    }
                    else if (SizeRatio == 2)
                    {
                        if (((charnum * charinterval + (charnum - 1) * CharGap) * 0.75) < (seglen / 0.078 - c))
                            charnum++;
                        else
                            break;
                    }
                    else if (SizeRatio == 3)
                    {
                        if (((charnum * charinterval + (charnum - 1) * CharGap) * 0.5) < (seglen / 0.078 - c))
                            charnum++;
                        else
                            break;
                    }
                }
                charnum = (byte)(charnum * 2 - 2);// 工控纠正 charnum 为需要的行数×2
            }

            return charnum;
        }

        /// <summary>
        /// For MaterialSize 0x31, 0x32 and 0x33 alike, fills numarr[0] from getCharNum(seglen, 24)
        /// and returns it. For any other MaterialSize, numarr[0] is returned unchanged, which is 0
        /// for the new arrays the callers pass.
        /// </summary>
        private byte CalCharNum4AutoCharSize(byte seglen, byte[] numarr)
        {
            if (MaterialSize == 0x31)//74*1材料
            {
                numarr[0] = getCharNum(seglen, 24);
            }
            else if (MaterialSize == 0x32)//74*2材料
            {
                numarr[0] = getCharNum(seglen, 24);
            }
            else if (MaterialSize == 0x33)//74*3材料
            {
                numarr[0] = getCharNum(seglen, 24);
            }

            return numarr[0];
        }

        /// <summary>
        /// Counts the units in the first pos characters of content. Each character counts 2, and
        /// the script markers 0x2196 and 0x2199 count 0. № counts 2 plus 2 or 4 for its extra
        /// digits, as in judgeinputcond. Example: "AB№" with type 4 and an end value of 50 gives
        /// 2+2+2+2 = 8.
        /// </summary>
        private byte GetCharsNum(string content, byte pos)
        {
            byte num = 0;
            
            byte i = 0;
            while (i < pos)
            {
                if (content[i] == 0x2196 || content[i] == 0x2199)//识别"←"或"←"(模式1
                {

                }
                else if (content[i] == 0x2116)//识别"№"(模式0
                {
                    num += 2;
                    byte sntype = (byte)(InputSNTypes[rowSelectdindex] & 0xff);
                    if (sntype == 0x0004)
                    {
                        if (InputEndSns[rowSelectdindex] < 10)
                        {
                        }
                        else if (InputEndSns[rowSelectdindex] < 100)
                        {
                            num += 2;
                        }
                        else if (InputEndSns[rowSelectdindex] < 1000)
                        {
                            num += 4;
                        }
                    }
                    else if (sntype == 0x0003)
                        num += 4;
                }
                else if (content[i] == 0x80)//识别浣(模式2
                {
                    num += 2;
                }
                else //其它字符
                {
                    num += 2;
                }

                i++;
            }
            return num;
        }

        //用于显示输入超限的警告
        private void DispTipsInContextPage(int index)
        {
            // Only index 1 has a message; any other value shows nothing.
            if (index == 1)
                System.Windows.Forms.MessageBox.Show("Длина маркера выходит за допустимые значения");
        }

        /// <summary>
        /// Has the shape of a ThreadExceptionEventHandler. It shows the error with Abort, Retry and
        /// Ignore; Abort exits the application, while the other two return and let it keep running.
        /// If building or showing that dialog throws, a fixed stop box is shown and the finally
        /// block exits the application even if that box also fails.
        /// </summary>
        public static void Form1_UIThreadException(Object sender, ThreadExceptionEventArgs t)
        {
            DialogResult result = DialogResult.Cancel;
            try
            {
                result = ShowThreadExceptionDialog("Ошибка окна Windows", t.Exception);
            }
            catch
            {
                try
                {
                    MessageBox.Show("Серьезные ошибки в окне Windows"
                        , "Серьезные ошибки в окне Windows"
                        , System.Windows.Forms.MessageBoxButtons.AbortRetryIgnore
                        , System.Windows.Forms.MessageBoxIcon.Stop);
                }
                finally
                {
                    Application.Exit();
                }
            }
            if (result == DialogResult.Abort)
                Application.Exit();
        }

        /// <summary>
        /// Builds the text from the exception's message and stack trace, and returns the button the
        /// user chose.
        /// </summary>
        private static DialogResult ShowThreadExceptionDialog(string title, Exception e)
        {
            string errorMsg = "Произошла ошибка приложения.Содержит следующую информацию:\n\n";
            errorMsg = errorMsg + e.Message + "\n\nStack Trace:\n" + e.StackTrace;

            return MessageBox.Show(errorMsg, title, System.Windows.Forms.MessageBoxButtons.AbortRetryIgnore, System.Windows.Forms.MessageBoxIcon.Stop);

        }

        /// <summary>
        /// On an explicit dispose, disposes the designer components container when it exists, then
        /// lets the base form release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
