/*
 * Measures, sizes and sends lines of text from the shared InputBuf table to a device over
 * serialPort1, and handles a few form events. PrePrintProcess and PrePrintProcess2 add up glyph
 * widths and gaps to get a line's printed width. CalCharSize4AutoCharSize calls PrePrintProcess2
 * with falling size codes until one fits the row's segment, and printfunc uses that result for
 * rows whose size is 'A'. printfunc then writes one header packet per non-empty row and a count
 * packet, and sets SendNum. getStartLine and getPrintLineInput walk the rows counting labels from
 * serial ranges and REPEATNUM, and getPrintLineInput copies the chosen row into CurrentInputBuf.
 * These methods share form fields such as printdirection, CurrentInputBuf and SendNum, so the
 * order in which they run changes their results.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace COM_A
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Scans the first charnums bytes of row line in InputBuf and returns the index of the
        /// first byte equal to ch. It returns 0 both when nothing matches and when the match is at
        /// index 0, so a caller cannot tell the two apart. CalCharSize4AutoCharSize, reached
        /// through printfunc, treats 0 as no split.
        /// </summary>
        private byte ContainsChar(ushort line, byte ch, byte charnums)
        {
            //返回指定行的某个字符的位置
            byte i;
            byte charpos = 0;

            for (i = 0; i < charnums; i++)
            {
                if (InputBuf[line, i] == ch)
                {
                    charpos = i;
                    break;
                }
            }
            return charpos;
        }

        /// <summary>
        /// Branches on the button's current caption text. The first branch stops timer1, closes
        /// serialPort1 if it is open, and switches the icon and both captions. The second branch
        /// only re-enables timer1 and leaves the port and the caption as they are. Any other
        /// caption does nothing.
        /// </summary>
        private void btnConn_Click(object sender, EventArgs e)
        {
            if (btnConn.Text == "Выкл. USB")
            {
                timer1.Enabled = false;
                if (serialPort1.IsOpen) serialPort1.Close();
                // The old Image is disposed before it is replaced, because Image.FromFile keeps
                // the file and its resources held until disposal. con2.png is resolved against the
                // current directory, and FromFile throws if the file is missing.
                if (btnConn.Image != null) btnConn.Image.Dispose();
                btnConn.Image = Image.FromFile("con2.png");
                btnConn.Text = "Вкл. USB";
                lblDisp.Text = "Оффлайн";
            }
            else if (btnConn.Text == "Вкл. USB")
            {
                timer1.Enabled = true;
            }
        }

        /// <summary>
        /// Only raises the StopPrintBZ flag, and only while isPrinting is 1. This handler does not
        /// close the port and does not clear the flag.
        /// </summary>
        private void btnStopPrint_Click(object sender, EventArgs e)
        {
            if (isPrinting == 1)
            {
                StopPrintBZ = 1;
            }
        }

        private void Form1_SizeChanged(object sender, EventArgs e)
        {
            asc.controlAutoSize(this);
        }
        /// <summary>
        /// Returns the printed width of CurrentInputBuf at size code charsize1. The size code is an
        /// ASCII digit that indexes CH_HXZX as charsize - 49, so '1' gives row 0. If a split marker
        /// is found, each part is measured and the wider one is returned. Otherwise glyph widths
        /// and the gaps between glyphs are summed. printdirection chooses the width source: 1 uses
        /// getLetterWidth for each letter, and any other value uses the fixed CH_HXZX width.
        /// </summary>
        private int PrePrintProcess(byte charsize1)
        {
            byte i;
            byte scriptbz = 0;
            byte charsize;
            byte scriptsize, jj, twolinepos, count1, count2;
            int btotallen = 0;
            int B1totallen = 0;
            int B2totallen = 0;

            charsize = charsize1;
            // getScriptsize takes the numeric size, so the ASCII digit is shifted down by 0x30 and
            // the result shifted back up. For charsize '4' it receives 4, and a result of 2
            // becomes '2'. Convert.ToByte throws OverflowException if charsize1 is below '0' or
            // the result plus 0x30 is above 255.
            scriptsize = getScriptsize(System.Convert.ToByte(charsize - 0x30));
            scriptsize = System.Convert.ToByte(scriptsize + 0x30);


            // A position above 0 makes the text be measured as two parts split at that index. 0
            // means one line.
            twolinepos = ContainsTWOLINEChar(CurrentInputBuf, CurrentInputBufLen);
            if (twolinepos > 0)
            {
                B1totallen = 0;
                count1 = 0;
                // Measures the part before the marker. Script markers add neither width nor count.
                // A byte from 0xb0 to 0xf7, or 0x80, starts a two-byte glyph: jj++ skips its
                // second byte, and the pair counts once at the fixed table width.
                for (jj = 0; jj <= twolinepos - 1; jj++)
                {
                    if (CurrentInputBuf[jj] == CH_UPPERSCRIPT || CurrentInputBuf[jj] == CH_DOWNSCRIPT)
                    {
                        continue;
                    }
                    else if ((CurrentInputBuf[jj] >= 0xb0 && CurrentInputBuf[jj] <= 0xf7 && CurrentInputBuf[jj] >= 0xa1) || CurrentInputBuf[jj] == 0x80)
                    {
                        jj++;
                        count1++;
                        B1totallen = B1totallen + CH_HXZX[charsize - 49, 0];
                    }
                    else
                    {
                        count1++;
                        if (printdirection == 1)
                            B1totallen = B1totallen + getLetterWidth(FontOption, charsize, CurrentInputBuf[jj]);
                        else
                            B1totallen = B1totallen + CH_HXZX[charsize - 49, 0];
                    }
                }

                B2totallen = 0;
                count2 = 0;
                // Starts at 1 so the split marker at position twolinepos itself is not measured.
                for (jj = 1; jj < CurrentInputBufLen - twolinepos; jj++)
                {
                    if (CurrentInputBuf[twolinepos + jj] == CH_UPPERSCRIPT || CurrentInputBuf[twolinepos + jj] == CH_DOWNSCRIPT)
                    {
                        continue;
                    }
                    else if ((CurrentInputBuf[twolinepos + jj] >= 0xb0 && CurrentInputBuf[twolinepos + jj] <= 0xf7 && CurrentInputBuf[twolinepos + jj] >= 0xa1) || CurrentInputBuf[twolinepos + jj] == 0x80)
                    {
                        jj++;
                        count2++;
                        B2totallen = B2totallen + CH_HXZX[charsize - 49, 0];
                    }
                    else
                    {
                        count2++;
                        if (printdirection == 1)
                            B2totallen = B2totallen + getLetterWidth(FontOption, charsize, CurrentInputBuf[twolinepos + jj]);
                        else
                            B2totallen = B2totallen + CH_HXZX[charsize - 49, 0];
                    }
                }
                // A part with count glyphs has count - 1 gaps, so three glyphs of width 10 with
                // CharGap 2 give 30 + 4 = 34. The byte count is promoted to int, so a part with no
                // glyphs gets a width of -CharGap.
                B1totallen = B1totallen + (count1 - 1) * CharGap;
                B2totallen = B2totallen + (count2 - 1) * CharGap;

                // The wider part sets the result: parts of 34 and 40 return 40.
                btotallen = B1totallen;
                if (B1totallen < B2totallen) btotallen = B2totallen;
            }
            else
            {
                btotallen = 0;
                // Single-line sum of glyph widths. This loop has no two-byte branch, so every byte
                // that is not a marker adds one width.
                for (jj = 0; jj < CurrentInputBufLen; jj++)
                {
                    // A script marker adds no width. With printdirection 1 it flags the next glyph
                    // to be measured at scriptsize. In other directions the flag is never set, so
                    // every glyph uses charsize1.
                    if (CurrentInputBuf[jj] == CH_UPPERSCRIPT || CurrentInputBuf[jj] == CH_DOWNSCRIPT)
                    {
                        if (printdirection == 1)
                            scriptbz = 1;
                    }
                    else
                    {
                        if (scriptbz == 1)
                        {
                            scriptbz = 0;
                            // The smaller size applies to this one glyph only; the next glyph goes
                            // back to charsize1.
                            charsize = scriptsize;
                        }
                        else
                            charsize = charsize1;
                        if (printdirection == 1)
                        {
                            btotallen = btotallen + getLetterWidth(FontOption, charsize, CurrentInputBuf[jj]);
                        }
                        else
                        {
                            btotallen = btotallen + CH_HXZX[charsize - 49, 0];
                        }
                    }
                }
                // charsize is reset so the gap rules below test the requested size and not a
                // script size left from the last glyph.
                charsize = charsize1;
                if (printdirection == 1)
                {
                    // Adds the gaps. At size '1' every byte adds CharGap, markers included, so
                    // "ABC" with CharGap 2 adds 6. Above '1', index 0 and markers add nothing. A
                    // glyph right after a marker adds 0 unless the byte two places back is 0x80.
                    // With marker ^ at size '3', "A^B" adds 0 and "ABC" adds 4.
                    for (i = 0; i < CurrentInputBufLen; i++)
                    {
                        byte tmpgap = CharGap;

                        if (charsize > '1')
                        {
                            //特殊字符占位
                            if (i > 0)
                            {
                                if (CurrentInputBuf[i] == CH_UPPERSCRIPT || CurrentInputBuf[i] == CH_DOWNSCRIPT)
                                {
                                    continue;
                                }
                                else
                                {
                                    if (CurrentInputBuf[i - 1] == CH_UPPERSCRIPT || CurrentInputBuf[i - 1] == CH_DOWNSCRIPT)
                                    {
                                        if (i < 2 || CurrentInputBuf[i - 2] != 0x80)
                                            tmpgap = 0;
                                    }
                                    else
                                    {
                                        if (i > 1)
                                        {
                                            if (CurrentInputBuf[i - 2] == CH_UPPERSCRIPT && CurrentInputBuf[i - 2] == CH_DOWNSCRIPT)
                                            {
                                                if (charsize < '4')
                                                    tmpgap = GAP1;
                                                else
                                                    tmpgap = GAP2;
                                            }
                                        }
                                    }
                                }
                                if ((i > (CurrentInputBufLen - 1)))
                                    continue;
                                btotallen = btotallen + tmpgap;
                            }
                        }
                        else
                        {
                            //两个字符之间的间隙
                            if ((i > (CurrentInputBufLen - 1)))
                                continue;
                            btotallen = btotallen + tmpgap;
                        }
                    }
                }
                else
                {
                    // Gap rule for the other directions. At size '1' each byte adds CharGap. Above
                    // '1' each byte after the first adds CharGap unless it is a script marker, so
                    // "A^B" at size '3' with CharGap 2 adds 2.
                    for (i = 0; i < CurrentInputBufLen; i++)
                    {
                        if (charsize > '1')
                        {
                            //特殊字符占位
                            if (i > 0)
                            {
                                if (CurrentInputBuf[i] == CH_UPPERSCRIPT || CurrentInputBuf[i] == CH_DOWNSCRIPT)
                                {
                                    continue;
                                }
                                else
                                {
                                    if ((i > (CurrentInputBufLen - 1)))
                                        continue;
                                    btotallen = btotallen + CharGap;
                                }
                            }
                        }
                        else
                        {
                            if ((i > (CurrentInputBufLen - 1)))
                                continue;
                            btotallen = btotallen + CharGap;

                        }
                    }
                }
            }
            return btotallen;
        }

        /// <summary>
        /// Applies the width rules of PrePrintProcess to row line of InputBuf, with the length and
        /// split index passed in. CalCharSize4AutoCharSize calls it once for each candidate size.
        /// In the single-line path it also counts a 0xb0 to 0xf7 or 0x80 lead byte and its
        /// following byte as one fixed-width glyph. Its gap loops add nothing for a byte above 126
        /// that does not start such a glyph.
        /// </summary>
        private int PrePrintProcess2(ushort line, byte inputBufLen, byte charsize1, byte twolinepos)
        {
            byte i;
            byte scriptbz = 0;
            byte charsize;
            byte scriptsize, jj, count1, count2;
            int btotallen = 0;
            int B1totallen = 0;
            int B2totallen = 0;

            charsize = charsize1;
            scriptsize = getScriptsize(System.Convert.ToByte(charsize - 0x30));
            scriptsize = System.Convert.ToByte(scriptsize + 0x30);

            if (twolinepos > 0)
            {
                B1totallen = 0;
                count1 = 0;
                for (jj = 0; jj <= twolinepos - 1; jj++)
                {
                    if (InputBuf[line, jj] == CH_UPPERSCRIPT || InputBuf[line, jj] == CH_DOWNSCRIPT)
                    {
                        continue;
                    }
                    else if ((InputBuf[line, jj] >= 0xb0 && InputBuf[line, jj] <= 0xf7 && InputBuf[line, jj] >= 0xa1) || InputBuf[line, jj] == 0x80)
                    {
                        count1++;
                        B1totallen = B1totallen + CH_HXZX[charsize - 49, 0];
                        jj++;
                    }
                    else
                    {
                        count1++;
                        if (printdirection == 1)
                            B1totallen = B1totallen + getLetterWidth(FontOption, charsize, InputBuf[line, jj]);
                        else
                            B1totallen = B1totallen + CH_HXZX[charsize - 49, 0];
                    }
                }

                B2totallen = 0;
                count2 = 0;
                for (jj = 1; jj < inputBufLen - twolinepos; jj++)
                {
                    if (InputBuf[line, twolinepos + jj] == CH_UPPERSCRIPT || InputBuf[line, twolinepos + jj] == CH_DOWNSCRIPT)
                    {
                        continue;
                    }
                    else if ((InputBuf[line, twolinepos + jj] >= 0xb0 && InputBuf[line, twolinepos + jj] <= 0xf7 && InputBuf[line, twolinepos + jj] >= 0xa1) || InputBuf[line, twolinepos + jj] == 0x80)
                    {
                        jj++;
                        count2++;
                        B2totallen = B2totallen + CH_HXZX[charsize - 49, 0];
                    }
                    else
                    {
                        count2++;
                        if (printdirection == 1)
                            B2totallen = B2totallen + getLetterWidth(FontOption, charsize, InputBuf[line, twolinepos + jj]);
                        else
                            B2totallen = B2totallen + CH_HXZX[charsize - 49, 0];
                    }
                }
                // Each part gets count - 1 gaps, as in PrePrintProcess, and a part with no glyphs
                // likewise ends at -CharGap.
                B1totallen = B1totallen + (count1 - 1) * CharGap;
                B2totallen = B2totallen + (count2 - 1) * CharGap;

                btotallen = B1totallen;
                if (B1totallen < B2totallen) btotallen = B2totallen;
            }
            else
            {
                btotallen = 0;
                for (jj = 0; jj < inputBufLen; jj++)
                {
                    if (InputBuf[line, jj] == CH_UPPERSCRIPT || InputBuf[line, jj] == CH_DOWNSCRIPT)
                    {
                        if (printdirection == 1)
                            scriptbz = 1;
                    }
                    else if ((InputBuf[line, jj] >= 0xb0 && InputBuf[line, jj] <= 0xf7 && InputBuf[line, jj] >= 0xa1) || InputBuf[line, jj] == 0x80)
                    {
                        // The lead byte of a two-byte glyph also uses up a pending script flag, so
                        // the glyph is measured at scriptsize when it follows a marker. jj++ then
                        // skips its second byte.
                        if (scriptbz == 1)
                        {
                            scriptbz = 0;
                            charsize = scriptsize;
                        }
                        else
                            charsize = charsize1;
                        jj++;
                        btotallen = btotallen + CH_HXZX[charsize - 49, 0];
                    }
                    else
                    {
                        if (scriptbz == 1)
                        {
                            scriptbz = 0;
                            charsize = scriptsize;
                        }
                        else
                            charsize = charsize1;
                        if (printdirection == 1)
                        {
                            btotallen = btotallen + getLetterWidth(FontOption, charsize, InputBuf[line, jj]);
                        }
                        else
                        {
                            btotallen = btotallen + CH_HXZX[charsize - 49, 0];
                        }
                    }
                }
                charsize = charsize1;
                if (printdirection == 1)
                {
                    for (i = 0; i < inputBufLen; i++)
                    {
                        // Only bytes up to 126 get the size-dependent gap rules used in
                        // PrePrintProcess.
                        if (InputBuf[line, i] <= 126)
                        {
                            byte tmpgap = CharGap;

                            if (charsize > '1')
                            {
                                //特殊字符占位
                                if (i > 0)
                                {
                                    if (InputBuf[line, i] == CH_UPPERSCRIPT || InputBuf[line, i] == CH_DOWNSCRIPT)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        if (InputBuf[line, i - 1] == CH_UPPERSCRIPT || InputBuf[line, i - 1] == CH_DOWNSCRIPT)
                                        {
                                            if (i < 2 || InputBuf[line, i - 2] != 0x80)
                                                tmpgap = 0;
                                        }
                                        else
                                        {
                                            if (i > 1)
                                            {
                                                if (InputBuf[line, i - 2] == CH_UPPERSCRIPT && InputBuf[line, i - 2] == CH_DOWNSCRIPT)
                                                {
                                                    if (charsize < '4')
                                                        tmpgap = GAP1;
                                                    else
                                                        tmpgap = GAP2;
                                                }
                                            }
                                        }
                                    }
                                    if ((i > (inputBufLen - 1)))
                                        continue;
                                    btotallen = btotallen + tmpgap;
                                }
                            }
                            else
                            {
                                //两个字符之间的间隙
                                if ((i > (inputBufLen - 1)))
                                    continue;
                                btotallen = btotallen + tmpgap;
                            }
                        }
                        else if ((InputBuf[line, i] >= 0xb0 && InputBuf[line, i] <= 0xf7 && InputBuf[line, i + 1] >= 0xa1) || InputBuf[line, i] == 0x80)
                        {
                            // In this branch the second byte of a two-byte glyph must also be at
                            // least 0xa1. The glyph adds one CharGap and i skips its second byte.
                            // If the lead byte is the last byte, i moves past the end and no gap
                            // is added.
                            i++;
                            if ((i > (inputBufLen - 1)))
                                continue;
                            btotallen = btotallen + CharGap;
                        }
                    }
                }
                else
                {
                    // In the other directions, bytes up to 126 follow the same rule as in
                    // PrePrintProcess, and each two-byte glyph adds one CharGap.
                    for (i = 0; i < inputBufLen; i++)
                    {
                        if (InputBuf[line, i] <= 126)
                        {
                            if (charsize > '1')
                            {
                                //特殊字符占位
                                if (i > 0)
                                {
                                    if (InputBuf[line, i] == CH_UPPERSCRIPT || InputBuf[line, i] == CH_DOWNSCRIPT)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        if ((i > (inputBufLen - 1)))
                                            continue;
                                        btotallen = btotallen + CharGap;
                                    }
                                }
                            }
                            else
                            {
                                if ((i > (inputBufLen - 1)))
                                    continue;
                                btotallen = btotallen + CharGap;

                            }
                        }
                        else if ((InputBuf[line, i] >= 0xb0 && InputBuf[line, i] <= 0xf7 && InputBuf[line, i + 1] >= 0xa1) || InputBuf[line, i] == 0x80)
                        {
                            i++;
                            if ((i > (inputBufLen - 1)))
                                continue;
                            btotallen = btotallen + CharGap;
                        }
                    }
                }
            }
            return btotallen;
        }

        private void cmbSizeRatio_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The list index becomes a 1-based ratio: the first entry gives 1, and no selection
            // (index -1) gives 0.
            SizeRatio = System.Convert.ToByte(cmbSizeRatio.SelectedIndex + 1);

        }
        private void tbInLine1_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Line1Bz and Line2Bz are always set as a pair, so exactly one of them marks the input
            // box clicked last.
            Line1Bz = true;
            Line2Bz = false;
        }

        private void tbInLine2_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            Line1Bz = false;
            Line2Bz = true;
        }

        /// <summary>
        /// Counts how many cells of width zmsize, with CharGap between them, fit in seglen / COEF
        /// minus one cell. The result is doubled and reduced by 2. For example, seglen 10, zmsize
        /// 10 and CharGap 2 give a limit of about 110.48. The loop stops at 10 cells (118 is not
        /// below it), so it returns 18.
        /// </summary>
        private byte getCharNum(byte seglen, byte zmsize)
        {
            //返回一行的字符个数，包括上下标
            byte charnum = 0;
            while (true)
            {
                if (charnum * zmsize + (charnum - 1) * CharGap < seglen / COEF - zmsize)
                    charnum++;
                else
                {
                    break;
                }
            }
            // A count of 0 or 1 gives 0, since 0 * 2 - 2 is -2 and 1 * 2 - 2 is 0.
            if (charnum * 2 - 2 > 0) 
                return (byte)(charnum * 2 - 2);
            else
                return 0;
        }

        /// <summary>
        /// Picks the largest size code whose measured width plus a fixed margin is below segw /
        /// COEF. Candidates run from a top size set by Material and MaterialSize down to '2'. '1'
        /// (0x31) is the fallback and is never measured. The margin is 57, except 64 for '6' and 80
        /// for '7'. For example, with segw / COEF of 200, a width of 150 at '5' fails (207), and
        /// 120 at '4' passes (177), so '4' is returned.
        /// </summary>
        private byte CalCharSize4AutoCharSize(ushort line, byte twolinepos)
        {
            int length;
            byte segw = SegLens[line];
            // printdirection is a shared field that PrePrintProcess2 reads, so it is set to this
            // row's direction first. It keeps that value after the method returns.
            printdirection = PrintDirections[line];
            // Material 0x31 and 0x33 share one table. MaterialSize 0x31 tries only '2', and 0x32
            // starts at '4'. MaterialSize 0x33 starts at '7' for one-line text but at '4' when the
            // text is split.
            if ((Material == 0x31) || Material == 0x33)
            {
                if (MaterialSize == 0x31)
                {
                    length = PrePrintProcess2(line, InputBufLen[line], 0x32, twolinepos);
                    if (length + 57 < segw / COEF) return 0x32;
                    else return 0x31;
                }
                else if (MaterialSize == 0x32)
                {
                    length = PrePrintProcess2(line, InputBufLen[line], 0x34, twolinepos);
                    if (length + 57 < segw / COEF) return 0x34;
                    length = PrePrintProcess2(line, InputBufLen[line], 0x33, twolinepos);
                    if (length + 57 < segw / COEF) return 0x33;
                    length = PrePrintProcess2(line, InputBufLen[line], 0x32, twolinepos);
                    if (length + 57 < segw / COEF) return 0x32;
                    else return 0x31;
                }
                else if (MaterialSize == 0x33)
                {
                    if (twolinepos == 0)
                    {
                        length = PrePrintProcess2(line, InputBufLen[line], 0x37, twolinepos);
                        if (length + 80 < segw / COEF) return 0x37;
                        length = PrePrintProcess2(line, InputBufLen[line], 0x36, twolinepos);
                        if (length + 64 < segw / COEF) return 0x36;
                        length = PrePrintProcess2(line, InputBufLen[line], 0x35, twolinepos);
                        if (length + 57 < segw / COEF) return 0x35;
                        length = PrePrintProcess2(line, InputBufLen[line], 0x34, twolinepos);
                        if (length + 57 < segw / COEF) return 0x34;
                        length = PrePrintProcess2(line, InputBufLen[line], 0x33, twolinepos);
                        if (length + 57 < segw / COEF) return 0x33;
                        length = PrePrintProcess2(line, InputBufLen[line], 0x32, twolinepos);
                        if (length + 57 < segw / COEF) return 0x32;
                        else return 0x31;
                    }
                    else if (twolinepos > 0)
                    {
                        length = PrePrintProcess2(line, InputBufLen[line], 0x34, twolinepos);
                        if (length + 57 < segw / COEF) return 0x34;
                        length = PrePrintProcess2(line, InputBufLen[line], 0x33, twolinepos);
                        if (length + 57 < segw / COEF) return 0x33;
                        length = PrePrintProcess2(line, InputBufLen[line], 0x32, twolinepos);
                        if (length + 57 < segw / COEF) return 0x32;
                        else return 0x31;
                    }
                }
            }
            else if (Material == 0x32)
            {
                // Material 0x32 allows larger sizes: MaterialSize 0x31 starts at '3', 0x32 at '5'
                // and 0x33 at '7'. For split text that top size is skipped, so they start at '2',
                // '4' and '6'.
                if (MaterialSize == 0x31)
                {
                    if (twolinepos == 0)
                    {
                        length = PrePrintProcess2(line, InputBufLen[line], 0x33, twolinepos);
                        if (length + 57 < segw / COEF) return 0x33;
                    }
                    length = PrePrintProcess2(line, InputBufLen[line], 0x32, twolinepos);
                    if (length + 57 < segw / COEF) return 0x32;
                    else return 0x31;
                }
                else if (MaterialSize == 0x32)
                {
                    if (twolinepos == 0)
                    {
                        length = PrePrintProcess2(line, InputBufLen[line], 0x35, twolinepos);
                        if (length + 57 < segw / COEF) return 0x35;
                    }
                    length = PrePrintProcess2(line, InputBufLen[line], 0x34, twolinepos);
                    if (length + 57 < segw / COEF) return 0x34;
                    length = PrePrintProcess2(line, InputBufLen[line], 0x33, twolinepos);
                    if (length + 57 < segw / COEF) return 0x33;
                    length = PrePrintProcess2(line, InputBufLen[line], 0x32, twolinepos);
                    if (length + 57 < segw / COEF) return 0x32;
                    else return 0x31;
                }
                else if (MaterialSize == 0x33)
                {
                    if (twolinepos == 0)
                    {
                        length = PrePrintProcess2(line, InputBufLen[line], 0x37, twolinepos);
                        if (length + 80 < segw / COEF) return 0x37;
                    }
                    length = PrePrintProcess2(line, InputBufLen[line], 0x36, twolinepos);
                    if (length + 64 < segw / COEF) return 0x36;
                    length = PrePrintProcess2(line, InputBufLen[line], 0x35, twolinepos);
                    if (length + 57 < segw / COEF) return 0x35;
                    length = PrePrintProcess2(line, InputBufLen[line], 0x34, twolinepos);
                    if (length + 57 < segw / COEF) return 0x34;
                    length = PrePrintProcess2(line, InputBufLen[line], 0x33, twolinepos);
                    if (length + 57 < segw / COEF) return 0x33;
                    length = PrePrintProcess2(line, InputBufLen[line], 0x32, twolinepos);
                    if (length + 57 < segw / COEF) return 0x32;
                    else return 0x31;
                }
            }
            // Any other Material or MaterialSize value gets '1' without measuring.
            return 0x31;
        }
        /// <summary>
        /// Counts the labels held in rows 1 to sendline - 1 and returns that count plus 1, the
        /// 1-based number of the first label at row sendline. A serial row adds (InputEndSns -
        /// InputStartSns + 1) * REPEATNUM. A plain row adds REPEATNUM, or 1 when REPEATNUM is 0 or
        /// 1. For example, a plain row with REPEATNUM 1 followed by a serial row from 3 to 5 with
        /// REPEATNUM 2 gives 1 + 6 = 7, so sendline 3 returns 8.
        /// </summary>
        private ushort getStartLine(ushort sendline)
        {
            ushort ii;
            ushort i = 1;
            byte sncount = 0;
            ushort labels = 0;

            while (i < sendline)
            {
                // Empty rows, and rows holding only byte 29, add no labels.
                if (InputBufLen[i] > 0)
                {
                    byte havegraph = 0;
                    for (ii = 0; ii < InputBufLen[i]; ii++)
                    {
                        if (InputBuf[i, ii] != 29)
                        {
                            havegraph = 1; //去除中间加有29的数组信息
                            break;
                        }
                    }
                    if (havegraph == 1)
                    {
                        // Serial types 1 to 4 all use the size of the range. For any other nonzero
                        // type, sncount keeps its value from the last serial row counted, or 0 if
                        // there was none.
                        if (InputSNTypes[i] != 0)
                        {
                            if ((InputSNTypes[i] == 1 || InputSNTypes[i] == 2))
                            {
                                sncount = (byte)(InputEndSns[i] - InputStartSns[i] + 1);
                            }
                            else if ((InputSNTypes[i] == 3 || InputSNTypes[i] == 4))
                            {
                                sncount = (byte)(InputEndSns[i] - InputStartSns[i] + 1);
                            }
                            labels = (ushort)(labels + sncount * REPEATNUM[i]);
                        }
                        else
                        {
                            if (REPEATNUM[i] > 1)
                            {
                                labels = (ushort)(labels + REPEATNUM[i]);

                            }
                            else
                            {
                                labels++;

                            }
                        }

                    }
                }
                i++;
            }
            return (ushort)(labels + 1);

        }

        /// <summary>
        /// Sends one print run. After ReplaceSegmentBySN(startline, endline), it writes a header
        /// packet for each non-empty row from 1 to LastRow. It then writes one packet with the copy
        /// count and the number of rows that will print, sets SendNum and updates the progress
        /// boxes. Printtime counts the calls and is used by the resume path. With copys 0 it
        /// returns before anything is sent.
        /// </summary>
        private void printfunc(ushort copys, ushort startline, ushort endline)
        {
            ushort ii, row;
            byte twolinepos;
            ushort pos, havechar;

            //发送本体信息

            if (copys == 0) return;


            ReplaceSegmentBySN(startline, endline);
            PrintSegSum = 0;     //替代后的标签总数
            if (ReplacedSum == 1)
            {
                if (InputBufLen[1] == 0) return;//总行数唯一的时候如果为空格则直接返回去除掉只有一节而且是空的标签打印  
            }
            //发送本体

            for (ii = 1; ii <= LastRow; ii++)
            {
                if (InputBufLen[ii] > 0)
                {
                    // Header layout: [2] row number (low byte only, so row 256 sends 0), [3] 0,
                    // [4] size code, [5] segment length, [6] decorate mode, [7] direction, [8]
                    // 0xa5, [9] 0xa6. Bytes 0 and 1 keep whatever the array already holds.
                    Tx2PrintChars[2] = (byte)ii;

                    startsegpos = 3;
                    Tx2PrintChars[3] = 0;
                    byte charsize = CharSizes[ii];
                    // 'A' asks for an automatic size. The split index is found and
                    // CalCharSize4AutoCharSize picks a digit code, so the packet carries that code
                    // and never 'A'.
                    if (charsize == 'A')
                    {
                        twolinepos = ContainsChar(ii, CH_TWOLINE, InputBufLen[ii]);
                        charsize = CalCharSize4AutoCharSize(ii, twolinepos);
                    }
                    Tx2PrintChars[++startsegpos] = charsize;

                    Tx2PrintChars[++startsegpos] = SegLens[ii];
                    Tx2PrintChars[++startsegpos] = DecorateModes[ii];
                    Tx2PrintChars[++startsegpos] = PrintDirections[ii];
                    Tx2PrintChars[++startsegpos] = 0xa5;
                    Tx2PrintChars[++startsegpos] = 0xa6;


                    // startsegpos ends at 9, so 10 bytes are sent for each row.
                    serialPort1.Write(Tx2PrintChars, 0, startsegpos + 1);

                }

            }

            //发送重复次数
            for (ii = 1; ii <= ReplacedSum; ii++)
            {
                // Counts how many of the ReplacedSum entries map, through getLineIndex, to a row
                // inside the range that has a byte other than space (32). PrintType 3 takes its
                // range from the nUDStart and nUDEnd values; other types use startline and
                // endline.
                if (PrintType == 3)
                {
                    row = getLineIndex(ii, PrintType, (ushort)nUDStart.Value);
                    if (row > nUDEnd.Value || row < nUDStart.Value)
                        continue;
                }
                else
                {
                    row = getLineIndex(ii, PrintType, 1);
                    if (row > endline || row < startline)
                        continue;
                }
                if (InputBufLen[row] == 0)
                {
                    continue;
                }
                else if (InputBufLen[row] > 0)
                {
                    havechar = 0;
                    for (pos = 0; pos < InputBufLen[row]; pos++)
                    {
                        if (InputBuf[row, pos] != 32)
                        {
                            havechar = 1;
                            break;
                        }
                    }
                    if (havechar == 0) continue;
                    else PrintSegSum++;
                }

            }
            // copys and PrintSegSum are sent high byte first, so copys 300 gives 0x01 then 0x2C.
            // Eight bytes are written, so bytes 0, 1, 6 and 7 come from the array's existing
            // contents.
            Tx2PrintRepeat[2] = (byte)(copys >> 8);
            Tx2PrintRepeat[3] = (byte)(copys & 0xff);
            Tx2PrintRepeat[4] = (byte)(PrintSegSum >> 8);
            Tx2PrintRepeat[5] = (byte)(PrintSegSum & 0xff);
            serialPort1.Write(Tx2PrintRepeat, 0, 8);

            // A fresh run starts SendNum at 1 for PrintType 3 and at startline otherwise. For
            // PrintType 3, a resumed run uses getStartLine(startline) + Printtime, so each earlier
            // call moves it one further on. For other types a resumed run steps SendNum by one.
            if (RestorePrintBZ == 0)
            {
                if (PrintType == 3)
                {
                    SendNum = 1;
                }
                else
                    SendNum = startline;
            }
            else
            {
                if (PrintType == 3)
                    SendNum = (ushort)(getStartLine(startline) + Printtime);
                else
                    SendNum++;
            }


            GetSegmentZM(1);
            panelPrintInfo.Visible = true;


            // The total shown is copys * PrintSegSum cast to ushort, so 3 copies of 4 rows show 0
            // of 12. A product above 65535 wraps.
            IsPrintingDisp(0, (ushort)(copys * PrintSegSum));

            Printtime++;
        }

        /// <summary>
        /// Finds the split marker CH_TWOLINE from index 1 onward and skips a marker that follows
        /// 0x80. Index 0 is never returned as a match, so 0 here only means none was found. With M
        /// for the marker, "AB" M "CD" returns 2.
        /// </summary>
        private byte ContainsTWOLINEChar(byte[] chars, byte charnums)
        {

            //返回指定行的某个字符的位置
            byte i;
            byte charpos = 0;

            //第1个字符之后面的字符才有可能要双行
            for (i = 1; i < charnums; i++)
            {
                if (chars[i] == CH_TWOLINE && chars[i - 1] != 0x80)
                {
                    charpos = i;
                    break;
                }
            }
            return charpos;
        }

        private void IsPrintingDisp(ushort cur, ushort sum)
        {
            // cur is clamped so the printed count never shows above the total.
            if (cur > sum)
                cur = sum;
            tbAll.Text = sum.ToString();
            tbPrinted.Text = cur.ToString();
        }
        /// <summary>
        /// Finds label number sendline, counting from row startline. It copies that label's row
        /// into CurrentInputBuf and CurrentInputBufLen and returns 1, or returns 0 if the rows up
        /// to LastRow hold fewer labels. Labels are counted as in getStartLine, but the copy also
        /// fills in the label's serial value and resolves 167 escapes.
        /// </summary>
        private byte getPrintLineInput(ushort sendline, ushort startline)
        {
            byte ii;
            ushort row = 0;
            byte letter = 0;
            byte sncount = 0;
            byte jj, k;
            ushort labels = 0;
            ushort number = 0;

            if (PrintType != 3)
            {
                // For a PrintType other than 3, sendline wraps into 1 to ReplacedSum: with
                // ReplacedSum 4, 9 gives 1 and 8 gives 4. A ReplacedSum of 0 makes % throw
                // DivideByZeroException.
                sendline = (ushort)(sendline % ReplacedSum);
                if (sendline == 0)
                    sendline = ReplacedSum;
            }
            row = startline;
            while (row <= LastRow)
            {
                if (InputBufLen[row] > 0)
                {
                    byte havegraph = 0;
                    for (ii = 0; ii < InputBufLen[row]; ii++)
                    {
                        // Rows made only of byte 29 are passed over without being counted, as in
                        // getStartLine.
                        if (InputBuf[row, ii] != 29)
                        {
                            havegraph = 1;
                            break;
                        }
                    }

                    if (havegraph == 1)
                    {
                        if (InputSNTypes[row] != 0)
                        {
                            if ((InputSNTypes[row] == 1 || InputSNTypes[row] == 2))
                            {
                                // letter and number start at the range's first value and step once
                                // for each serial value passed. For a range at the start, with
                                // REPEATNUM 2 and a start of 5, labels 1 and 2 get 5 and labels 3
                                // and 4 get 6.
                                sncount = (byte)(InputEndSns[row] - InputStartSns[row] + 1);
                                letter = (byte)(InputStartSns[row]);
                            }
                            else if ((InputSNTypes[row] == 3 || InputSNTypes[row] == 4))
                            {
                                number = (ushort)(InputStartSns[row]);
                                sncount = (byte)(InputEndSns[row] - InputStartSns[row] + 1);
                            }
                            // Each serial value in the range stands for REPEATNUM[row] labels.
                            // labels keeps counting across rows until it reaches sendline.
                            for (ii = 1; ii <= sncount; ii++)
                            {
                                labels = (ushort)(labels + REPEATNUM[row]);
                                if (labels >= sendline)
                                {
                                    CurrentInputBufLen = InputBufLen[row];

                                    // The row is copied first, so placeholders are replaced only
                                    // in the copy and InputBuf keeps them for later labels.
                                    for (jj = 0; jj < CurrentInputBufLen; jj++)
                                    {
                                        CurrentInputBuf[jj] = InputBuf[row, jj];
                                    }

                                    for (jj = 0; jj < CurrentInputBufLen; jj++)
                                    {
                                        // Only the first placeholder not preceded by 0x80 is
                                        // replaced. Bytes 5 and 6 become the serial value as one
                                        // raw byte. Byte 3 becomes the decimal digits of number with
                                        // no padding. Byte 4 always becomes three digits.
                                        if (CurrentInputBuf[jj] == 5 || CurrentInputBuf[jj] == 6)
                                        {
                                            if (jj == 0 || (jj > 0 && CurrentInputBuf[jj - 1] != 0x80))
                                            {
                                                // A letter placeholder is swapped in place, so the
                                                // length does not change.
                                                CurrentInputBuf[jj] = letter;
                                                break;
                                            }
                                        }
                                        else if (CurrentInputBuf[jj] == 3)
                                        {
                                            if (jj == 0 || (jj > 0 && CurrentInputBuf[jj - 1] != 0x80))
                                            {
                                                // A number of 1000 or more matches no branch here,
                                                // so the placeholder byte stays in place.
                                                if (number < 10)
                                                {
                                                    CurrentInputBuf[jj] = (byte)(number + 48);
                                                }
                                                else if (number < 100)
                                                {
                                                    // Makes room for the second digit by shifting the
                                                    // tail right one place. For example, "A\x03B" with
                                                    // number 42 becomes "A42B" and the length grows by 1.
                                                    for (k = (byte)(CurrentInputBufLen - 1); k >= jj + 1; k--)
                                                        CurrentInputBuf[k + 1] = CurrentInputBuf[k];
                                                    CurrentInputBuf[jj] = (byte)(number / 10 + 48);
                                                    CurrentInputBuf[jj + 1] = (byte)(number % 10 + 48);
                                                    CurrentInputBufLen++;
                                                }
                                                else if (number < 1000)
                                                {
                                                    // Three digits need two extra bytes: 123 gives '1',
                                                    // '2', '3' and the length grows by 2.
                                                    for (k = (byte)(CurrentInputBufLen - 1); k >= jj + 1; k--)
                                                        CurrentInputBuf[k + 2] = CurrentInputBuf[k];
                                                    CurrentInputBuf[jj] = (byte)(number / 100 + 48);
                                                    CurrentInputBuf[jj + 1] = (byte)(number / 10 % 10 + 48);
                                                    CurrentInputBuf[jj + 2] = (byte)(number % 10 + 48);
                                                    CurrentInputBufLen += 2;
                                                }
                                                break;
                                            }
                                        }
                                        else if (CurrentInputBuf[jj] == 4)
                                        {
                                            if (jj == 0 || (jj > 0 && CurrentInputBuf[jj - 1] != 0x80))
                                            {
                                                // Always uses three digits, so number 7 gives "007"
                                                // and the length grows by 2.
                                                for (k = (byte)(CurrentInputBufLen - 1); k >= jj + 1; k--)
                                                    CurrentInputBuf[k + 2] = CurrentInputBuf[k];
                                                CurrentInputBuf[jj] = (byte)(number / 100 + 48);
                                                CurrentInputBuf[jj + 1] = (byte)(number / 10 % 10 + 48);
                                                CurrentInputBuf[jj + 2] = (byte)(number % 10 + 48);
                                                CurrentInputBufLen += 2;
                                                break;
                                            }

                                        }
                                    }

                                    // Each 167 byte and the byte after it collapse into one byte
                                    // from ANSI2866BM. The tail shifts left and the length drops
                                    // by one, so 'X', 167, c, 'Y' becomes 'X', ANSI2866BM(c), 'Y'.
                                    // jj is then reset to 0, and the loop's increment resumes the
                                    // scan at index 1.
                                    for (jj = 0; jj < CurrentInputBufLen; jj++)
                                    {
                                        if (CurrentInputBuf[jj] == 167)
                                        {
                                            CurrentInputBuf[jj] = ANSI2866BM(CurrentInputBuf[jj + 1]);  //将特殊字符的ANSI码替换为工选码
                                            for (k = (byte)(jj + 1); k < CurrentInputBufLen; k++)
                                                CurrentInputBuf[k] = CurrentInputBuf[k + 1];
                                            CurrentInputBufLen--;
                                            jj = 0;
                                        }
                                    }

                                    return 1;
                                }

                                // This serial value did not reach sendline, so the next value in
                                // the range is used for the following REPEATNUM labels.
                                if ((InputSNTypes[row] == 1 || InputSNTypes[row] == 2))
                                {
                                    letter++;
                                }
                                else if ((InputSNTypes[row] == 3 || InputSNTypes[row] == 4))
                                {
                                    number++;
                                }
                            }
                        }
                        else
                        {
                            // A plain row adds REPEATNUM labels, or 1 when REPEATNUM is 0 or 1.
                            if (REPEATNUM[row] > 1)
                            {
                                labels = (ushort)(labels + REPEATNUM[row]);
                            }
                            else
                            {
                                labels++;
                            }
                            if (labels >= sendline)
                            {
                                // Resolves 167 escapes while copying, so the final length is the
                                // number of bytes written, not InputBufLen[row].
                                int len = 0;
                                CurrentInputBufLen = InputBufLen[row];

                                for (k = 0; k < CurrentInputBufLen; k++)
                                {
                                    if (InputBuf[row, k] == 167)
                                    {
                                        CurrentInputBuf[len++] = ANSI2866BM(InputBuf[row, k + 1]);
                                        k++;
                                    }
                                    else
                                        CurrentInputBuf[len++] = InputBuf[row, k];
                                }

                                // Convert.ToByte throws OverflowException if more than 255 bytes
                                // were written.
                                CurrentInputBufLen = System.Convert.ToByte(len);
                                CurrentInputBuf[CurrentInputBufLen] = 0x00;       //结束序列号
                                return 1;
                            }
                        }
                    }

                }
                row++;
            }
            // CurrentInputBuf is left unchanged when no row reaches sendline.
            return 0;
        }

    }
}
