/*
 * Renders one print line into a column bitmap, sends it over the serial port, and checks whether
 * typed text fits a row. GetSegmentZM picks the line for the current send count. It loads each
 * glyph from the file RUSSIA311 through Get_ASCII_ZM or Get_866RUSSIA_ZM, and the Convert methods
 * turn row-ordered bits into column bytes. Each glyph is trimmed to the width from getLetterWidth,
 * and the result is framed in Tx2PrintData. FontOption, set from the font combo box, selects both
 * the width tables and the glyph block in the file. judgeLineChars reuses the same width tables to
 * decide whether text fits a segment.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;
using System.IO;

namespace COM_A
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Returns the column width of one character code for a font option and a size given as an
        /// ASCII digit. Size '1' is row 0 of every table, so charsize - 0x31 is the row. Fonts 2 to
        /// 5 choose a table by code range. Any code that no branch matches returns 0, and so does
        /// any font outside 1 to 5. For example, '[' (0x5b) in font 2 at size '3' reads row 2,
        /// column 22 of the spacing table.
        /// </summary>
        private byte getLetterWidth(byte font, byte charsize, byte letter)
        {
            byte get_width = 0;
            // Font option 1 keeps one width per size for every character, so the result does not
            // depend on letter.
            if (font == 0x01)
            {
                get_width = BlackZMWidth[charsize - 0x31];
                return get_width;
            }
            if (font == 0x02)
            {
                if (letter >= (byte)'a' && letter <= (byte)'z')
                {
                    get_width = Arial[charsize - 0x31, letter - (byte)'a'];
                }
                else if (letter >= (byte)'A' && letter <= (byte)'Z')
                {
                    get_width = Arialupper[charsize - 0x31, letter - (byte)'A'];
                }
                else if (letter >= (byte)'0' && letter <= (byte)'9')
                {
                    get_width = ArialNUM[charsize - 0x31, letter - (byte)'0'];
                }
                else if (letter <= 0x20)
                {
                    // Every code up to 0x20, space and control codes alike, is measured as column
                    // 0 of the font 2 spacing table.
                    get_width = ArialSP[charsize - 0x31, 0x00];
                }
                else if (letter >= 0x21 && letter <= 0x2f)
                {
                    // Punctuation is packed into one 32-column table in code order. 0x21-0x2f fill
                    // columns 0-14, 0x3a-0x40 fill 15-21, 0x5b-0x60 fill 22-27 and 0x7b-0x7e fill
                    // 28-31. The added offsets keep these runs contiguous.
                    get_width = ArialSP[charsize - 0x31, letter - 0x21];
                }
                else if (letter >= 0x3a && letter <= 0x40)
                {
                    get_width = ArialSP[charsize - 0x31, letter - 0x3a + 0x0f];
                }
                else if (letter >= 0x5b && letter <= 0x60)
                {
                    get_width = ArialSP[charsize - 0x31, letter - 0x5b + 0x16];
                }
                else if (letter >= 0x7b && letter <= 0x7e)
                {
                    get_width = ArialSP[charsize - 0x31, letter - 0x7b + 0x1C];
                }
                else if (letter >= 0x81 && letter <= 0x85)
                {
                    // Upper-table columns: 0xFF is column 0, 0x81-0x85 fill 1-5, 0xF0 is column 6
                    // and 0x86-0x9F fill 7-32. The offset changes from 0x80 to 0x7F to leave
                    // column 6 free for 0xF0, so 0x86 lands in column 7.
                    get_width = R_Arialupper[charsize - 0x31, letter - 0x80];
                }
                else if (letter >= 0x86 && letter <= 0x9F)
                {
                    get_width = R_Arialupper[charsize - 0x31, letter - 0x7F];
                }
                else if (letter == 0xF0)
                {
                    get_width = R_Arialupper[charsize - 0x31, 6];
                }
                else if (letter == 0xFF)
                {
                    get_width = R_Arialupper[charsize - 0x31, 0];
                }
                else if (letter >= 0xa0 && letter <= 0xa5)
                {
                    // Lower-table columns: 0xA0-0xA5 fill 0-5, 0xF1 takes 6, 0xA6-0xAF fill 7-16,
                    // 0xE0-0xEF fill 17-32 and 0xFC takes 33. For example, 0xE0 - 0xCF gives
                    // column 17.
                    get_width = R_Arial[charsize - 0x31, letter - 0xA0];
                }
                else if (letter >= 0xa6 && letter <= 0xaf)
                {
                    get_width = R_Arial[charsize - 0x31, letter - 0x9F];
                }
                else if (letter >= 0xe0 && letter <= 0xef)
                {
                    get_width = R_Arial[charsize - 0x31, letter - 0xCF];
                }
                else if (letter == 0xF1)
                {
                    get_width = R_Arial[charsize - 0x31, 6];
                }
                else if (letter == 0xFC)
                {
                    get_width = R_Arial[charsize - 0x31, 33];
                }
                return get_width;
            }
            // Same code ranges and column layout as font 2, read from the bold tables of this
            // font.
            if (font == 0x03)
            {
                if (letter >= (byte)'a' && letter <= (byte)'z')
                {
                    get_width = Arialbd[charsize - 0x31, letter - (byte)'a'];
                }
                else if (letter >= (byte)'A' && letter <= (byte)'Z')
                {
                    get_width = Arialbdupper[charsize - 0x31, letter - (byte)'A'];
                }
                else if (letter >= (byte)'0' && letter <= (byte)'9')
                {
                    get_width = ArialbdNUM[charsize - 0x31, letter - (byte)'0'];
                }
                else if (letter <= 0x20)
                {
                    // Codes up to 0x20 still use the font 2 spacing table here, not this font's
                    // own.
                    get_width = ArialSP[charsize - 0x31, 0x00];
                }
                else if (letter >= 0x21 && letter <= 0x2f)
                {
                    get_width = ArialbdSP[charsize - 0x31, letter - 0x21];
                }
                else if (letter >= 0x3a && letter <= 0x40)
                {
                    get_width = ArialbdSP[charsize - 0x31, letter - 0x3a + 0x0f];
                }
                else if (letter >= 0x5b && letter <= 0x60)
                {
                    get_width = ArialbdSP[charsize - 0x31, letter - 0x5b + 0x16];
                }
                else if (letter >= 0x7b && letter <= 0x7e)
                {
                    get_width = ArialbdSP[charsize - 0x31, letter - 0x7b + 0x1C];
                }
                else if (letter >= 0x81 && letter <= 0x85)
                {
                    get_width = R_Arialbdupper[charsize - 0x31, letter - 0x80];
                }
                else if (letter >= 0x86 && letter <= 0x9F)
                {
                    get_width = R_Arialbdupper[charsize - 0x31, letter - 0x7F];
                }
                else if (letter == 0xF0)
                {
                    get_width = R_Arialbdupper[charsize - 0x31, 6];
                }
                else if (letter == 0xFF)
                {
                    get_width = R_Arialbdupper[charsize - 0x31, 0];
                }
                else if (letter >= 0xa0 && letter <= 0xa5)
                {
                    get_width = R_Arialbd[charsize - 0x31, letter - 0xA0];
                }
                else if (letter >= 0xa6 && letter <= 0xaf)
                {
                    get_width = R_Arialbd[charsize - 0x31, letter - 0x9F];
                }
                else if (letter >= 0xe0 && letter <= 0xef)
                {
                    get_width = R_Arialbd[charsize - 0x31, letter - 0xCF];
                }
                else if (letter == 0xF1)
                {
                    get_width = R_Arialbd[charsize - 0x31, 6];
                }
                else if (letter == 0xFC)
                {
                    get_width = R_Arialbd[charsize - 0x31, 33];
                }
                return get_width;
            }
            // Same ranges and column layout as font 2, with this font's tables; codes up to 0x20
            // again read the font 2 spacing table.
            if (font == 0x04)
            {
                if (letter >= (byte)'a' && letter <= (byte)'z')
                {
                    get_width = Calibri[charsize - 0x31, letter - (byte)'a'];
                }
                else if (letter >= (byte)'A' && letter <= (byte)'Z')
                {
                    get_width = Calibriupper[charsize - 0x31, letter - (byte)'A'];
                }
                else if (letter >= (byte)'0' && letter <= (byte)'9')
                {
                    get_width = CalibriNUM[charsize - 0x31, letter - (byte)'0'];
                }
                else if (letter <= 0x20)
                {
                    get_width = ArialSP[charsize - 0x31, 0x00];
                }
                else if (letter >= 0x21 && letter <= 0x2f)
                {
                    get_width = CalibriSP[charsize - 0x31, letter - 0x21];
                }
                else if (letter >= 0x3a && letter <= 0x40)
                {
                    get_width = CalibriSP[charsize - 0x31, letter - 0x3a + 0x0f];
                }
                else if (letter >= 0x5b && letter <= 0x60)
                {
                    get_width = CalibriSP[charsize - 0x31, letter - 0x5b + 0x16];
                }
                else if (letter >= 0x7b && letter <= 0x7e)
                {
                    get_width = CalibriSP[charsize - 0x31, letter - 0x7b + 0x1C];
                }
                else if (letter >= 0x81 && letter <= 0x85)
                {
                    get_width = R_Calibriupper[charsize - 0x31, letter - 0x80];
                }
                else if (letter >= 0x86 && letter <= 0x9F)
                {
                    get_width = R_Calibriupper[charsize - 0x31, letter - 0x7F];
                }
                else if (letter == 0xF0)
                {
                    get_width = R_Calibriupper[charsize - 0x31, 6];
                }
                else if (letter == 0xFF)
                {
                    get_width = R_Calibriupper[charsize - 0x31, 0];
                }
                else if (letter >= 0xa0 && letter <= 0xa5)
                {
                    get_width = R_Calibri[charsize - 0x31, letter - 0xA0];
                }
                else if (letter >= 0xa6 && letter <= 0xaf)
                {
                    get_width = R_Calibri[charsize - 0x31, letter - 0x9F];
                }
                else if (letter >= 0xe0 && letter <= 0xef)
                {
                    get_width = R_Calibri[charsize - 0x31, letter - 0xCF];
                }
                else if (letter == 0xF1)
                {
                    get_width = R_Calibri[charsize - 0x31, 6];
                }
                else if (letter == 0xFC)
                {
                    get_width = R_Calibri[charsize - 0x31, 33];
                }
                return get_width;
            }
            // Same ranges and column layout as font 2, with this font's bold tables and the shared
            // font 2 entry for codes up to 0x20.
            if (font == 0x05)
            {
                if (letter >= (byte)'a' && letter <= (byte)'z')
                {
                    get_width = Calibribd[charsize - 0x31, letter - (byte)'a'];
                }
                else if (letter >= (byte)'A' && letter <= (byte)'Z')
                {
                    get_width = Calibribdupper[charsize - 0x31, letter - (byte)'A'];
                }
                else if (letter >= (byte)'0' && letter <= (byte)'9')
                {
                    get_width = CalibribdNUM[charsize - 0x31, letter - (byte)'0'];
                }
                else if (letter <= 0x20)
                {
                    get_width = ArialSP[charsize - 0x31, 0x00];
                }
                else if (letter >= 0x21 && letter <= 0x2f)
                {
                    get_width = CalibribdSP[charsize - 0x31, letter - 0x21];
                }
                else if (letter >= 0x3a && letter <= 0x40)
                {
                    get_width = CalibribdSP[charsize - 0x31, letter - 0x3a + 0x0f];
                }
                else if (letter >= 0x5b && letter <= 0x60)
                {
                    get_width = CalibribdSP[charsize - 0x31, letter - 0x5b + 0x16];
                }
                else if (letter >= 0x7b && letter <= 0x7e)
                {
                    get_width = CalibribdSP[charsize - 0x31, letter - 0x7b + 0x1C];
                }
                else if (letter >= 0x81 && letter <= 0x85)
                {
                    get_width = R_Calibribdupper[charsize - 0x31, letter - 0x80];
                }
                else if (letter >= 0x86 && letter <= 0x9F)
                {
                    get_width = R_Calibribdupper[charsize - 0x31, letter - 0x7F];
                }
                else if (letter == 0xF0)
                {
                    get_width = R_Calibribdupper[charsize - 0x31, 6];
                }
                else if (letter == 0xFF)
                {
                    get_width = R_Calibribdupper[charsize - 0x31, 0];
                }
                else if (letter >= 0xa0 && letter <= 0xa5)
                {
                    get_width = R_Calibribd[charsize - 0x31, letter - 0xA0];
                }
                else if (letter >= 0xa6 && letter <= 0xaf)
                {
                    get_width = R_Calibribd[charsize - 0x31, letter - 0x9F];
                }
                else if (letter >= 0xe0 && letter <= 0xef)
                {
                    get_width = R_Calibribd[charsize - 0x31, letter - 0xCF];
                }
                else if (letter == 0xF1)
                {
                    get_width = R_Calibribd[charsize - 0x31, 6];
                }
                else if (letter == 0xFC)
                {
                    get_width = R_Calibribd[charsize - 0x31, 33];
                }
                return get_width;
            }
            // Reached only for a font option outside 1 to 5, which gives width 0.
            return get_width;
        }

        /// <summary>
        /// Renders the print line chosen by SendNum into InputBufZFZM and, when sendbz is 1, sends
        /// it as one frame. InputBufZFZM holds a two-byte big-endian length followed by column
        /// bytes, with one byte per 8-pixel band in each column. The method returns false only
        /// after handling a stop request. Otherwise it returns true, even if no line was rendered.
        /// </summary>
        private bool GetSegmentZM(byte sendbz)
        {
            short i;
            short labelcount = 0;

            ushort getlineindex;
            // Scratch space for one glyph; 650 bytes covers the largest glyph read, 72 x 72 pixels
            // at 648 bytes.
            byte[] FontBuf2 = new byte[650];
            ushort mm;

            // Byte 1 stays 0 so that the glyph loaders stop after byte 0 and read a single glyph.
            byte[] onechar = new byte[3];

            ushort sum = 0;

            ushort outindex, cntbufshow;
            short band;
            byte startadd2, endpos, cnt, ii, cntlines, cntlines2, contains_two_line;
            byte scriptmark=0;

            // A pending stop request ends the job. It writes the six bytes of Tx2PrintEnd, waits
            // 200 ms, and clears the counters and progress boxes before returning false, so no
            // line is rendered.
            if (StopPrintBZ == 0x01)
            {
                //emergency end
                serialPort1.Write(Tx2PrintEnd, 0, 6);
                Thread.Sleep(200);
                SendNum = 0;
                isPrinting = 0;
                StartPrintBz = 0;
                PrintType = 0;
                StopPrintBZ = 0x00;
                tbAll.Text = "0";
                tbPrinted.Text = "0";
                return false;
            }
            // Index 0 is forced empty, so any line that maps to index 0 is skipped by both passes
            // below.
            InputBufLen[0] = 0;
            if (ReplacedSum > 0)
            {
                // First pass counts the non-empty lines (labelcount) among the ReplacedSum
                // entries. PrintType 3 maps positions using the start value from nUDStart, and
                // other types start at 1.
                for (mm = 0x1; mm <= ReplacedSum; mm++)
                {
                    if (PrintType == 3)
                        getlineindex = getLineIndex(mm, PrintType, (ushort)nUDStart.Value);
                    else
                        getlineindex = getLineIndex(mm, PrintType, 0x01);
                    if (InputBufLen[getlineindex] > 0)
                        labelcount++;
                }
                for (mm = 0x1; mm <= ReplacedSum; mm++)
                {
                    if (PrintType == 3)
                        getlineindex = getLineIndex(mm, PrintType, (ushort)nUDStart.Value);
                    else
                        getlineindex = getLineIndex(mm, PrintType, 0x01);
                    if (InputBufLen[getlineindex] == 0x00)
                        continue;
                    sum++;
                    if (SendNum % labelcount == 0)
                    {
                        if (sum < labelcount)
                            continue;
                    }
                    else
                    {
                        if (sum % labelcount < SendNum % labelcount)
                            continue;
                    }
                    // Loads the chosen line's text; everything below reads it from CurrentInputBuf
                    // and CurrentInputBufLen.
                    if (PrintType == 3)
                        this.getPrintLineInput(sum, (ushort)nUDStart.Value);
                    else
                        this.getPrintLineInput(sum, 0x01);
                    // Checked once per line, because a two-line character affects both the
                    // automatic size and whether script markers take effect.
                    contains_two_line=ContainsTWOLINEChar(CurrentInputBuf,CurrentInputBufLen);

                    // 0x41 marks the automatic size, which is computed per line. Otherwise the
                    // stored ASCII digit minus 0x30 gives the numeric size 1 to 7, and CH_HXZX
                    // rows are indexed by size - 1.
                    if (CharSizes[getlineindex] == 0x41)
                    {
                        setcharsize = (byte)(CalCharSize4AutoCharSize(getlineindex, contains_two_line) - 0x30);
                    }
                    else
                    {
                        setcharsize = (byte)(CharSizes[getlineindex] - 0x30);
                    }
                    printdirection = PrintDirections[getlineindex];
                    // setcharsize2 is the smaller size used for script glyphs, and cntlines2 is
                    // the band count at full size. Script columns are padded up to cntlines2 so
                    // that every column in the line has the same height.
                    setcharsize2 = getScriptsize(setcharsize);
                    cntlines2 = CH_HXZX[setcharsize-1, 1];
                    if (CurrentInputBufLen >= 1)
                    {
                        // outindex counts raster bytes written. Each write pre-increments it and
                        // stores at outindex + 1, so data starts at index 2, behind the two length
                        // bytes. After three writes outindex is 3 and the bytes sit at indices 2,
                        // 3 and 4.
                        outindex = 0;
                        for (cnt = 0; cnt < CurrentInputBufLen;)
                        {
                            // Codes below 128 are loaded by Get_ASCII_ZM; higher codes fall
                            // through to the Get_866RUSSIA_ZM path further down.
                            if (CurrentInputBuf[cnt] < 128)
                            {
                                // A script marker is not drawn; it only makes the next glyph use
                                // the script size and padding. Markers are dropped when the line
                                // holds a two-line character or runs in direction 2.
                                if (CurrentInputBuf[cnt] == CH_UPPERSCRIPT || CurrentInputBuf[cnt] == CH_DOWNSCRIPT)
                                {
                                    if (contains_two_line > 0 || printdirection == 0x02)
                                        scriptmark = 0;
                                    else
                                        scriptmark = CurrentInputBuf[cnt];
                                    cnt++;
                                    continue;
                                }
                                else if (CurrentInputBuf[cnt] == CH_TWOLINE)
                                {
                                    // The two-line marker is not drawn; its only effect here is
                                    // through contains_two_line, computed above.
                                    cnt++;
                                    continue;
                                }
                                onechar[0] = CurrentInputBuf[cnt];
                                onechar[1] = 0x00;
                                if (scriptmark == 0x00)
                                    tempcharsize = setcharsize;
                                else
                                    tempcharsize = setcharsize2;
                                // In direction 1 the glyph arrives already converted to band
                                // order, startadd2 bytes per band. endpos is the glyph's own
                                // width, taken from the width tables with the size turned back
                                // into its ASCII digit. Only the first endpos columns are copied,
                                // so each character takes its proportional width.
                                this.Get_ASCII_ZM(onechar, FontBuf2, printdirection, tempcharsize);
                                endpos = getLetterWidth(FontOption, (byte)(tempcharsize+0x30), onechar[0]);
                                if (printdirection == 0x01)
                                {
                                    // Direction 1: for each column, the bands go out top to
                                    // bottom, and byte ii of band number band is read at ii +
                                    // startadd2 * band.
                                    startadd2 = CH_HXZX[tempcharsize-1, 0];
                                    cntlines = CH_HXZX[tempcharsize-1, 1];

                                    if (scriptmark == 0x00)
                                    {
                                        for (ii = 0; ii < endpos; ii++)
                                        {
                                            for (band = 0; band < cntlines; band++)
                                                InputBufZFZM[++outindex + 1] = FontBuf2[ii + startadd2 * band];
                                        }
                                    }
                                    else if (scriptmark == CH_UPPERSCRIPT)
                                    {
                                        // Superscript: the glyph bands come first, then cntlines2
                                        // - cntlines zero bytes, so the small glyph sits at the
                                        // top of a full-height column. If full size had 7 bands
                                        // and script size 5, each column would end with 2 zero
                                        // bytes.
                                        for (ii = 0; ii < endpos; ii++)
                                        {
                                            for (band = 0; band < cntlines; band++)
                                                InputBufZFZM[++outindex + 1] = FontBuf2[ii + startadd2 * band];
                                            for (band = 0; band < cntlines2 - cntlines; band++)
                                                InputBufZFZM[++outindex + 1] = 0;
                                        }
                                    }
                                    else if (scriptmark == CH_DOWNSCRIPT)
                                    {
                                        // Subscript: the zero bytes come first, which places the
                                        // glyph at the bottom of the column.
                                        for (ii = 0; ii < endpos; ii++)
                                        {
                                            for (band = 0; band < cntlines2 - cntlines; band++)
                                                InputBufZFZM[++outindex + 1] = 0;
                                            for (band = 0; band < cntlines; band++)
                                                InputBufZFZM[++outindex + 1] = FontBuf2[ii + startadd2 * band];
                                        }
                                    }
                                    // A marker applies to one glyph only.
                                    if (scriptmark > 0x00)
                                    {
                                        scriptmark = 0x00;
                                    }
                                }
                                else
                                {
                                    // Other directions copy a fixed cell without width trimming.
                                    // They read startadd2 rows of cntlines bytes each from the
                                    // unconverted glyph and emit each row last byte first. Markers
                                    // are cleared in direction 2, so tempcharsize equals
                                    // setcharsize there.
                                    startadd2 = CH_HXZX[setcharsize-1, 0];
                                    cntlines = CH_HXZX[tempcharsize-1, 1];
                                    for (ii = 0; ii < startadd2; ii++)
                                    {
                                        for (band = (short)(cntlines - 1); band >= 0; band--)
                                        {
                                            InputBufZFZM[++outindex + 1] = FontBuf2[cntlines * ii + band];
                                        }
                                    }
                                    if (scriptmark > 0x00)
                                    {
                                        scriptmark = 0x00;
                                    }
                                }
                                cnt++;
                                continue;
                            }
                            // Codes of 128 and up follow the same layout rules. The glyph comes
                            // from Get_866RUSSIA_ZM, and the width comes from the upper ranges of
                            // getLetterWidth.
                            onechar[0] = CurrentInputBuf[cnt++];
                            onechar[1] = 0x00;
                            if (scriptmark == 0x00)
                                tempcharsize = setcharsize;
                            else
                                tempcharsize = setcharsize2;
                            endpos = getLetterWidth(FontOption, Convert.ToByte(tempcharsize + 0x30), onechar[0]);
                            startadd2 = CH_HXZX[tempcharsize-1, 0];
                            cntlines = CH_HXZX[tempcharsize-1, 1];
                            Get_866RUSSIA_ZM(onechar, FontBuf2, printdirection, tempcharsize);
                            if (printdirection == 0x01)
                            {
                                if (scriptmark == 0x00)
                                {
                                    for (ii = 0; ii < endpos; ii++)
                                    {
                                        for (band = 0; band < cntlines; band++)
                                            InputBufZFZM[++outindex + 1] = FontBuf2[ii + startadd2 * band];
                                    }
                                }
                                else if (scriptmark == CH_UPPERSCRIPT)
                                {
                                    for (ii = 0; ii < endpos; ii++)
                                    {
                                        for (band = 0; band < cntlines; band++)
                                            InputBufZFZM[++outindex + 1] = FontBuf2[ii + startadd2 * band];
                                        for (band = 0; band < cntlines2 - cntlines; band++)
                                            InputBufZFZM[++outindex + 1] = 0;
                                    }
                                }
                                else if (scriptmark == CH_DOWNSCRIPT)
                                {
                                    for (ii = 0; ii < endpos; ii++)
                                    {
                                        for (band = 0; band < cntlines2 - cntlines; band++)
                                            InputBufZFZM[++outindex + 1] = 0;
                                        for (band = 0; band < cntlines; band++)
                                            InputBufZFZM[++outindex + 1] = FontBuf2[ii + startadd2 * band];
                                    }
                                }
                            }
                            else
                            {
                                // Fixed cell here as well, with each row emitted last byte first,
                                // as in the branch for codes below 128.
                                startadd2 = CH_HXZX[tempcharsize-1, 0];
                                for (ii = 0; ii < startadd2; ii++)
                                {
                                    for (band = (short)(cntlines - 1); band >= 0; band--)
                                        InputBufZFZM[++outindex + 1] = FontBuf2[ii * cntlines + band];
                                }
                            }
                            // Clears the marker after the glyph, in whichever direction it was
                            // drawn.
                            if (scriptmark > 0x00)
                                scriptmark = 0x00;
                        }
                        // Stores the byte count big-endian ahead of the data; for example, 300
                        // bytes gives 0x01 then 0x2C.
                        InputBufZFZM[0] = (byte)(outindex >> 8);
                        InputBufZFZM[1] = (byte)(outindex & 0x00ff);
                    }
                    // With one copy the loop stops only when sum reaches SendNum. With more copies
                    // it stops at the first line matching SendNum modulo labelcount. InputBufZFZM
                    // keeps whatever line was rendered last.
                    if (PrintCopies == 0x01)
                    {
                        if (sum == SendNum)
                            break;
                    }
                    else
                    {
                        if (sum % labelcount == SendNum % labelcount)
                            break;
                    }
                }
            }
            // The frame is built in Tx2PrintData. Byte 2 is 0, bytes 3-4 hold the raster length,
            // 5-6 the value from PrePrintProcess, 7-8 the line index and 9 the text length. The
            // text, the raster and the trailer bytes 165 and 166 follow. Bytes 0 and 1 are not
            // written here.
            if (sendbz == 0x01)
            {
                cntbufshow = (ushort)((InputBufZFZM[0] << 8) + InputBufZFZM[1]);
                Tx2PrintData[2] = 0x00;
                // Uses setcharsize as the loop left it, turned back into its ASCII digit.
                int printlen = PrePrintProcess((byte)(setcharsize + 0x30));
                Tx2PrintData[5] = (byte)(printlen >> 8);
                Tx2PrintData[6] = (byte)(printlen & 0x00ff);
                Tx2PrintData[3] = InputBufZFZM[0];
                Tx2PrintData[4] = InputBufZFZM[1];
                // The line index is recomputed from SendNum itself, not from the loop's sum.
                if (PrintType == 3)
                    getlineindex = getLineIndex(SendNum, PrintType, (ushort)nUDStart.Value);
                else
                    getlineindex = getLineIndex(SendNum, PrintType, 0x01);
                Tx2PrintData[7] = (byte)(getlineindex >> 8);
                Tx2PrintData[8] = (byte)(getlineindex & 0x00ff);
                // Pre-incrementing from 9 puts the first text byte at index 10; index 9 is filled
                // after the loop with the text length. With 3 text bytes and 100 raster bytes, the
                // text takes indices 10-12, the raster 13-112 and the trailer 113-114, so 115
                // bytes are written.
                startsegpos = 9;
                outindex = 0;
                for (i = 0; i < CurrentInputBufLen; i++)
                {
                    Tx2PrintData[++startsegpos] = CurrentInputBuf[outindex++];
                }
                Tx2PrintData[9] = CurrentInputBufLen;
                outindex = 0;
                for (i = 0; i < cntbufshow; i++)
                {
                    // outindex + 2 skips the two length bytes at the front of InputBufZFZM.
                    Tx2PrintData[++startsegpos] = InputBufZFZM[outindex + 2];
                    outindex++;
                }
                Tx2PrintData[++startsegpos] = 165;
                Tx2PrintData[++startsegpos] = 166;
                serialPort1.Write(Tx2PrintData, 0, startsegpos + 1);
            }
            return true;
        }

        /// <summary>
        /// Shows the chosen family in the grid at 12 points and stores SelectedIndex + 1, so the
        /// first item becomes font option 1. With no selection (index -1), FontOption becomes 0. In
        /// that case getLetterWidth returns 0 and the glyph loaders keep a base of 0.
        /// </summary>
        private void cmbFont2_SelectedIndexChanged(object sender, EventArgs e)
        {
            dataGridView1.DefaultCellStyle.Font = new Font(cmbFont2.Text, 12);
            FontOption = (byte)(cmbFont2.SelectedIndex+0x01);
        }

        /// <summary>
        /// Rewrites one glyph in place at p[pos] from row order (cols / 8 bytes per row, leftmost
        /// pixel in bit 7) to band order. Each 8-row band becomes cols bytes, one per column, with
        /// the band's top row in bit 0. For a 24 x 24 glyph, the pixel at row 10, column 5 lands in
        /// bit 2 of p[pos + 24 + 5].
        /// </summary>
        private void ConvertASCIIZM(byte[] p, short pos, ushort cols, ushort lines)
        {
            int i, cols2, j;
            int temp, cntline;
            byte temp2,mm;

            // Rows are first copied here because the output overwrites the input; the 96 x 9 shape
            // allows up to 96 rows and 72 pixels across.
            byte[,] BK1FONT1 = new byte[96, 9];
            cols2 = cols >> 3;
            for (i = 0; i < cols2; i++)   //i -->column
            {
                j = 0;
                for (temp = 0; temp < lines; temp++, j++)    //j-->row
                    BK1FONT1[temp, i] = p[pos + cols2 * j + i];
            }
            for (cntline = 0; cntline < (lines >> 3); cntline++)
            {
                for (mm = 0; mm < (cols >> 3); mm++)
                {
                    for (i = 0; i < 8; i++)
                    {
                        temp2 = 0;
                        for (j = 0; j < 8; j++)
                        {
                            // Bit 7 - i of the row byte is column 8 * mm + i; row j of the band
                            // becomes bit j of the output byte.
                            temp = ((BK1FONT1[j + (cntline << 3), mm] >> (7 - i)) & 1);
                            temp2 = (byte)(temp2 + (temp << j));
                        }
                        // Band cntline starts cols bytes after the band before it, and column
                        // group mm starts 8 bytes further on.
                        p[pos + i + cols * cntline + 8 * mm] = temp2;
                    }
                }
            }
        }
        /// <summary>
        /// Loads the bitmap of each printable character (0x20 to 0x7e) in the zero-terminated text
        /// into FontBuf2, and converts it to band order when order is 1. Other codes are skipped
        /// but still advance xx. The file position is code * LEN + fontbase. For example, 'A' (65)
        /// at size 1 with font option 1 is read at 65 * 72 + 20381376 = 20386056.
        /// </summary>
        private void Get_ASCII_ZM(byte[] text, byte[] FontBuf2, ushort order, ushort size)
        {
            int i;
            int fontbase = 0;
            short LEN1;
            short LEN = 0;
            short xx = 0;

            ushort colnum = 0;
            ushort linenum = 0;

            // The five font bases are 573440 bytes apart, which is the total of all seven size
            // blocks (407552 + 256 * 648). So each font holds a full set of sizes. An unknown
            // FontOption keeps a base of 0.
            switch (FontOption)
            {
                case 0x01:
                    fontbase = 20381376;
                    break;
                case 0x02:
                    fontbase = 20954816;
                    break;
                case 0x03:
                    fontbase = 21528256;
                    break;
                case 0x04:
                    fontbase = 22101696;
                    break;
                case 0x05:
                    fontbase = 22675136;
                    break;
                default:
                    break;
            }
            // LEN is the glyph size in bytes, colnum * linenum / 8 (24 * 24 / 8 = 72). Each size
            // block starts 256 glyphs of the previous size after the one before it (18432 = 256 *
            // 72, 51200 = 18432 + 256 * 128), so every byte code has its own slot. An unknown size
            // leaves LEN at 0, so nothing is cleared or read.
            switch (size)
            {
                case 0x01:
                    LEN = 72;
                    colnum = 24;
                    linenum = 24;
                    break;
                case 0x02:
                    fontbase += 18432;
                    LEN = 128;
                    colnum = 32;
                    linenum = 32;
                    break;
                case 0x03:
                    fontbase += 51200;
                    LEN = 200;
                    colnum = 40;
                    linenum = 40;
                    break;
                case 0x04:
                    fontbase += 102400;
                    LEN = 288;
                    colnum =48;
                    linenum = 48;
                    break;
                case 0x05:
                    fontbase += 176128;
                    LEN = 392;
                    colnum = 56;
                    linenum = 56;
                    break;
                case 0x06:
                    fontbase += 276480;
                    LEN = 512;
                    colnum = 64;
                    linenum = 64;
                    break;
                case 0x07:
                    fontbase += 407552;
                    LEN = 648;
                    colnum = 72;
                    linenum = 72;
                    break;
                default:
                    break;
            }
            // Clears the glyph area first, so any bytes that a short read does not fill stay
            // blank.
            for (LEN1 = 0; LEN1 < LEN; LEN1++)
                FontBuf2[LEN1] = 0x00;
            LEN1 = 0;
            // Walks the zero-terminated text; GetSegmentZM passes one character followed by 0, so
            // only one glyph is read.
            while (text[LEN1] > 0)
            {
                if (text[LEN1] >= 0x20 && text[LEN1] <= 0x7e)
                {
                    i = text[LEN1] * LEN + fontbase;
                    // The file is opened by relative name, so it is looked up in the current
                    // directory, and it is reopened for every glyph. If the file is missing, the
                    // FileStream constructor throws.
                    FileStream glyphFile = new FileStream("RUSSIA311", FileMode.Open, FileAccess.Read);
                    glyphFile.Seek(i, SeekOrigin.Begin);
                    glyphFile.Read(FontBuf2, 0, LEN);
                    glyphFile.Close();
                    // Only direction 1 converts; other directions use the row-order bytes as read.
                    if (order == 0x01)
                    {
                        ConvertASCIIZM(FontBuf2, xx, colnum, linenum);
                    }
                }
                // xx advances by one glyph per character and serves as the conversion offset.
                xx = (short)(xx + LEN);
                LEN1++;
            }
        }

        /// <summary>
        /// Maps one byte into the codes that getLetterWidth measures; judgeLineChars passes the
        /// second GB2312 byte of a character. 161 becomes 255, 162-166 drop by 33, 168-193 by 34,
        /// 194-214 by 49, 216-225 by 50 and 226-241 by 2. 215 becomes 241 and 167 becomes 240. For
        /// example, 200 gives 151. Any other byte gives 0, which getLetterWidth measures as a
        /// space.
        /// </summary>
        private byte ANSI2866BM(byte ansibm)
        {
            byte temp=0;
            if (ansibm == 161) temp = 255;
            else if (ansibm >= 161 && ansibm < 167)
            {
                temp = Convert.ToByte(ansibm - 33);
            }
            else if (ansibm > 167 && ansibm <= 193)
                temp = Convert.ToByte(ansibm - 34);
            else if (ansibm > 193 && ansibm < 215)
                temp = Convert.ToByte(ansibm - 49);
            else if (ansibm >= 216 && ansibm <= 225)
                temp = Convert.ToByte(ansibm - 50);
            else if (ansibm > 225 && ansibm <= 241)
                temp = Convert.ToByte(ansibm - 2);
            else if (ansibm == 215) temp = 241;
            else if (ansibm == 167) temp = 240;
            return temp;
        }

        /// <summary>
        /// Same band-order conversion as ConvertASCIIZM, but it reads the rows from the start of p
        /// and writes the result into aa at pos. Get_866RUSSIA_ZM passes the same buffer as both,
        /// so the copy into BK1FONT1 keeps the conversion from reading bytes it has already
        /// overwritten.
        /// </summary>
        private void Convert866RUSSIAZM(byte[] p, byte[] aa, short pos, byte cols, byte lines)
        {
            int i, cols2, j, temp4;
            int cntline, cntfont2;
            byte mm;

            byte[,] BK1FONT1 = new byte[96, 9];
            cols2 = cols >> 3;
            for (i = 0; i < cols2; i++)   //i->table,j->row
            {
                j = 0;
                for (temp4 = 0; temp4 < lines; temp4++, j++)
                {
                    BK1FONT1[temp4, i] = p[cols2 * j + i];
                }
            }
            for (cntline = 0; cntline < (lines>>3); cntline++)
            {
                for (cntfont2 = 0; cntfont2 < (cols>>3); cntfont2++)
                {
                    for (j = 0; j < 8; j++)    //8 points per byte
                    {
                        mm = 0;


                        for (i = 0; i < 8; i++)   //8 tables
                        {
                            temp4 = ((BK1FONT1[i + (cntline << 3), cntfont2] >> (7 - j)) & 1);
                            mm += Convert.ToByte(temp4 << i);
                        }
                        aa[pos + j + cols * cntline + 8 * cntfont2] = mm;
                    }
                }
            }
        }

        /// <summary>
        /// Counterpart of Get_ASCII_ZM for codes 128 and up. It uses the same font and size
        /// offsets, so these codes take the upper half of the same 256-slot size block as the
        /// printable ASCII glyphs. For example, code 200 at size 2 with font option 2 is read at
        /// 200 * 128 + 20954816 + 18432 = 20998848.
        /// </summary>
        private void Get_866RUSSIA_ZM(byte[] text, byte[] FontBuf2, byte order, byte size)
        {
            short i;
            int fontbase = 0;
            int offset;
            short LEN = 0;
            short xx = 0;
          byte  colnum = 0, linenum = 0;

            switch (FontOption)
            {
                case 0x01:
                    fontbase = 20381376;
                    break;
                case 0x02:
                    fontbase = 20954816;
                    break;
                case 0x03:
                    fontbase = 21528256;
                    break;
                case 0x04:
                    fontbase = 22101696;
                    break;
                case 0x05:
                    fontbase = 22675136;
                    break;
                default:
                    break;
            }
            switch (size)
            {
                case 0x01:
                    LEN = 72;
                    colnum = 24;
                    linenum = 24;
                    break;
                case 0x02:
                    fontbase += 18432;
                    LEN = 128;
                    colnum = 32;
                    linenum = 32;
                    break;
                case 0x03:
                    fontbase += 51200;
                    LEN = 200;
                    colnum = 40;
                    linenum = 40;
                    break;
                case 0x04:
                    fontbase += 102400;
                    LEN = 288;
                    colnum = 48;
                    linenum = 48;
                    break;
                case 0x05:
                    fontbase += 176128;
                    LEN = 392;
                    colnum = 56;
                    linenum = 56;
                    break;
                case 0x06:
                    fontbase += 276480;
                    LEN = 512;
                    colnum = 64;
                    linenum = 64;
                    break;
                case 0x07:
                    fontbase += 407552;
                    LEN = 648;
                    colnum = 72;
                    linenum = 72;
                    break;
                default:
                    break;
            }
            for (i = 0; i < LEN; i++)
                FontBuf2[i] = 0;
            // Runs while the current byte is at least 128, so it stops at the caller's 0
            // terminator.
            for (i = 0; text[i] >= 128; i++)
            {
                if (text[i] >= 128)
                {
                    offset = text[i] * LEN + fontbase;
                    FileStream glyphFile = new FileStream("RUSSIA311", FileMode.Open, FileAccess.Read);
                    glyphFile.Seek(offset, SeekOrigin.Begin);
                    glyphFile.Read(FontBuf2, 0, LEN);
                    glyphFile.Close();
                    if (order == 0x01)
                    {
                        // Converts in place, with FontBuf2 passed as both source and destination.
                        Convert866RUSSIAZM(FontBuf2, FontBuf2, xx, colnum, linenum);
                    }
                }
                xx = (short)(xx + LEN);
            }
        }
        /// <summary>
        /// Band-order conversion for a square glyph of lines x lines pixels at p[pos], used by
        /// GetEletricalZm. The layout matches ConvertASCIIZM with cols equal to lines. BK1FONT1 has
        /// 12 byte columns, enough for 96 pixels across.
        /// </summary>
        private void ConvertHZZM(byte[] p, short pos, int lines)
        {
            int i, j, temp4;
            int temp;
            int cnt = lines;
            int cols,cols2,mm;

            byte[,] BK1FONT1 = new byte[96, 12];

            cols = cnt >> 3;
            for (i = 0; i < cols; i++)
            {
                j = 0;
                for (mm = 0; mm < cnt; mm++, j++)
                {
                    BK1FONT1[mm, i] = p[pos + cols * j + i];
                }
            }
            for (i = 0; i < cnt >> 3; i++)
            {
                for (cols2 = 0; cols2 < cnt >> 3; cols2++)
                {
                    for (j = 0; j < 8; j++)
                    {
                        temp4 = 0;
                        for (mm = 0; mm < 8; mm++)
                        {
                            temp = BK1FONT1[mm + 8 * i, cols2] >> (7 - j);
                            temp = temp & 1;
                            temp4 += temp << mm;
                        }
                        p[pos + j + cnt * i + 8 * cols2] = (byte)temp4;
                    }
                }
            }
        }


        /// <summary>
        /// Reads one square glyph of zk_num pixels from a separate region of the glyph file and
        /// converts it when order is 1. Each size block is 94 glyphs of the previous size long
        /// (6768 = 94 * 72, 18800 = 6768 + 94 * 128), and sizes 16 and 24 share the same start. For
        /// zk_num 32 and text[1] = 5, the offset is 18869184 + 6768 + 5 * 128 = 18876592.
        /// </summary>
        private void GetEletricalZm(ushort zk_num, byte[] text, byte[] FontBuf2, ushort order)
        {
            ushort i;
            uint temp = 0;
            uint temp1;
            short LEN = 0;
            short xx = 0;
            temp1 = 18869184;
            // Clears zk_num / 8 * zk_num bytes, which equals LEN for every listed size; for
            // example, 16 gives 32.
            for (i = 0; i < zk_num / 8 * zk_num; i++)
                FontBuf2[i] = 0;
            // A zk_num not listed leaves LEN at 0 and the offset at 0, so nothing is read.
            switch (zk_num)
            {
                case 16:
                    temp = temp1;
                    LEN = 32;
                    break;
                case 24:
                    temp = temp1;
                    LEN = 72;
                    break;
                case 32:
                    temp = temp1 + 6768;
                    LEN = 128;
                    break;
                case 40:
                    temp = temp1 + 18800;
                    LEN = 200;
                    break;
                case 48:
                    temp = temp1 + 37600;
                    LEN = 288;
                    break;
                case 56:
                    temp = temp1 + 64672;
                    LEN = 392;
                    break;
                case 64:
                    temp = temp1 + 101520;
                    LEN = 512;
                    break;
                case 72:
                    temp = temp1 + 149648;
                    LEN = 648;
                    break;
            }
            // Only text[1] selects the glyph; text[0] is not read.
            temp = (uint)(text[1] * LEN + temp);
            FileStream glyphFile = new FileStream("RUSSIA311", FileMode.Open, FileAccess.Read);
            glyphFile.Seek((int)temp, SeekOrigin.Begin);
            glyphFile.Read(FontBuf2, 0, LEN);
            glyphFile.Close();
            if (order == 0x01)
                ConvertHZZM(FontBuf2, xx, zk_num);
        }

        /// <summary>
        /// Sizes 1 to 3 use size 1 for script glyphs, and every other size uses 3; for example,
        /// size 5 gives 3. judgeLineChars applies the same split when it measures the character
        /// after a script marker.
        /// </summary>
        private byte getScriptsize(byte setcharsize)
        {
            byte tempname;

            if (setcharsize == 0x01 || setcharsize == 0x02 || setcharsize == 0x03)
                tempname = 0x01;
            else
                tempname = 0x03;
            return tempname;
        }
        /// <summary>
        /// Counts display cells. Characters from U+4E00 to U+9FA5 count 2 and everything else
        /// counts 1, so two Latin letters and one such ideograph give 4.
        /// </summary>
        private int GetLineLen(string str)
        {
            int i, zlen;

            zlen = 0;
            for (i = 0; i < str.Length; i++)
                if (str[i] >= 0x4e00 && str[i] <= 0x9fa5)
                {
                    zlen += 0x02;
                }
                else
                    zlen++;

            return zlen;
        }

        /// <summary>
        /// Returns 1 when the characters of content from startpos up to endpos, plus addletter, fit
        /// in the selected row's segment, and 0 otherwise. Widths come from getLetterWidth with the
        /// size as an ASCII digit, unlike the numeric sizes in GetSegmentZM. content must be at
        /// least endpos long unless a '\0' character ends the scan earlier.
        /// </summary>
        byte judgeLineChars(string content, char addletter, byte startpos, byte endpos, byte setcharsize)
        {

            int endsn;
            byte i, sn_type;
            byte letter = 0;
            byte contains_up_down = 0;
            // width sums the glyph widths; count is the number of characters, with extra digits
            // included, used for the gap total.
            int width = 0, count = 0;
            byte reserve;
            if (addletter == CH_UPPERSCRIPT || addletter == CH_DOWNSCRIPT) //CH_UPPERSCRIPT|CH_DOWNSCRIPT
                return 1;
            // A segment length of 0 is treated as 100.
            byte free_lenth = SegLens[rowSelectdindex];
                if (SegLens[rowSelectdindex]==0) free_lenth=100;

            byte charsize = 0;
            // setcharsize 0 means the row's own size is used. The automatic size is measured as
            // '1', the smallest, so automatic rows are checked at their most compact.
            if (setcharsize == 0x00)
                charsize = CharSizes[rowSelectdindex];
            else
                charsize = setcharsize;
            if (charsize == 0x41)//CHARSIZE_AUTO
            {
                charsize = 49;// "1";
            }
            for (i = startpos; i < endpos; i++)
            {
                if (content[i] == 0) break;
                // Codes 128, 8598, 8601 and 8470 are measured apart from ordinary text.
                if (content[i] == 128 || content[i] == 8598 || content[i] == 8601 || content[i] == 8470)
                {
                    // 8598 and 8601 add no width or count themselves; they flag the next ordinary
                    // character to be measured at script size.
                    if (content[i] ==  8598 || content[i] ==  8601)
                    {
                        contains_up_down = 1;
                    }
                    else if (content[i] ==  8470)
                    {
                        // 8470 is measured from the row's InputSNTypes value. Type 4 adds one '0'
                        // width per digit of InputEndSns; for example, 42 gives two widths and two
                        // counts, and 1000 or more adds only the count. Type 3 always adds three
                        // widths, and types 5 and 6 add one width of code 119.
                        count++;
                        sn_type = (byte)InputSNTypes[rowSelectdindex];
                        if (sn_type == 0x04)
                        {
                            endsn = InputEndSns[rowSelectdindex];
                            if (endsn < 10)
                                width += getLetterWidth(FontOption, charsize, 48);
                            else if (endsn < 100)
                            {
                                width += (getLetterWidth(FontOption, charsize, 48) << 1);
                                count++;
                            }
                            else if (endsn < 1000)
                            {
                                width += 3 * getLetterWidth(FontOption, charsize, 48);
                                count += 2;
                            }
                        }
                        else if (sn_type == 0x03)
                        {
                            width += 3 * getLetterWidth(FontOption, charsize, 48);
                            count += 2;
                        }
                        else if (sn_type == 0x05 || sn_type == 0x06)
                        {
                            width += getLetterWidth(FontOption, charsize, 119);
                        }
                    }
                    else
                    {
                        // 128 takes a whole cell, column 0 of CH_HXZX for this size.
                        width += CH_HXZX[charsize - 0x31, 0];
                        count++;
                    }

                }
                else
                {
                    byte[] bytes = new byte[2];
                    if (content[i] >= 128)
                    {
                        int k;
                        for (k = 0; k < aChars.Length; k++)
                        {
                            if (content[i] == aChars[k])
                            {
                                bytes[0] = 0x80;
                                bytes[1] = (byte)(k / 2);
                                break;
                            }
                        }
                        // A character not found in aChars is encoded to GB2312, with a full-width
                        // question mark for unmappable ones. Its second byte is then mapped by
                        // ANSI2866BM to a width-table code.
                        if (k >= aChars.Length)
                        {
                            //Get the widths from Chinese
                            bytes = Encoding.GetEncoding("GB2312", new EncoderReplacementFallback("？"), DecoderFallback.ReplacementFallback).GetBytes(content.Substring(i,1));
                            letter = ANSI2866BM(bytes[1]);
                        }
                    }
                    else
                        letter = (byte)content[i];
                    // count is the number of characters, so the gaps below come to count - 1.
                    count++;
                    // After a script marker, the character is measured at '1' for sizes up to '3'
                    // and at '3' above, matching getScriptsize, and then the flag clears.
                    if (contains_up_down == 1)
                    {
                        if (charsize<= 0x33)
                            width += getLetterWidth(FontOption, 0x31, letter);
                        else
                            width += getLetterWidth(FontOption, 0x33, letter);
                        contains_up_down = 0;
                    }
                    else
                        width += getLetterWidth(FontOption, charsize, letter);
                }
            }
            // addletter, the character about to be added, is measured with the same rules as
            // content. A marker at the end of content also makes it script-sized.
            if (addletter == 8470)
            {
                count++;
                sn_type = (byte)InputSNTypes[rowSelectdindex];
                if (sn_type == 4)
                {
                    endsn = InputEndSns[rowSelectdindex];
                    if (endsn < 10) width += getLetterWidth(FontOption, charsize, 48);
                    else if (endsn < 100)
                    {
                        width += (getLetterWidth(FontOption, charsize, 48) << 1);
                        count++;
                    }
                    else if (endsn < 1000)
                    {
                        width += (3*getLetterWidth(FontOption, charsize, 48));
                        count += 2;
                    }
                }
                else if (sn_type == 3)
                {
                    width += (3 * getLetterWidth(FontOption, charsize, 48));
                    count += 2;
                }
                else if (sn_type == 5 || sn_type == 6)
                {
                    width += getLetterWidth(FontOption, charsize, 119);
                }
            }
            else if (addletter == 128)
            {
                // 128 as addletter takes a full cell, as it does inside the text.
                count++;
                width += CH_HXZX[charsize - 0x31, 0];
            }
            else if (addletter != '\0')
            {
                // Any other added character is measured by its low 8 bits; '\0' (Enter) adds none.
                count++;
                if (contains_up_down == 1)
                {
                    if (charsize<= 0x33) width += getLetterWidth(FontOption, 0x31, (byte)addletter);
                    else width += getLetterWidth(FontOption, 0x33, (byte)addletter);
                    contains_up_down = 0;
                }
                else width += getLetterWidth(FontOption, charsize, (byte)addletter);
            }
            // The value from fontsizes for this size is kept in reserve, raised to at least 57.
            charsize = fontsizes[charsize - 0x31];
            if (charsize < 57)
                reserve = 57;
            else
                reserve = charsize;

            if (SizeRatio == 1)
            {
                // Text fits when the total width plus (count - 1) x CharGap stays below free_lenth
                // / COEF minus the reserve. SizeRatio 2 and 3 scale the width by 0.75 and 0.5,
                // and other values never fit. For example, free_lenth 20 gives about 240.96 - 57 =
                // 183.96, so widths of 150 over 5 characters with CharGap 4 total 166 and fit.
                if ((width + (count - 1) * CharGap) < (free_lenth / COEF - reserve))
                    return 0x01;
                else
                    return 0x00;
            }
            else if (SizeRatio == 2)
            {
                if (((width + (count - 1) * CharGap) * 0.75) < (free_lenth / COEF - reserve))
                    return 0x01;
                else
                    return 0x00;
            }
            else if (SizeRatio == 3)
            {
                if (((width + (count - 1) * CharGap) * 0.5) < (free_lenth / COEF - reserve))
                    return 0x01;
                else
                    return 0x00;
            }
            return 0x00;
        }

    }
}
