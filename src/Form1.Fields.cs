using System.Collections.Generic;
using System.Data;

namespace COM_A
{
    public partial class Form1
    {
        #region 常量
        // Marker bytes in a row buffer: super- and subscript, and the split between line 1 and
        // line 2.
        const byte CH_UPPERSCRIPT = 0x01;
        const byte CH_DOWNSCRIPT = 0x02;
        const byte CH_TWOLINE = 0x1F;
        // Millimetres per print dot.
        const double COEF = 0.083;
        // Gaps after a script marker, below size '4' and from size '4' up.
        const byte GAP1 = 4;
        const byte GAP2 = 8;
        #endregion

        #region 表格与行参数
        // Rows of the grid. Per-row arrays are 1-based: slot n is grid row n - 1.
        DataTable gridviewdt = new DataTable();
        List<object> list = new List<object>();
        int rowSelectdindex = -1;
        ushort LastRow;
        int CopySegNum;
        string openFileName = "";

        byte[] REPEATNUM = new byte[5000];
        byte[] SegLens = new byte[5000];
        byte[] CharSizes = new byte[5000];
        byte[] PrintDirections = new byte[5000];
        byte[] DecorateModes = new byte[5000];
        short[] InputSNTypes = new short[5000];
        short[] InputStartSns = new short[5000];
        short[] InputEndSns = new short[5000];
        ushort[] LineIndex = new ushort[5000];

        short InputSNType, InputStartSn, InputEndSn;

        // Line 1 is where typing starts; line 2 has no accepted text yet.
        string Line1TB = "";
        string Line2TB;
        int Line1Len, Line2Len;
        bool Line1Bz = true;
        bool Line2Bz;
        string SegLenTB, RepeatNumTB;
        int CharSizeSelectIndex, cmbMaterialIndex;
        bool BlackBZ;
        #endregion

        #region 文件参数
        byte Material, MaterialSize, MaterialCharSize;
        int HalfCutMode, ArrangeMode, Density;
        byte CharGap, FontOption, SizeRatio;
        #endregion

        #region 打印缓存
        // Each row's bytes as sent, 90 bytes to a row.
        byte[,] InputBuf = new byte[5000, 90];
        byte[] InputBufLen = new byte[5000];
        // One label's bytes, with room for counter digits and the terminator.
        byte[] CurrentInputBuf = new byte[100];
        byte CurrentInputBufLen;
        // Glyph columns of one label: a 2-byte count, then up to 65535 bytes.
        byte[] InputBufZFZM = new byte[2 + 65535];
        byte printdirection, setcharsize, setcharsize2, tempcharsize;
        int startsegpos;
        #endregion

        #region 打印状态
        short PrintType;
        ushort PrintStart, PrintEnd, PrintCopies, Printtime, PrintSegSum, ReplacedSum, SendNum;
        byte isPrinting, StartPrintBz, StopPrintBZ, RestorePrintBZ, beltErrBZ, DOORSTATE, MaterialSTATE;
        bool RcvedBZ;
        int ReadChipTimes, MessageBoxBZ;
        #endregion

        #region 串口
        byte ConnectBZ;
        int ConnectCount, ComN;
        bool CopingBZ, NeedCloseBZ;

        byte[] Chip1CC = new byte[4];
        byte[] Chip1MT = new byte[2];
        byte Chip1Sum, Chip1Rest;
        byte[] Chip2CC = new byte[4];
        byte[] Chip2MT = new byte[2];
        byte Chip2Sum, Chip2Rest;

        // Frames to the printer: 0x5A and the command first, 0xA5 0xA6 last.
        byte[] Tx2USBOpen = { 0x5A, 0x01, 0x00, 0xA5, 0xA6 };
        byte[] Tx2USBClose = { 0x5A, 0x02, 0x00, 0xA5, 0xA6 };
        byte[] Tx2ChipState = { 0x5A, 0x30, 0x00, 0xA5, 0xA6 };
        byte[] Tx2PrintEnd = { 0x5A, 0x03, 0x00, 0x00, 0xA5, 0xA6 };
        byte[] Tx2PrintAbort = { 0x5A, 0x04, 0x00, 0x00, 0xA5, 0xA6 };
        byte[] Tx2MaterialState = { 0x5A, 0x05, 0x00, 0x00, 0x00, 0x00, 0xA5, 0xA6 };
        byte[] Tx2PrintRepeat = { 0x5A, 0x06, 0x00, 0x00, 0x00, 0x00, 0xA5, 0xA6 };
        byte[] Tx2PrintChars = { 0x5A, 0x07, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0xA5, 0xA6 };
        byte[] Tx2Paras = { 0x5A, 0x08, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0xA5, 0xA6 };
        // Header of 10, the text (up to 255 bytes), the glyph columns and 0xA5 0xA6.
        byte[] Tx2PrintData = new byte[10 + 255 + 65535 + 2];
        #endregion

        AutoSizeFormClass asc = new AutoSizeFormClass();

        // Symbols sent as 0x80 and a code: entries 2k and 2k+1 are two code points of one symbol,
        // both sent as code k.
        public static readonly char[] aChars =
        {
            '\u2126', '\u03A9', // Ω
            '\u00B5', '\u03BC', // µ
            '\u212B', '\u00C5', // Å
            '\u2300', '\u00D8', // ⌀
            '\u2206', '\u0394', // Δ
            '\u2211', '\u03A3', // Σ
            '\u00B0', '\u02DA', // °
            '\u223F', '\u23E6', // ∿
            '\u22A5', '\u27C2', // ⊥
            '\u2264', '\u2A7D', // ≤
            '\u2265', '\u2A7E', // ≥
            '\u221E', '\u267E', // ∞
        };
    }
}
