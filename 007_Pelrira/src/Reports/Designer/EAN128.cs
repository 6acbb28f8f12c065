/*
 * Encodes a text string into Code 128 symbols and draws them on the Graphics given to the
 * constructor, as bars with optional human-readable text. Each public entry point stores the
 * position, size and code in fields, runs its guards and calls one private drawer. pDraw renders
 * onto a bitmap and stretches it into a box. pDrawDelicate and pDrawConvenience paint lines
 * straight onto pG at a fixed module width, and pDrawDirect measures once and then draws at the
 * widest whole module width that fits. Every drawer chooses set C or B at the start, turns each
 * "{FNC1}" token into value 102, switches sets as digits come and go, and appends a check symbol
 * from CheckDigit and a seven-element stop pattern.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Pelrira.Reports;



namespace Pelrira.Reports.Designer
{
    /// <summary>
    /// Holds its state in fields that each entry point overwrites and the private drawers then
    /// read. One instance therefore draws one barcode per call and keeps the text, rotation, scale
    /// and width settings for the next call.
    /// </summary>
    class EAN128 : IBarcodeDraw
    {
        /// <summary>
        /// Target box height and width in pG's page units. pDraw stretches its bitmap to exactly
        /// this size, pDrawDelicate and pDrawConvenience use only the height as bar length, and
        /// pDrawDirect uses the width only to choose a module width.
        /// </summary>
        private float pHeight;
        private float pWidth;
        private float pAngle;
        private Graphics pG = null;
        /// <summary>
        /// Width of one module, the narrowest bar or space, in the drawers that paint lines
        /// directly. Each of those drawers adds the KuroBarChousei plus ShiroBarChousei adjustment
        /// to it before use.
        /// </summary>
        private float pMinLineWidth = 2;
        private string pCode = "";
        /// <summary>
        /// Top-left corner of the barcode. The same position is handed to cm.Rotate as part of the
        /// rotation setup.
        /// </summary>
        private float pX = 0.0F;
        private float pY = 0.0F;
        /// <summary>
        /// When true, the drawers print human-readable text under the bars. pDrawConvenience prints
        /// fixed slices of the code instead of per-symbol text.
        /// </summary>
        private bool pTw = true;
        /// <summary>
        /// When true, pDraw, pDrawDelicate and pDrawDirect first collect the text into one string
        /// and then spread its characters at an even pitch across the bar width, instead of placing
        /// each character under its own symbol. pDrawConvenience does not read this flag.
        /// </summary>
        private bool pKintou = false;
        /// <summary>
        /// Read only by pDrawDirect, both for the rotation pivot and as a ScaleTransform on pG.
        /// </summary>
        private float pScale = 1.0F;
        /// <summary>
        /// Supplies the CmTo and PointTo lengths used for offsets, the rotation matrix from Rotate,
        /// and the Seihin switch that decides whether the red SAMPLE mark is drawn.
        /// </summary>
        private Common cm = new Common();
        /// <summary>
        /// Default font for all human-readable text; its size also enters the even-spacing margin.
        /// </summary>
        private Font pFont = new Font("Arial", 9.0F);

        /// <summary>
        /// Integer adjustments whose sum s is turned into s / DpiX * 2.54 and added to the module
        /// width by pDrawDelicate, pDrawConvenience and pDrawDirect. For example, 1 + 1 at 600 dpi
        /// adds about 0.0085. pDraw does not read them.
        /// </summary>
        private int pKuroBarChousei = 0;
        private int pShiroBarChousei = 0;

        /// <summary>
        /// Only stores the target surface. The boxed Draw, DrawDelicate and DrawConvenience check
        /// pG for null and return without drawing.
        /// </summary>
        public EAN128(Graphics g)
        {
            this.pG = g; 
        }

        /// <summary>
        /// Controls whether any text is drawn; see pTw for how each drawer uses it.
        /// </summary>
        public bool TextWrite
        {
            get { return pTw; }
            set { pTw = value; }
        }

        public bool TextKintou
        {
            get { return pKintou; }
            set { pKintou = value; }
        }

        /// <summary>
        /// The font's size also sets the margin subtracted in the even-spacing formula. In
        /// pDrawConvenience it sets the gap between the two text rows.
        /// </summary>
        public Font TextFont
        {
            get { return pFont; }
            set { pFont = value; }
        }

        /// <summary>
        /// Passed unchanged to cm.Rotate together with the position and height. pDrawConvenience
        /// never applies it.
        /// </summary>
        public float RotateAngle
        {
            get { return this.pAngle; }
            set { this.pAngle = value; }
        }

        /// <summary>
        /// Set this before DrawDirect; the other entry points ignore it.
        /// </summary>
        public float DrawScale
        {
            get { return this.pScale; }
            set { this.pScale = value; }
        }

        /// <summary>
        /// Both adjustments are read only as their sum, so moving a value from one property to the
        /// other changes nothing.
        /// </summary>
        public int KuroBarChousei
        {
            get { return this.pKuroBarChousei; }
            set { this.pKuroBarChousei = value; }
        }

        public int ShiroBarChousei
        {
            get { return this.pShiroBarChousei; }
            set { this.pShiroBarChousei = value; }
        }

        /// <summary>
        /// Draws at a default placement and size derived from the code length, then applies the
        /// same guards as the boxed overload before calling pDraw.
        /// </summary>
        public void Draw(string code)
        {
            // The fields are assigned before the guards run, so a call that returns early still
            // leaves position, code and size changed.
            this.pX = cm.CmTo(pG, 5);
            this.pY = cm.CmTo(pG, 5);
            this.pCode = code;
            // The default size allows 1 cm per character, 1.5 cm high, placed at 5 cm by 5 cm.
            this.pWidth = cm.CmTo(pG, this.pCode == null ? 0 : this.pCode.Length);
            this.pHeight = cm.CmTo(pG, 1.5F);

            // The guards run in this order and each returns silently. A null or empty code, or a
            // box with zero or negative size, draws nothing.
            if (pG == null)
            { return; }

            if (pCode == null)
            { return; }

            if (this.pCode == "")
            { return; }

            if (this.pHeight <= 0)
            { return; }

            if (this.pWidth <= 0)
            { return; }

            this.pDraw();
        }

        /// <summary>
        /// Places the barcode in an explicit box. pDraw builds the bars at a fixed bitmap
        /// resolution and stretches them into width by height, so a narrow box squeezes every
        /// module in proportion.
        /// </summary>
        public void Draw(string code, float x, float y, float width, float height)
        {
            this.pX = x;
            this.pY = y;
            this.pCode = code;
            this.pWidth = width;
            this.pHeight = height;

            // Same guard order as the default overload. Unlike it, nothing here calls into cm
            // before the null check.
            if (pG == null)
            { return; }

            if (pCode == null)
            { return; }

            if (this.pCode == "")
            { return; }

            if (this.pHeight <= 0)
            { return; }

            if (this.pWidth <= 0)
            { return; }

            // All fields that pDraw reads are set at this point; pMinLineWidth is not one of them.
            this.pDraw();
        }

        /// <summary>
        /// Takes a module width instead of a total width. The barcode's width is then the number of
        /// modules in the encoded symbols times minLineWidth plus the adjustment, and pWidth is
        /// left unchanged.
        /// </summary>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
        {
            this.pX = x;
            this.pY = y;
            this.pCode = code;
            this.pMinLineWidth = minLineWidth;
            this.pHeight = height;

            if (pG == null)
            { return; }

            if (pCode == null)
            { return; }

            if (this.pCode == "")
            { return; }

            if (this.pHeight <= 0)
            { return; }

            // A zero or negative module width would draw no lines and never advance the cursor, so
            // it is rejected here.
            if (this.pMinLineWidth <= 0)
            { return; }

            // pDrawDelicate reads pMinLineWidth, pHeight, pX, pY and pCode as set above.
            this.pDrawDelicate();
        }


        /// <summary>
        /// 描画処理
        /// </summary>
        private void pDraw()
        {
            // Keeps the caller's transform so it can be put back at the end of the method.
            Matrix orgRotate = pG.Transform;
            Matrix matrix;
            // The rotation comes from cm.Rotate using the angle, the top-left corner and the
            // height. The bitmap and every text label drawn afterwards pass through it.
            matrix = this.cm.Rotate(this.pAngle, this.pX, this.pY, pHeight);
            this.pG.Transform = matrix;


            string obs_code;            //元データエリア 
            // Index n holds n as two digits, so a linear search for a digit pair yields its set C
            // value. For "07" the search stops at 7. A pair such as "7A" runs the search to 100,
            // which the callers treat as not found.
            string[] code128seisu = new string[100];		//Code128整数 \u0000〜\u0099 00〜99
            code128seisu[0] = "00";
            code128seisu[1] = "01";
            code128seisu[2] = "02";
            code128seisu[3] = "03";
            code128seisu[4] = "04";
            code128seisu[5] = "05";
            code128seisu[6] = "06";
            code128seisu[7] = "07";
            code128seisu[8] = "08";
            code128seisu[9] = "09";

            code128seisu[10] = "10";
            code128seisu[11] = "11";
            code128seisu[12] = "12";
            code128seisu[13] = "13";
            code128seisu[14] = "14";
            code128seisu[15] = "15";
            code128seisu[16] = "16";
            code128seisu[17] = "17";
            code128seisu[18] = "18";
            code128seisu[19] = "19";

            code128seisu[20] = "20";
            code128seisu[21] = "21";
            code128seisu[22] = "22";
            code128seisu[23] = "23";
            code128seisu[24] = "24";
            code128seisu[25] = "25";
            code128seisu[26] = "26";
            code128seisu[27] = "27";
            code128seisu[28] = "28";
            code128seisu[29] = "29";

            code128seisu[30] = "30";
            code128seisu[31] = "31";
            code128seisu[32] = "32";
            code128seisu[33] = "33";
            code128seisu[34] = "34";
            code128seisu[35] = "35";
            code128seisu[36] = "36";
            code128seisu[37] = "37";
            code128seisu[38] = "38";
            code128seisu[39] = "39";

            code128seisu[40] = "40";
            code128seisu[41] = "41";
            code128seisu[42] = "42";
            code128seisu[43] = "43";
            code128seisu[44] = "44";
            code128seisu[45] = "45";
            code128seisu[46] = "46";
            code128seisu[47] = "47";
            code128seisu[48] = "48";
            code128seisu[49] = "49";

            code128seisu[50] = "50";
            code128seisu[51] = "51";
            code128seisu[52] = "52";
            code128seisu[53] = "53";
            code128seisu[54] = "54";
            code128seisu[55] = "55";
            code128seisu[56] = "56";
            code128seisu[57] = "57";
            code128seisu[58] = "58";
            code128seisu[59] = "59";

            code128seisu[60] = "60";
            code128seisu[61] = "61";
            code128seisu[62] = "62";
            code128seisu[63] = "63";
            code128seisu[64] = "64";
            code128seisu[65] = "65";
            code128seisu[66] = "66";
            code128seisu[67] = "67";
            code128seisu[68] = "68";
            code128seisu[69] = "69";

            code128seisu[70] = "70";
            code128seisu[71] = "71";
            code128seisu[72] = "72";
            code128seisu[73] = "73";
            code128seisu[74] = "74";
            code128seisu[75] = "75";
            code128seisu[76] = "76";
            code128seisu[77] = "77";
            code128seisu[78] = "78";
            code128seisu[79] = "79";

            code128seisu[80] = "80";
            code128seisu[81] = "81";
            code128seisu[82] = "82";
            code128seisu[83] = "83";
            code128seisu[84] = "84";
            code128seisu[85] = "85";
            code128seisu[86] = "86";
            code128seisu[87] = "87";
            code128seisu[88] = "88";
            code128seisu[89] = "89";

            code128seisu[90] = "90";
            code128seisu[91] = "91";
            code128seisu[92] = "92";
            code128seisu[93] = "93";
            code128seisu[94] = "94";
            code128seisu[95] = "95";
            code128seisu[96] = "96";
            code128seisu[97] = "97";
            code128seisu[98] = "98";
            code128seisu[99] = "99";

            // One entry per symbol value from 0 to 102. Each digit is the width in modules of one
            // element, alternating bar and space and starting with a bar, which is why the drawing
            // loops paint only even positions.
            string[] code128widths = new string[103];              //Code128バーの太さ 103個
            code128widths[0] = "212222";
            code128widths[1] = "222122";
            code128widths[2] = "222221";
            code128widths[3] = "121223";
            code128widths[4] = "121322";

            code128widths[5] = "131222";
            code128widths[6] = "122213";
            code128widths[7] = "122312";
            code128widths[8] = "132212";
            code128widths[9] = "221213";

            code128widths[10] = "221312";
            code128widths[11] = "231212";
            code128widths[12] = "112232";
            code128widths[13] = "122132";
            code128widths[14] = "122231";

            code128widths[15] = "113222";
            code128widths[16] = "123122";
            code128widths[17] = "123221";
            code128widths[18] = "223211";
            code128widths[19] = "221132";

            code128widths[20] = "221231";
            code128widths[21] = "213212";
            code128widths[22] = "223112";
            code128widths[23] = "312131";
            code128widths[24] = "311222";

            code128widths[25] = "321122";
            code128widths[26] = "321221";
            code128widths[27] = "312212";
            code128widths[28] = "322112";
            code128widths[29] = "322211";

            code128widths[30] = "212123";
            code128widths[31] = "212321";
            code128widths[32] = "232121";
            code128widths[33] = "111323";
            code128widths[34] = "131123";

            code128widths[35] = "131321";
            code128widths[36] = "112313";
            code128widths[37] = "132113";
            code128widths[38] = "132311";
            code128widths[39] = "211313";

            code128widths[40] = "231113";
            code128widths[41] = "231311";
            code128widths[42] = "112133";
            code128widths[43] = "112331";
            code128widths[44] = "132131";

            code128widths[45] = "113123";
            code128widths[46] = "113321";
            code128widths[47] = "133121";
            code128widths[48] = "313121";
            code128widths[49] = "211331";

            code128widths[50] = "231131";
            code128widths[51] = "213113";
            code128widths[52] = "213311";
            code128widths[53] = "213131";
            code128widths[54] = "311123";

            code128widths[55] = "311321";
            code128widths[56] = "331121";
            code128widths[57] = "312113";
            code128widths[58] = "312311";
            code128widths[59] = "332111";

            code128widths[60] = "314111";
            code128widths[61] = "221411";
            code128widths[62] = "431111";
            code128widths[63] = "111224";
            code128widths[64] = "111422";

            code128widths[65] = "121124";
            code128widths[66] = "121421";
            code128widths[67] = "141122";
            code128widths[68] = "141221";
            code128widths[69] = "112214";

            code128widths[70] = "112412";
            code128widths[71] = "122114";
            code128widths[72] = "122411";
            code128widths[73] = "142112";
            code128widths[74] = "142211";

            code128widths[75] = "241211";
            code128widths[76] = "221114";
            code128widths[77] = "413111";
            code128widths[78] = "241112";
            code128widths[79] = "134111";

            code128widths[80] = "111242";
            code128widths[81] = "121142";
            code128widths[82] = "121241";
            code128widths[83] = "114212";
            code128widths[84] = "124112";

            code128widths[85] = "124211";
            code128widths[86] = "411212";
            code128widths[87] = "421112";
            code128widths[88] = "421211";
            code128widths[89] = "212141";

            code128widths[90] = "214121";
            code128widths[91] = "412121";
            code128widths[92] = "111143";
            code128widths[93] = "111341";
            code128widths[94] = "131141";

            code128widths[95] = "114113";
            code128widths[96] = "114311";
            code128widths[97] = "411113";
            code128widths[98] = "411311";
            code128widths[99] = "113141";

            code128widths[100] = "114131";
            code128widths[101] = "311141";
            code128widths[102] = "411131";

            // Pattern emitted whenever the set changes, indexed by the new flag. Entry 0 (change
            // to B) equals code128widths[100] and entry 1 (change to C) equals code128widths[99].
            string[] code128stopwidths = new string[2];
            code128stopwidths[0] = "114131";
            code128stopwidths[1] = "113141";

            // Start pattern chosen by the initial flag: 0 for set B, 1 for set C.
            string[] code128startwidths = new string[2];
            code128startwidths[0] = "211214";
            code128startwidths[1] = "211232";

            // The stop pattern has seven elements rather than six, so its loops run to 7.
            string StopWidths;
            StopWidths = "2331112";

            obs_code = pCode;

            string digits = "0123456789";
            // A character's set B value is its position in this string: space is 0, '0' is 16, 'A'
            // is 33. Characters not in the list give -1 from IndexOf.
            string codeBchars = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~";
            string chr;
            Int32 i, j;	//カウンタ
            Int32 c;		//入力文字
            Int32 flag_FNC1;
            //最初の部分が数値のみの時はCode set Cから始める
            flag_FNC1 = 0;
            j = 0;
            // Counts leading digits, jumping over "{FNC1}" tokens via j, and stops at the first
            // non-digit or one character before the end. For "1234" the scan reaches i = 3. For
            // "123" it stops at i = 2, because the last character is never examined. For
            // "{FNC1}0112" it skips six characters at i = 0 and ends at i = 3.
            for (i = flag_FNC1; i + j < obs_code.Length - 1; i++)
            {
                if (obs_code.Length >= i + j + 6 && obs_code.Substring(i + j, 6) == "{FNC1}")
                {
                    j = j + ("{FNC1}").Length;
                }
                chr = obs_code.Substring(i + j, 1);
                if (digits.IndexOf(chr) == -1)
                {
                    break;
                }
            }
            int flag;
            // Three or more counted digits start in set C; fewer start in set B. So "1234" starts
            // in C, while "123" and "AB12" start in B.
            if (i >= 3)
            {
                flag = 1;
            }
            else
            {
                flag = 0;
            }
            // Remembered because the measuring pass below changes flag. The drawing pass resets to
            // it, so both passes make the same set switches at the same places.
            int start_flag = flag;

            float barwh;
            float height;
            // x_in_rate_fromobs is set after measuring to twice the bitmap width divided by
            // pWidth. It is the left shift, in bitmap pixels, applied to each parenthesised AI
            // label. For a 1100-pixel bitmap in a 550-unit box it is 4 bitmap pixels, which
            // becomes 2 units after stretching.
            float x_in_rate_fromobs;
            // Bitmap geometry in pixels: each module is barwh = 10 pixels wide and the bars are
            // 500 pixels tall before the bitmap is stretched to pWidth by pHeight.
            height = 500.0f;
            barwh = 10;
            float[] pen_width = new float[2] { barwh, barwh };
            //スタートコードの幅を測る

            float wtmp;
            // wtmp accumulates the bitmap width. Each module adds pen_width[0], so a symbol whose
            // six digits sum to s adds 10 * s pixels.
            wtmp = 0.0f;

            string dbgbuf;
            int seigo;
            dbgbuf = "START=" + code128startwidths[flag] + ", ";
            // Measures the start pattern; each digit is a module count.
            for (i = 0; i < 6; i++)
            {
                j = 0;
                while (j < int.Parse(code128startwidths[flag].Substring(i, 1)))
                {
                    try
                    {
                        wtmp = wtmp + pen_width[0];
                    }
                    catch
                    { }
                    j++;
                }
            }

            // seigo tracks FNC1 handling. It becomes 1 on the iteration that sees "{FNC1}", 2 on
            // the next iteration (the first AI character), and then returns to 0.
            seigo = 0;			//数字が継続して2つ以上ある場合は1
            //	if 1なら、2つ以上しかない場合、CODE CのFNC1から始める
            //Code128で幅を測る
            int code;
            int FlagCodeChange;
            FlagCodeChange = 0;
            // Measuring pass. It runs the same set selection and encoding as the drawing pass but
            // only adds widths, so the bitmap can be sized before anything is drawn. The index
            // jumps ahead by 5 for FNC1 and by 1 for a set C pair, on top of the loop's own
            // increment.
            for (i = 0; i < obs_code.Length; i++)
            {
                //モジュール103
                if (obs_code.Length >= i + 6 && obs_code.Substring(i, 6) == "{FNC1}")
                {
                    seigo = 1;
                }
                else if (seigo == 1)
                {
                    seigo = 2;
                }
                else if (seigo == 2)
                {
                    seigo = 0;
                }
                // Reset on every iteration and set to 1 only when flag actually changes, so each
                // change pattern is counted once.
                FlagCodeChange = 0;
                // In set B, the code switches to C when the next four characters parse as a
                // non-negative Int32 and do not begin with '+', '-' or a space, all of which
                // Int32.Parse would otherwise accept. With fewer than four characters left,
                // Substring throws; with a non-digit, Parse throws. Both are caught and leave the
                // set unchanged. In "AB1234" the switch happens at i = 2.
                if (flag == 0)
                {
                    //Aがあればチェック
                    try
                    {
                        //4桁の数字が出てきたときは、問答無用でBからCに変更する
                        c = System.Int32.Parse(obs_code.Substring(i, 4));
                        if ((obs_code.Substring(i, 1) != "+") && (obs_code.Substring(i, 1) != "-") && (obs_code.Substring(i, 1) != " ") && (c >= 0))
                        {
                            flag = 1;
                            // Every switch emits a code change symbol.
                            FlagCodeChange = 1;
                        }
                    }
                    catch
                    { }
                }
                else
                {
                    // In set C, the next pair decides. "{F" stays in C because FNC1 is encoded
                    // there as value 102, a pair found in code128seisu stays in C, and any other
                    // pair switches to B.
                    try
                    {
                        // When a single final character remains, this Substring throws and the
                        // catch switches to B. So "12345" encodes "12" and "34" in C, then a
                        // change pattern, then "5" in B as value 21.
                        chr = obs_code.Substring(i, 2);
                        if (chr != "{F")
                        {
                            for (j = 0; j <= 99; j++)
                            {

                                if (chr == code128seisu[j])
                                {
                                    break;
                                }
                            }
                            if (j >= 100)
                            {
                                //ASCIICodeに入った
                                flag = 0;
                                FlagCodeChange = 1;
                            }
                        }
                    }
                    catch
                    {
                        //2文字取ろうとしたがオーバーした場合ははASCIICodeになる
                        flag = 0;
                        FlagCodeChange = 1;
                    }
                }
                // Counts the six-element change pattern for the new set before the character that
                // caused the switch.
                if (FlagCodeChange == 1)
                {
                    //変更
                    if (flag == 0)
                        dbgbuf += "CodeChange B, ";
                    else
                        dbgbuf += "CodeChange C, ";
                    for (j = 0; j < 6; j++)
                    {
                        for (int n = 0; n < int.Parse((((string)(code128stopwidths[flag])).Substring(j, 1))); n++)
                        {
                            wtmp = wtmp + pen_width[0];
                        }
                    }
                }
                // FNC1 becomes value 102. i advances 5 here and 1 more in the for statement,
                // stepping past all six characters of "{FNC1}".
                if (seigo == 1)
                {
                    code = 102;       //FNC1自体
                    i = i + 5;
                }
                else
                {
                    //ファイルの続き
                    if (flag == 0)
                    {
                        // Set B encodes one character per symbol.
                        chr = obs_code.Substring(i, 1);
                        code = (int)(codeBchars.IndexOf(chr));
                    }
                    else
                    {
                        // Set C encodes two digits per symbol. The search gives the pair's value,
                        // and i++ consumes the second digit so the loop resumes after the pair.
                        chr = obs_code.Substring(i, 2);
                        for (code = 0; code <= 99; code++)
                        {
                            if (chr == code128seisu[code])
                            {
                                break;
                            }
                        }
                        i++;
                    }
                }
                dbgbuf += "Code=" + Convert.ToString(code) + ", ";
                // Adds the symbol's width. code must lie between 0 and 102 for the lookup to
                // succeed.
                for (j = 0; j < 6; j++)
                {
                    for (int n = 0; n < int.Parse((((string)(code128widths[code])).Substring(j, 1))); n++)
                    {
                        wtmp = wtmp + pen_width[0];
                    }
                }
            }

            //チェック文を計算する
            CheckDigit obj_CheckDigit = new CheckDigit();      //インスタンス生成
            int CD;
            // The check value comes from CheckDigit.Modulus103W1_EAN128 applied to the raw code
            // string, not from the values gathered in this loop. It is drawn as an ordinary
            // six-element symbol.
            CD = obj_CheckDigit.Modulus103W1_EAN128(obs_code);
            dbgbuf += "CD=" + CD.ToString() + ", ";
            for (j = 0; j < 6; j++)
            {
                for (int n = 0; n < int.Parse((((string)(code128widths[CD])).Substring(j, 1))); n++)
                {
                    wtmp = wtmp + pen_width[0];
                }
            }
            dbgbuf = dbgbuf + "STOP";
            // Stop pattern, seven elements.
            for (j = 0; j < 7; j++)
            {
                for (int n = 0; n < int.Parse((((string)(StopWidths)).Substring(j, 1))); n++)
                {
                    wtmp = wtmp + pen_width[0];
                }
            }

            // The bitmap is created while pG is in Pixel unit and takes pG's resolution. The
            // caller's page unit is put back immediately afterwards.
            System.Drawing.GraphicsUnit _oldUnit = pG.PageUnit;
            pG.PageUnit = System.Drawing.GraphicsUnit.Pixel;
            // The bitmap is wtmp by 500 pixels, truncated to whole pixels. Its coordinates are the
            // ones recorded in flt_tmp below.
            Image img = new System.Drawing.Bitmap((int)(wtmp), (int)(height), pG);
            Graphics g = System.Drawing.Graphics.FromImage(img);
            // Drawing on the bitmap is done in its own pixels, independent of pG's unit.
            g.PageUnit = System.Drawing.GraphicsUnit.Pixel;

            pG.PageUnit = _oldUnit;


            //補正倍率

            x_in_rate_fromobs = (wtmp * 2) / this.pWidth;		//もとのデータを元に計算

            // Restores the starting set that the measuring pass began with.
            flag = start_flag;
            //スタートコードを描く
            wtmp = 0.0F;
            // The drawing pass restarts at x = 0 in bitmap pixels, so every recorded text position
            // is relative to the bitmap's left edge.
            dbgbuf = "START=" + code128startwidths[flag] + ", ";
            // Paints the start pattern. Even element positions are bars; odd positions are spaces
            // that only advance wtmp. A bar module is painted as pen_width[0] one-pixel lines,
            // that is 10 lines side by side.
            for (i = 0; i < 6; i++)
            {

                for (j = 0; j < int.Parse(code128startwidths[flag].Substring(i, 1)); j++)
                {
                    try
                    {
                        //指定の色
                        if (i%2 == 0)
                        {
                            for (int n = 0; n < pen_width[0]; n++ )
                                g.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1), wtmp + n, 0, wtmp + n, height);
                        }
                        wtmp = wtmp + pen_width[0];
                    }
                    catch
                    {
                    }
                }
            }


            seigo = 0;			//数字が継続して2つ以上ある場合は1
            //	if 1なら、2つ以上しかない場合、CODE CのFNC1から始める
            //Code128で描く
            FlagCodeChange = 0;
            // left_tmp holds the left edge of the last symbol whose text was recorded. It is used
            // to centre the second digit of a set C pair.
            float left_tmp = 0;
            int _char_index = 0;
            int kosu = 0;
            // flt_tmp and str_tmp hold, for each label, its bitmap x and its text; _char_index
            // counts the labels. An iteration records at most one label per character it consumes,
            // so the code length bounds the count.
            float[] flt_tmp = new float[obs_code.Length];
            string[] str_tmp = new string[obs_code.Length];
            // str_drow collects the same text as one string for the even-spacing mode.
            string str_drow = "";
            // Drawing pass. It repeats the measuring pass's decisions, now painting bars into the
            // bitmap and recording text positions.
            for (i = 0; i < obs_code.Length; i++)
            {

                //モジュール103
                if (obs_code.Length >= i + 6 && obs_code.Substring(i, 6) == "{FNC1}")
                {
                    seigo = 1;
                }
                else if (seigo == 1)
                {
                    seigo = 2;
                    // On the first AI character after FNC1, kosu is set to the AI length from
                    // getLenAI. While kosu is above zero, normal per-character text is suppressed,
                    // because those characters appear inside the parentheses instead.
                    kosu = getLenAI(obs_code, i);

                }
                else if (seigo == 2)
                {
                    seigo = 0;

                }
                FlagCodeChange = 0;
                if (flag == 0)
                {
                    //Aがあればチェック
                    try
                    {
                        //4桁の数字が出てきたときは、問答無用でBからCに変更する
                        c = System.Int32.Parse(obs_code.Substring(i, 4));
                        if ((obs_code.Substring(i, 1) != "+") && (obs_code.Substring(i, 1) != "-") && (obs_code.Substring(i, 1) != " ") && (c >= 0))
                        {
                            flag = 1;
                            FlagCodeChange = 1;
                        }
                    }
                    catch
                    { }
                }
                else
                {
                    try
                    {
                        chr = obs_code.Substring(i, 2);
                        if (chr != "{F")
                        {
                            for (j = 0; j <= 99; j++)
                            {

                                if (chr == code128seisu[j])
                                {
                                    break;
                                }
                            }
                            if (j >= 100)
                            {
                                //ASCIICodeに入った
                                flag = 0;
                                FlagCodeChange = 1;
                            }
                        }
                    }
                    catch
                    {
                        //2文字取ろうとしたがオーバーした場合ははASCIICodeになる
                        flag = 0;
                        FlagCodeChange = 1;
                    }
                }
                if (FlagCodeChange == 1)
                {
                    //変更
                    if (flag == 0)
                    {
                        dbgbuf = dbgbuf + "CodeChange B, ";
                    }
                    else
                    {
                        dbgbuf = dbgbuf + "CodeChange C, ";
                    }
                    for (j = 0; j < 6; j++)
                    {

                        for (int n = 0; n < int.Parse((((string)(code128stopwidths[flag])).Substring(j, 1))); n++)
                        {
                            if (j % 2 == 0)
                            {
                                //指定の色
                                for (int m = 0; m < pen_width[0]; m++)
                                    g.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1), wtmp + m, 0, wtmp + m, height);
                            }
                            wtmp = wtmp + pen_width[0];
                        }
                    }
                }
                // Text is recorded before the symbol is painted, so wtmp here is the symbol's left
                // edge, after any change pattern.
                if (this.pTw == true)
                {
                    if ((seigo == 0) && (kosu == 0))
                    {
                        //ここから拡張
                        flt_tmp[_char_index] = wtmp;
                        str_tmp[_char_index] = obs_code.Substring(i, 1);
                        _char_index = _char_index + 1;
                        str_drow += obs_code.Substring(i, 1);
                        left_tmp = wtmp;

                    }
                    else if (seigo == 2)
                    {
                        // The AI label, "(" plus kosu characters plus ")", is shifted left by
                        // x_in_rate_fromobs so that it starts before the symbol's edge.
                        flt_tmp[_char_index] = wtmp - x_in_rate_fromobs;
                        str_tmp[_char_index] = "(" +  obs_code.Substring(i, kosu) + ")";
                        _char_index = _char_index + 1;
                        str_drow += "(" + obs_code.Substring(i, kosu) + ")";
                        left_tmp = wtmp;

                    }

                    // kosu counts down once here per iteration and once more below for the second
                    // digit of a set C pair. For AI "01", kosu starts at 2; the label iteration
                    // takes it to 1 and then to 0, so the next character prints normally.
                    if (kosu > 0)
                        kosu = kosu - 1;
                }
                // Same encoding as the measuring pass, so the drawn width matches wtmp from that
                // pass.
                if (seigo == 1)
                {
                    code = 102;       //FNC1自体
                    i = i + 5;
                }
                else
                {
                    //ファイルの続き
                    if (flag == 0)
                    {
                        chr = obs_code.Substring(i, 1);
                        code = (int)(codeBchars.IndexOf(chr));
                    }
                    else
                    {
                        chr = obs_code.Substring(i, 2);
                        for (code = 0; code <= 99; code++)
                        {
                            if (chr == code128seisu[code])
                            {
                                break;
                            }
                        }
                        i = i + 1;
                    }
                }
                dbgbuf = dbgbuf + "Code=" + Convert.ToString(code) + ", ";
                // Paints the symbol; odd positions are spaces and only advance wtmp.
                for (j = 0; j < 6; j++)
                {
                    for (int n = 0; n < int.Parse((((string)(code128widths[code])).Substring(j, 1))); n++)
                    {
                        if (j % 2 == 0)
                        {
                            //指定の色
                            for (int m = 0; m < pen_width[0]; m++)
                                g.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1), wtmp + m, 0, wtmp + m, height);
                        }

                        wtmp = wtmp + pen_width[0];
                    }
                }

                // After a set C pair, records the pair's second digit, now at obs_code[i], centred
                // between left_tmp and the new right edge. For a symbol spanning 200 to 310 that
                // point is 255.
                if (flag == 1)
                {
                    if (this.pTw == true)
                    {
                        if ((seigo == 0) && (kosu == 0))
                        {
                            //ここから拡張
                            flt_tmp[_char_index] = left_tmp + (wtmp - left_tmp) / 2;
                            str_tmp[_char_index] = obs_code.Substring(i, 1);
                            _char_index = _char_index + 1;
                            str_drow += obs_code.Substring(i, 1);

                        }

                        if (kosu > 0)
                            kosu = kosu - 1;
                    }
                }
            }
            //エンドコードを描く
            dbgbuf = dbgbuf + "CD=" + CD.ToString() + ", ";
            // Check symbol, drawn like any data symbol.
            for (i = 0; i < 6; i++)
            {
                for (j = 0; j < int.Parse((((string)(code128widths[CD])).Substring(i, 1))); j++)
                {
                    if (i % 2 == 0)
                    {
                        for (int n = 0; n < pen_width[0]; n++)
                            g.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1), wtmp + n, 0, wtmp + n, height);
                    }

                    wtmp = wtmp + pen_width[0];
                }
            }
            dbgbuf = dbgbuf + "STOP";
            // Stop pattern, seven elements, with bars at even positions.
            for (i = 0; i < 7; i++)
            {
                for (j = 0; j < int.Parse((((string)(StopWidths)).Substring(i, 1))); j++)
                {
                    if (i % 2 == 0)
                    {
                        for (int n = 0; n < pen_width[0]; n++)
                            g.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1), wtmp + n, 0, wtmp + n, height);

                    }

                    wtmp = wtmp + pen_width[0];
                }
            }

            // Stretches the bitmap into the target box. This scales every module by pWidth / wtmp
            // horizontally and by pHeight / 500 vertically.
            pG.DrawImage(img, this.pX, this.pY, this.pWidth, this.pHeight);
            // The bitmap and its Graphics are released as soon as the image is on pG.
            g.Dispose();
            img.Dispose();

            if (this.pTw == true)
            {

                // Per-symbol mode: each recorded bitmap x is mapped into page units with the same
                // pWidth / wtmp ratio that DrawImage used. The y offset scales the bitmap height
                // plus a small CmTo gap by pHeight / 500, which puts the text just under the bars.
                if (this.pKintou == false)
                {
                    for (i = 0; i < _char_index; i++)
                    {

                        pG.DrawString(str_tmp[i], pFont, Brushes.Black, pX + flt_tmp[i] * (pWidth / wtmp),
                            pY + (height + cm.CmTo(pG, 0.03F)) * (pHeight / height));
                    }
                }
                else
                {
                    float left_iv;
                    // Even spacing. The room left after subtracting one font-size width and a
                    // CmTo(0.1) margin is divided into str_drow.Length - 1 gaps, and the first
                    // character starts at CmTo(0.05). With 11 characters, each gap is one tenth of
                    // that room.
                    left_iv = (this.pWidth - this.cm.PointTo(this.pG, pFont.SizeInPoints) - this.cm.CmTo(pG, 0.1F)) / (str_drow.Length - 1);
                    for (i = 0; i < str_drow.Length; i++)
                    {
                        pG.DrawString(str_drow.Substring(i, 1), pFont, Brushes.Black, pX + i * (left_iv)
                            + this.cm.CmTo(pG, 0.05F), pY + (height + cm.CmTo(pG, 0.01F)) * (pHeight / height));
                    }
                }

            }

            // The red SAMPLE mark is drawn near the lower-left of the bars whenever cm.Seihin is
            // false.
            if (this.cm.Seihin == false)
            {
                this.pG.DrawString("SAMPLE", new Font("Times New Roman", 12, FontStyle.Bold), System.Drawing.Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
            }

            // Puts back the transform saved at the top.
            this.pG.Transform = orgRotate;
        }

        /// <summary>
        /// 最小線幅を指定した描画処理
        /// </summary>
        /// <history>2007/10/02 作成
        /// </history>
        private void pDrawDelicate()
        {
            // Paints each bar as lines straight onto pG at a fixed module width, so module widths
            // stay exact instead of being stretched. Because positions are already in page units,
            // text is drawn during the same pass, except in even-spacing mode.
            Matrix orgRotate = pG.Transform;
            Matrix matrix;
            matrix = this.cm.Rotate(this.pAngle, this.pX, this.pY, pHeight);
            this.pG.Transform = matrix;


            string obs_code;            //元データエリア 
            string[] code128seisu = new string[100];		//Code128整数 \u0000〜\u0099 00〜99
            code128seisu[0] = "00";
            code128seisu[1] = "01";
            code128seisu[2] = "02";
            code128seisu[3] = "03";
            code128seisu[4] = "04";
            code128seisu[5] = "05";
            code128seisu[6] = "06";
            code128seisu[7] = "07";
            code128seisu[8] = "08";
            code128seisu[9] = "09";

            code128seisu[10] = "10";
            code128seisu[11] = "11";
            code128seisu[12] = "12";
            code128seisu[13] = "13";
            code128seisu[14] = "14";
            code128seisu[15] = "15";
            code128seisu[16] = "16";
            code128seisu[17] = "17";
            code128seisu[18] = "18";
            code128seisu[19] = "19";

            code128seisu[20] = "20";
            code128seisu[21] = "21";
            code128seisu[22] = "22";
            code128seisu[23] = "23";
            code128seisu[24] = "24";
            code128seisu[25] = "25";
            code128seisu[26] = "26";
            code128seisu[27] = "27";
            code128seisu[28] = "28";
            code128seisu[29] = "29";

            code128seisu[30] = "30";
            code128seisu[31] = "31";
            code128seisu[32] = "32";
            code128seisu[33] = "33";
            code128seisu[34] = "34";
            code128seisu[35] = "35";
            code128seisu[36] = "36";
            code128seisu[37] = "37";
            code128seisu[38] = "38";
            code128seisu[39] = "39";

            code128seisu[40] = "40";
            code128seisu[41] = "41";
            code128seisu[42] = "42";
            code128seisu[43] = "43";
            code128seisu[44] = "44";
            code128seisu[45] = "45";
            code128seisu[46] = "46";
            code128seisu[47] = "47";
            code128seisu[48] = "48";
            code128seisu[49] = "49";

            code128seisu[50] = "50";
            code128seisu[51] = "51";
            code128seisu[52] = "52";
            code128seisu[53] = "53";
            code128seisu[54] = "54";
            code128seisu[55] = "55";
            code128seisu[56] = "56";
            code128seisu[57] = "57";
            code128seisu[58] = "58";
            code128seisu[59] = "59";

            code128seisu[60] = "60";
            code128seisu[61] = "61";
            code128seisu[62] = "62";
            code128seisu[63] = "63";
            code128seisu[64] = "64";
            code128seisu[65] = "65";
            code128seisu[66] = "66";
            code128seisu[67] = "67";
            code128seisu[68] = "68";
            code128seisu[69] = "69";

            code128seisu[70] = "70";
            code128seisu[71] = "71";
            code128seisu[72] = "72";
            code128seisu[73] = "73";
            code128seisu[74] = "74";
            code128seisu[75] = "75";
            code128seisu[76] = "76";
            code128seisu[77] = "77";
            code128seisu[78] = "78";
            code128seisu[79] = "79";

            code128seisu[80] = "80";
            code128seisu[81] = "81";
            code128seisu[82] = "82";
            code128seisu[83] = "83";
            code128seisu[84] = "84";
            code128seisu[85] = "85";
            code128seisu[86] = "86";
            code128seisu[87] = "87";
            code128seisu[88] = "88";
            code128seisu[89] = "89";

            code128seisu[90] = "90";
            code128seisu[91] = "91";
            code128seisu[92] = "92";
            code128seisu[93] = "93";
            code128seisu[94] = "94";
            code128seisu[95] = "95";
            code128seisu[96] = "96";
            code128seisu[97] = "97";
            code128seisu[98] = "98";
            code128seisu[99] = "99";

            string[] code128widths = new string[103];              //Code128バーの太さ 103個
            code128widths[0] = "212222";
            code128widths[1] = "222122";
            code128widths[2] = "222221";
            code128widths[3] = "121223";
            code128widths[4] = "121322";

            code128widths[5] = "131222";
            code128widths[6] = "122213";
            code128widths[7] = "122312";
            code128widths[8] = "132212";
            code128widths[9] = "221213";

            code128widths[10] = "221312";
            code128widths[11] = "231212";
            code128widths[12] = "112232";
            code128widths[13] = "122132";
            code128widths[14] = "122231";

            code128widths[15] = "113222";
            code128widths[16] = "123122";
            code128widths[17] = "123221";
            code128widths[18] = "223211";
            code128widths[19] = "221132";

            code128widths[20] = "221231";
            code128widths[21] = "213212";
            code128widths[22] = "223112";
            code128widths[23] = "312131";
            code128widths[24] = "311222";

            code128widths[25] = "321122";
            code128widths[26] = "321221";
            code128widths[27] = "312212";
            code128widths[28] = "322112";
            code128widths[29] = "322211";

            code128widths[30] = "212123";
            code128widths[31] = "212321";
            code128widths[32] = "232121";
            code128widths[33] = "111323";
            code128widths[34] = "131123";

            code128widths[35] = "131321";
            code128widths[36] = "112313";
            code128widths[37] = "132113";
            code128widths[38] = "132311";
            code128widths[39] = "211313";

            code128widths[40] = "231113";
            code128widths[41] = "231311";
            code128widths[42] = "112133";
            code128widths[43] = "112331";
            code128widths[44] = "132131";

            code128widths[45] = "113123";
            code128widths[46] = "113321";
            code128widths[47] = "133121";
            code128widths[48] = "313121";
            code128widths[49] = "211331";

            code128widths[50] = "231131";
            code128widths[51] = "213113";
            code128widths[52] = "213311";
            code128widths[53] = "213131";
            code128widths[54] = "311123";

            code128widths[55] = "311321";
            code128widths[56] = "331121";
            code128widths[57] = "312113";
            code128widths[58] = "312311";
            code128widths[59] = "332111";

            code128widths[60] = "314111";
            code128widths[61] = "221411";
            code128widths[62] = "431111";
            code128widths[63] = "111224";
            code128widths[64] = "111422";

            code128widths[65] = "121124";
            code128widths[66] = "121421";
            code128widths[67] = "141122";
            code128widths[68] = "141221";
            code128widths[69] = "112214";

            code128widths[70] = "112412";
            code128widths[71] = "122114";
            code128widths[72] = "122411";
            code128widths[73] = "142112";
            code128widths[74] = "142211";

            code128widths[75] = "241211";
            code128widths[76] = "221114";
            code128widths[77] = "413111";
            code128widths[78] = "241112";
            code128widths[79] = "134111";

            code128widths[80] = "111242";
            code128widths[81] = "121142";
            code128widths[82] = "121241";
            code128widths[83] = "114212";
            code128widths[84] = "124112";

            code128widths[85] = "124211";
            code128widths[86] = "411212";
            code128widths[87] = "421112";
            code128widths[88] = "421211";
            code128widths[89] = "212141";

            code128widths[90] = "214121";
            code128widths[91] = "412121";
            code128widths[92] = "111143";
            code128widths[93] = "111341";
            code128widths[94] = "131141";

            code128widths[95] = "114113";
            code128widths[96] = "114311";
            code128widths[97] = "411113";
            code128widths[98] = "411311";
            code128widths[99] = "113141";

            code128widths[100] = "114131";
            code128widths[101] = "311141";
            code128widths[102] = "411131";

            string[] code128stopwidths = new string[2];
            code128stopwidths[0] = "114131";
            code128stopwidths[1] = "113141";

            string[] code128startwidths = new string[2];
            code128startwidths[0] = "211214";
            code128startwidths[1] = "211232";

            string StopWidths;
            StopWidths = "2331112";

            string buf = "";                 //中間データ

            obs_code = this.pCode;

            string digits = "0123456789";
            string codeBchars = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~";
            string chr;
            Int32 i, j;	//カウンタ
            Int32 c;		//入力文字
            Int32 flag_FNC1;

            // The module width grows by (ShiroBarChousei + KuroBarChousei) / DpiX * 2.54. With
            // minLineWidth 2, a sum of 3 and 300 dpi, the width becomes 2.0254.
            this.pMinLineWidth += (float)(((float)(this.ShiroBarChousei + this.KuroBarChousei) / (float)pG.DpiX) * 2.54F);
            float kai;
            kai = this.pMinLineWidth;

            // Every module, bar or space, advances the cursor by this width.
            float[] pen_width = new float[2] { kai, kai };
            // x is the drawing cursor in page units. It starts at pX and advances one module width
            // per module.
            float x = pX;
            //最初の部分が数値のみの時はCode set Cから始める
            flag_FNC1 = 0;
            j = 0;
            // Same leading-digit scan as pDraw; three or more digits start in set C.
            for (i = flag_FNC1; i + j < obs_code.Length - 1; i++)
            {
                if (obs_code.Length >= i + j + 6 && obs_code.Substring(i + j, 6) == "{FNC1}")
                {
                    j = j + ("{FNC1}").Length;
                }
                chr = obs_code.Substring(i + j, 1);
                if (digits.IndexOf(chr) == -1)
                {
                    break;
                }
            }
            int flag;
            if (i >= 3)
            {
                flag = 1;
            }
            else
            {
                flag = 0;
            }

            //スタートコードを描く
            string dbgbuf;
            dbgbuf = "";
            dbgbuf = dbgbuf + "START=" + code128startwidths[flag] + ", ";
            // Draws the start pattern directly. A bar module becomes one-unit lines at x, x + 1,
            // and so on for every integer n below the module width, so a width of 2.0254 paints 3
            // lines while x advances by exactly 2.0254.
            for (i = 0; i < 6; i++)
            {
                for (j = 0; j < int.Parse(code128startwidths[flag].Substring(i, 1)); j++)
                {
                    try
                    {
                        if (i % 2 == 0)
                        {
                            for (int n = 0; n < pen_width[0]; n++)
                            {

                                pG.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1F), x + n
                                    , pY, x + n, pY + pHeight);
                            }
                        }
                        x = x + pen_width[0];
                    }
                    catch
                    {
                    }
                }
            }


            int seigo;
            seigo = 0;			//数字が継続して2つ以上ある場合は1
            //	if 1なら、2つ以上しかない場合、CODE CのFNC1から始める
            //Code128で描く
            int FlagCodeChange;
            int kosu;
            kosu = 0;
            int code;
            FlagCodeChange = 0;
            float left = 0;
            // Single pass. Set selection and encoding match pDraw, but bars and text go straight
            // to pG.
            for (i = 0; i < obs_code.Length; i++)
            {
                //モジュール103
                if (obs_code.Length >= i + 6 && obs_code.Substring(i, 6) == "{FNC1}")
                {
                    seigo = 1;
                }
                else if (seigo == 1)
                {
                    seigo = 2;
                    // kosu is the number of AI characters shown in parentheses; while it is above
                    // zero, per-character text is held back.
                    kosu = getLenAI(obs_code, i);

                }
                else if (seigo == 2)
                {
                    seigo = 0;

                }
                FlagCodeChange = 0;
                // Same B-to-C rule as pDraw: four parseable digits that do not start with '+', '-'
                // or a space.
                if (flag == 0)
                {
                    //Aがあればチェック
                    try
                    {
                        //4桁の数字が出てきたときは、問答無用でBからCに変更する
                        c = System.Int32.Parse(obs_code.Substring(i, 4));
                        if ((obs_code.Substring(i, 1) != "+") && (obs_code.Substring(i, 1) != "-") && (obs_code.Substring(i, 1) != " ") && (c >= 0))
                        {
                            flag = 1;
                            FlagCodeChange = 1;
                        }
                    }
                    catch
                    { }
                }
                else
                {
                    try
                    {
                        chr = obs_code.Substring(i, 2);
                        if (chr != "{F")
                        {
                            for (j = 0; j <= 99; j++)
                            {

                                if (chr == code128seisu[j])
                                {
                                    break;
                                }
                            }
                            if (j >= 100)
                            {
                                //ASCIICodeに入った
                                flag = 0;
                                FlagCodeChange = 1;
                            }
                        }
                    }
                    catch
                    {
                        //2文字取ろうとしたがオーバーした場合ははASCIICodeになる
                        flag = 0;
                        FlagCodeChange = 1;
                    }
                }
                // Draws the change pattern for the new set before the symbol that caused the
                // switch.
                if (FlagCodeChange == 1)
                {
                    //変更
                    if (flag == 0)
                    {
                        dbgbuf = dbgbuf + "CodeChange B, ";
                    }
                    else
                    {
                        dbgbuf = dbgbuf + "CodeChange C, ";
                    }
                    for (j = 0; j < 6; j++)
                    {
                        for (int n = 0; n < int.Parse((((string)(code128stopwidths[flag])).Substring(j, 1))); n++)
                        {
                            if (j % 2 == 0)
                            {
                                //指定の色

                                for (int m = 0; m < pen_width[0]; m++)
                                {

                                pG.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1F), x + m
                                    , pY, x + m, pY + pHeight);
                                }
                            }
                            x = x + pen_width[0];
                        }
                    }
                }
                // Text for a character is drawn at x, the left edge of its symbol, just below the
                // bars. In even-spacing mode it is only appended to buf and placed later.
                if (this.pTw == true)
                {
                    if (seigo == 0 && kosu == 0)
                    {
                        if (pKintou == false)
                        {
                            pG.DrawString(obs_code.Substring(i, 1), pFont,
                                Brushes.Black, x, pY
                                + pHeight + cm.CmTo(pG, 0.01F));
                            left = x;
                        }
                        else
                        {
                            buf += obs_code.Substring(i, 1);

                        }

                    }
                    else if (seigo == 2)
                    {
                        if (pKintou == false)
                        {
                            // AI labels start CmTo(0.2) left of the symbol's left edge.
                            pG.DrawString("(" + obs_code.Substring(i, kosu) + ")", pFont, Brushes.Black, x - cm.CmTo(pG, 0.2F), pY + pHeight + cm.CmTo(pG, 0.01F));
                            left = x;
                        }
                        else
                        {

                            buf = buf + "(" + obs_code.Substring(i, kosu) + ")";
                        }
                    }

                    // One count per iteration; set C pairs get a second count below when
                    // per-symbol mode is on.
                    if (kosu > 0)
                    {
                        kosu = kosu - 1;
                    }
                }
                // FNC1 skips its six characters; set B takes one character and set C a pair, as in
                // pDraw.
                if (seigo == 1)
                {
                    code = 102;       //FNC1自体
                    i = i + 5;
                }
                else
                {
                    //ファイルの続き
                    if (flag == 0)
                    {
                        chr = obs_code.Substring(i, 1);
                        code = (int)(codeBchars.IndexOf(chr));
                    }
                    else
                    {
                        chr = obs_code.Substring(i, 2);
                        for (code = 0; code <= 99; code++)
                        {
                            if (chr == code128seisu[code])
                            {
                                break;
                            }
                        }
                        i++;
                    }
                }
                dbgbuf = dbgbuf + "Code=" + Convert.ToString(code) + ", ";
                for (j = 0; j < 6; j++)
                {
                    // Paints the symbol; odd positions are spaces and only advance x.
                    for (int n = 0; n < int.Parse((((string)(code128widths[code])).Substring(j, 1))); n++)
                    {
                        if (j % 2 == 0)
                        {
                            //指定の色

                            for (int m = 0; m < pen_width[0]; m++)
                            {

                                pG.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1F), x + m
                                    , pY, x + m, pY + pHeight);
                            }
                        }

                        x = x + pen_width[0];
                    }
                }
                // After a set C pair, the second digit is drawn centred between left and x; left
                // is the edge saved when the first digit was drawn. This happens only in
                // per-symbol mode, so in even-spacing mode buf keeps just the first digit of each
                // pair.
                if (flag == 1)
                {

                    if (pTw == true && pKintou == false)
                    {
                        if (seigo == 0 && kosu == 0)
                        {
                            //数字を挿入する
                            pG.DrawString(obs_code.Substring(i, 1), pFont, Brushes.Black, left + (x - left) / 2, pY + pHeight + cm.CmTo(pG, 0.01F));
                        }

                        if (kosu > 0)
                        {
                            kosu = kosu - 1;
                        }
                    }
                }
            }

            //チェック文を計算する
            CheckDigit obj_CheckDigit = new CheckDigit();      //インスタンス生成
            int CD;
            // The check symbol is computed from the raw string, as in pDraw.
            CD = obj_CheckDigit.Modulus103W1_EAN128(obs_code);
            dbgbuf = dbgbuf + "CD=" + CD.ToString() + ", ";
            for (j = 0; j < 6; j++)
            {
                for (int n = 0; n < int.Parse((((string)(code128widths[CD])).Substring(j, 1))); n++)
                {
                    if (j % 2 == 0)
                    {
                        //指定の色


                        for (int m = 0; m < pen_width[0]; m++)
                        {

                            pG.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1F), x + m
                                , pY, x + m, pY + pHeight);
                        }
                    }
                    x = x + pen_width[0];
                }
            }

            dbgbuf = dbgbuf + "STOP";
            // Stop pattern, seven elements.
            for (j = 0; j < 7; j++)
            {
                for (int n = 0; n < int.Parse((((string)(StopWidths)).Substring(j, 1))); n++)
                {
                    if (j % 2 == 0)
                    {
                        //指定の色

                        for (int m = 0; m < pen_width[0]; m++)
                        {

                            pG.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1F), x + m
                                , pY, x + m, pY + pHeight);
                        }
                    }

                    x = x + pen_width[0];
                }
            }

            if (this.pTw == true)
            {
                if (this.pKintou == true)
                {
                    float left_iv;

                    // Even spacing spans the drawn width x - pX, less one font-size width and a
                    // CmTo(0.1) margin, split into buf.Length - 1 gaps.
                    left_iv = (x - this.pX - this.cm.PointTo(this.pG, pFont.SizeInPoints) - this.cm.CmTo(pG, 0.1F)) / (buf.Length - 1);
                    for (i = 0; i < buf.Length; i++)
                    {
                        pG.DrawString(buf.Substring(i, 1), pFont, Brushes.Black, pX + i * (left_iv)
                            + this.cm.CmTo(pG, 0.05F), pY + pHeight + cm.CmTo(pG, 0.01F));
                    }
                }

            }


            // The SAMPLE mark uses the same offset as pDraw.
            if (this.cm.Seihin == false)
            {
                this.pG.DrawString("SAMPLE", new Font("Times New Roman", 12, FontStyle.Bold), System.Drawing.Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
            }

            // Puts back the transform saved at the top.
            this.pG.Transform = orgRotate;
        }

        /// <summary>
        /// AIの桁数を返す
        /// </summary>
        private int getLenAI(string code, int idx)
        {
            // Maps the first one or two characters at idx to the count of characters shown inside
            // the AI parentheses. "23", "24" and "25" give 3. The order of tests matters: "30" and
            // "37" are tested before any "3..." so they give 2 while "310" gives 4, and "43" is
            // tested before "4..." so it gives 2 against 3 for "41". "8..." gives 4, and anything
            // else, such as "01" or "10", gives 2. Substring(idx, 2) throws when fewer than two
            // characters remain.
            if (code.Substring(idx, 2) == "23")
            {
                return 3;
            }
            else if (code.Substring(idx, 2) == "24")
            {
                return 3;
            }
            else if (code.Substring(idx, 2) == "25")
            {
                return 3;
            }
            else if (code.Substring(idx, 2) == "30")
            {
                return 2;
            }
            else if (code.Substring(idx, 2) == "37")
            {
                return 2;
            }
            else if (code.Substring(idx, 1) == "3")
            {
                return 4;
            }
            else if (code.Substring(idx, 2) == "43")
            {
                return 2;
            }
            else if (code.Substring(idx, 1) == "4")
            {
                return 3;
            }
            else if (code.Substring(idx, 1) == "8")
            {
                return 4;
            }
            else
            {
                return 2;
            }
        }

        /// <summary>
        /// Chooses the module width from pG's horizontal resolution and then draws with
        /// pDrawConvenience, which applies no rotation.
        /// </summary>
        public void DrawConvenience(string code, float x, float y, float height)
        {
            if (pG == null)
            { return; }

            // The page unit is Pixel while drawing; the caller's unit is restored afterwards.
            System.Drawing.GraphicsUnit oldUnit = this.pG.PageUnit;
            this.pG.PageUnit = System.Drawing.GraphicsUnit.Pixel;
            try
            {

            this.pX = x;
            this.pY = y;
            this.pCode = code;
            this.pHeight = height;

            // DpiX is truncated to int before matching: 300 gives 2, 400 and 480 give 3, and 600
            // gives 4 pixels per module.
            switch ((int)pG.DpiX)
            {
                case 300:
                    this.pMinLineWidth = 2;
                    break;
                case 400:
                    this.pMinLineWidth = 3;
                    break;
                case 480:
                    this.pMinLineWidth = 3;
                    break;
                case 600:
                    this.pMinLineWidth = 4;
                    break;
                default:
                    // Other resolutions scale linearly from 2 pixels at 300 dpi: 200 dpi gives
                    // about 1.33 and 720 dpi gives 4.8.
                    this.pMinLineWidth = pG.DpiX / 300F * 2;
                    break;
            }

            // code must be non-null, and when TextWrite is true it must be at least 50 characters
            // long; otherwise pDrawConvenience throws, and the finally block below still runs.
            this.pDrawConvenience();
            }
            finally
            {
                this.pG.PageUnit = oldUnit;
            }
        }

       /// <summary>
        /// 代理収納用の描画処理
       /// </summary>
       private void pDrawConvenience()
        {

            // Paints bars straight onto pG like pDrawDelicate, but with no rotation, and prints a
            // fixed two-line layout of the code instead of per-symbol text. When reached through
            // DrawConvenience the page unit is Pixel, so positions, height and module widths are
            // in pixels.
            string obs_code;            //元データエリア
            string[] code128seisu = new string[100];		//Code128整数 \u0000〜\u0099 00〜99
            code128seisu[0] = "00";
            code128seisu[1] = "01";
            code128seisu[2] = "02";
            code128seisu[3] = "03";
            code128seisu[4] = "04";
            code128seisu[5] = "05";
            code128seisu[6] = "06";
            code128seisu[7] = "07";
            code128seisu[8] = "08";
            code128seisu[9] = "09";

            code128seisu[10] = "10";
            code128seisu[11] = "11";
            code128seisu[12] = "12";
            code128seisu[13] = "13";
            code128seisu[14] = "14";
            code128seisu[15] = "15";
            code128seisu[16] = "16";
            code128seisu[17] = "17";
            code128seisu[18] = "18";
            code128seisu[19] = "19";

            code128seisu[20] = "20";
            code128seisu[21] = "21";
            code128seisu[22] = "22";
            code128seisu[23] = "23";
            code128seisu[24] = "24";
            code128seisu[25] = "25";
            code128seisu[26] = "26";
            code128seisu[27] = "27";
            code128seisu[28] = "28";
            code128seisu[29] = "29";

            code128seisu[30] = "30";
            code128seisu[31] = "31";
            code128seisu[32] = "32";
            code128seisu[33] = "33";
            code128seisu[34] = "34";
            code128seisu[35] = "35";
            code128seisu[36] = "36";
            code128seisu[37] = "37";
            code128seisu[38] = "38";
            code128seisu[39] = "39";

            code128seisu[40] = "40";
            code128seisu[41] = "41";
            code128seisu[42] = "42";
            code128seisu[43] = "43";
            code128seisu[44] = "44";
            code128seisu[45] = "45";
            code128seisu[46] = "46";
            code128seisu[47] = "47";
            code128seisu[48] = "48";
            code128seisu[49] = "49";

            code128seisu[50] = "50";
            code128seisu[51] = "51";
            code128seisu[52] = "52";
            code128seisu[53] = "53";
            code128seisu[54] = "54";
            code128seisu[55] = "55";
            code128seisu[56] = "56";
            code128seisu[57] = "57";
            code128seisu[58] = "58";
            code128seisu[59] = "59";

            code128seisu[60] = "60";
            code128seisu[61] = "61";
            code128seisu[62] = "62";
            code128seisu[63] = "63";
            code128seisu[64] = "64";
            code128seisu[65] = "65";
            code128seisu[66] = "66";
            code128seisu[67] = "67";
            code128seisu[68] = "68";
            code128seisu[69] = "69";

            code128seisu[70] = "70";
            code128seisu[71] = "71";
            code128seisu[72] = "72";
            code128seisu[73] = "73";
            code128seisu[74] = "74";
            code128seisu[75] = "75";
            code128seisu[76] = "76";
            code128seisu[77] = "77";
            code128seisu[78] = "78";
            code128seisu[79] = "79";

            code128seisu[80] = "80";
            code128seisu[81] = "81";
            code128seisu[82] = "82";
            code128seisu[83] = "83";
            code128seisu[84] = "84";
            code128seisu[85] = "85";
            code128seisu[86] = "86";
            code128seisu[87] = "87";
            code128seisu[88] = "88";
            code128seisu[89] = "89";

            code128seisu[90] = "90";
            code128seisu[91] = "91";
            code128seisu[92] = "92";
            code128seisu[93] = "93";
            code128seisu[94] = "94";
            code128seisu[95] = "95";
            code128seisu[96] = "96";
            code128seisu[97] = "97";
            code128seisu[98] = "98";
            code128seisu[99] = "99";

            string[] code128widths = new string[103];              //Code128バーの太さ 103個
            code128widths[0] = "212222";
            code128widths[1] = "222122";
            code128widths[2] = "222221";
            code128widths[3] = "121223";
            code128widths[4] = "121322";

            code128widths[5] = "131222";
            code128widths[6] = "122213";
            code128widths[7] = "122312";
            code128widths[8] = "132212";
            code128widths[9] = "221213";

            code128widths[10] = "221312";
            code128widths[11] = "231212";
            code128widths[12] = "112232";
            code128widths[13] = "122132";
            code128widths[14] = "122231";

            code128widths[15] = "113222";
            code128widths[16] = "123122";
            code128widths[17] = "123221";
            code128widths[18] = "223211";
            code128widths[19] = "221132";

            code128widths[20] = "221231";
            code128widths[21] = "213212";
            code128widths[22] = "223112";
            code128widths[23] = "312131";
            code128widths[24] = "311222";

            code128widths[25] = "321122";
            code128widths[26] = "321221";
            code128widths[27] = "312212";
            code128widths[28] = "322112";
            code128widths[29] = "322211";

            code128widths[30] = "212123";
            code128widths[31] = "212321";
            code128widths[32] = "232121";
            code128widths[33] = "111323";
            code128widths[34] = "131123";

            code128widths[35] = "131321";
            code128widths[36] = "112313";
            code128widths[37] = "132113";
            code128widths[38] = "132311";
            code128widths[39] = "211313";

            code128widths[40] = "231113";
            code128widths[41] = "231311";
            code128widths[42] = "112133";
            code128widths[43] = "112331";
            code128widths[44] = "132131";

            code128widths[45] = "113123";
            code128widths[46] = "113321";
            code128widths[47] = "133121";
            code128widths[48] = "313121";
            code128widths[49] = "211331";

            code128widths[50] = "231131";
            code128widths[51] = "213113";
            code128widths[52] = "213311";
            code128widths[53] = "213131";
            code128widths[54] = "311123";

            code128widths[55] = "311321";
            code128widths[56] = "331121";
            code128widths[57] = "312113";
            code128widths[58] = "312311";
            code128widths[59] = "332111";

            code128widths[60] = "314111";
            code128widths[61] = "221411";
            code128widths[62] = "431111";
            code128widths[63] = "111224";
            code128widths[64] = "111422";

            code128widths[65] = "121124";
            code128widths[66] = "121421";
            code128widths[67] = "141122";
            code128widths[68] = "141221";
            code128widths[69] = "112214";

            code128widths[70] = "112412";
            code128widths[71] = "122114";
            code128widths[72] = "122411";
            code128widths[73] = "142112";
            code128widths[74] = "142211";

            code128widths[75] = "241211";
            code128widths[76] = "221114";
            code128widths[77] = "413111";
            code128widths[78] = "241112";
            code128widths[79] = "134111";

            code128widths[80] = "111242";
            code128widths[81] = "121142";
            code128widths[82] = "121241";
            code128widths[83] = "114212";
            code128widths[84] = "124112";

            code128widths[85] = "124211";
            code128widths[86] = "411212";
            code128widths[87] = "421112";
            code128widths[88] = "421211";
            code128widths[89] = "212141";

            code128widths[90] = "214121";
            code128widths[91] = "412121";
            code128widths[92] = "111143";
            code128widths[93] = "111341";
            code128widths[94] = "131141";

            code128widths[95] = "114113";
            code128widths[96] = "114311";
            code128widths[97] = "411113";
            code128widths[98] = "411311";
            code128widths[99] = "113141";

            code128widths[100] = "114131";
            code128widths[101] = "311141";
            code128widths[102] = "411131";

            string[] code128stopwidths = new string[2];
            code128stopwidths[0] = "114131";
            code128stopwidths[1] = "113141";

            string[] code128startwidths = new string[2];
            code128startwidths[0] = "211214";
            code128startwidths[1] = "211232";

            string StopWidths;
            StopWidths = "2331112";

            string buf = "";                 //中間データ

            obs_code = pCode;
            
            string digits = "0123456789";
            string codeBchars = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~";
            string chr;
            Int32 i, j;	//カウンタ
            Int32 c;		//入力文字
            Int32 flag_FNC1;

            // Adds (ShiroBarChousei + KuroBarChousei) / DpiX * 2.54 to the DPI-based width. At 600
            // dpi with a sum of 6 that is 0.0254, so 4 becomes 4.0254 and each bar module paints 5
            // one-pixel lines.
            this.pMinLineWidth += (float)(((float)(this.ShiroBarChousei + this.KuroBarChousei) / (float)pG.DpiX) * 2.54F);
            float kai;
            kai = this.pMinLineWidth;

            float[] pen_width = new float[2] { kai, kai };
            float x = pX;
            //最初の部分が数値のみの時はCode set Cから始める
            flag_FNC1 = 0;
            j = 0;
            // Same leading-digit scan as the other drawers.
            for (i = flag_FNC1; i + j < obs_code.Length - 1; i++)
            {
                if (obs_code.Length >= i + j + 6 && obs_code.Substring(i + j, 6) == "{FNC1}")
                {
                    j = j + ("{FNC1}").Length;
                }
                chr = obs_code.Substring(i + j, 1);
                if (digits.IndexOf(chr) == -1)
                {
                    break;
                }
            }
            int flag;        //0: Code set B、1: Code set C
            if (i >= 3)
            {
                flag = 1;
            }
            else
            {
                flag = 0;
            }

            //スタートコードを描く
            string dbgbuf;
            dbgbuf = "";
            dbgbuf = dbgbuf + "START=" + code128startwidths[flag] + ", ";
            // Start pattern: bars at even positions, advancing x by one module width per module.
            for (i = 0; i < 6; i++)
            {
                for (j = 0; j < int.Parse(code128startwidths[flag].Substring(i, 1)); j++)
                {
                    try
                    {
                        if (i % 2 == 0)
                        {
                            for (int n = 0; n < pen_width[0]; n++)
                            {

                                pG.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1F), x + n
                                    , pY, x + n, pY + pHeight);
                            }
                        }
                        x = x + pen_width[0];
                    }
                    catch
                    {
                    }
                }
            }

            int seigo;
            seigo = 0;
            //if 1なら、CODE Cの最初にFNC1をつける
            int FlagCodeChange;
            int kosu;
            kosu = 0;
            int code;
            FlagCodeChange = 0;
            float left = 0;
            // Encoding pass. It follows the same FNC1 state, set switching and symbol lookup as
            // pDraw, drawing each symbol as it is chosen.
            for (i = 0; i < obs_code.Length; i++)
            {

                //モジュール103
                if (obs_code.Length >= i + 6 && obs_code.Substring(i, 6) == "{FNC1}")
                {
                    seigo = 1;
                }
                else if (seigo == 1)
                {
                    seigo = 2;
                    kosu = getLenAI(obs_code, i);

                }
                else if (seigo == 2)
                {
                    seigo = 0;
                }
                FlagCodeChange = 0;
                // B-to-C switch on four parseable digits that do not start with '+', '-' or a
                // space; failed parses are caught and keep set B.
                if (flag == 0)
                {
                    try
                    {
                        //4桁の数字が出てきたときは、Code set Cに変更する
                        c = System.Int32.Parse(obs_code.Substring(i, 4));
                        if ((obs_code.Substring(i, 1) != "+") && (obs_code.Substring(i, 1) != "-") && (obs_code.Substring(i, 1) != " ") && (c >= 0))
                        {
                            flag = 1;
                            FlagCodeChange = 1;
                        }
                    }
                    catch
                    { }
                }
                else
                {
                    try
                    {
                        chr = obs_code.Substring(i, 2);
                        // "{F" keeps set C for FNC1; an unknown pair or a lone last character
                        // switches to B.
                        if (chr != "{F")
                        {
                            for (j = 0; j <= 99; j++)
                            {

                                if (chr == code128seisu[j])
                                {
                                    break;
                                }
                            }
                            if (j >= 100)
                            {
                                //Code set Bに入った
                                flag = 0;
                                FlagCodeChange = 1;
                            }
                        }
                    }
                    catch
                    {
                        //2文字取れない場合はCode set B
                        flag = 0;
                        FlagCodeChange = 1;
                    }
                }
                // The change pattern is drawn before the symbol that triggered it.
                if (FlagCodeChange == 1)
                {
                    //変更
                    if (flag == 0)
                    {
                        dbgbuf = dbgbuf + "CodeChange B, ";
                    }
                    else
                    {
                        dbgbuf = dbgbuf + "CodeChange C, ";
                    }
                    for (j = 0; j < 6; j++)
                    {
                        for (int n = 0; n < int.Parse((((string)(code128stopwidths[flag])).Substring(j, 1))); n++)
                        {
                            if (j % 2 == 0)
                            {
                                for (int m = 0; m < pen_width[0]; m++)
                                {

                                pG.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1F), x + m
                                    , pY, x + m, pY + pHeight);
                                }
                            }
                            x = x + pen_width[0];
                        }
                    }
                }
                if (seigo == 0 && kosu == 0)
                {
                    buf += obs_code.Substring(i, 1);
                }
                else if (seigo == 2)
                {
                    left = x;
                }

                if (kosu > 0)
                {
                    kosu = kosu - 1;
                }
                // FNC1 is value 102 and skips the token; set C consumes two characters per symbol.
                if (seigo == 1)
                {
                    code = 102;       //FNC1自体
                    i = i + 5;
                }
                else
                {
                    if (flag == 0)
                    {
                        chr = obs_code.Substring(i, 1);
                        code = (int)(codeBchars.IndexOf(chr));
                    }
                    else
                    {
                        chr = obs_code.Substring(i, 2);
                        for (code = 0; code <= 99; code++)
                        {
                            if (chr == code128seisu[code])
                            {
                                break;
                            }
                        }
                        i++;
                    }
                }
                dbgbuf = dbgbuf + "Code=" + Convert.ToString(code) + ", ";
                // Paints the data symbol; odd positions only advance x.
                for (j = 0; j < 6; j++)
                {
                    for (int n = 0; n < int.Parse((((string)(code128widths[code])).Substring(j, 1))); n++)
                    {
                        if (j % 2 == 0)
                        {
                            for (int m = 0; m < pen_width[0]; m++)
                            {

                                pG.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1F), x + m
                                    , pY, x + m, pY + pHeight);
                            }
                        }

                        x = x + pen_width[0];
                    }
                }
                if (flag == 1)
                {
                    buf += obs_code.Substring(i, 1);

                    if (kosu > 0)
                    {
                        kosu = kosu - 1;
                    }
                }
            }

            //チェック文を計算する
            CheckDigit obj_CheckDigit = new CheckDigit();
            int CD;
            // Check symbol, drawn from CheckDigit's value for the raw string.
            CD = obj_CheckDigit.Modulus103W1_EAN128(obs_code);
            dbgbuf = dbgbuf + "CD=" + CD.ToString() + ", ";
            for (j = 0; j < 6; j++)
            {
                for (int n = 0; n < int.Parse((((string)(code128widths[CD])).Substring(j, 1))); n++)
                {
                    if (j % 2 == 0)
                    {
                        for (int m = 0; m < pen_width[0]; m++)
                        {

                            pG.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1F), x + m
                                , pY, x + m, pY + pHeight);
                        }
                    }
                    x = x + pen_width[0];
                }
            }

            dbgbuf = dbgbuf + "STOP";
            // Stop pattern, seven elements.
            for (j = 0; j < 7; j++)
            {
                for (int n = 0; n < int.Parse((((string)(StopWidths)).Substring(j, 1))); n++)
                {
                    if (j % 2 == 0)
                    {
                        for (int m = 0; m < pen_width[0]; m++)
                        {

                            pG.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1F), x + m
                                , pY, x + m, pY + pHeight);
                        }
                    }

                    x = x + pen_width[0];
                }
            }

            if (this.pTw == true)
            {
                try{
                // Prints fixed zero-based slices of pCode, one millimetre below the bars. The
                // first row is "(" plus characters 6 to 7, ")" plus characters 8 to 13, "-" plus
                // characters 14 to 35. mm2Pixel(pG, 1) at 600 dpi is about 23.6 pixels.
                pG.DrawString("(" + this.pCode.Substring(6, 2) + ")" + this.pCode.Substring(8, 6) + "-" + this.pCode.Substring(14, 22), this.pFont, Brushes.Black, this.pX, this.pY + pHeight + this.mm2Pixel(pG, 1));
                // The second row joins characters 36 to 41, 42, 43 to 48 and 49 with "-". It sits
                // one font size lower, with pFont.Size taken as points, which holds for the
                // default 9-point font.
                pG.DrawString(this.pCode.Substring(36, 6) + "-" + this.pCode.Substring(42, 1) + "-" + this.pCode.Substring(43, 6) + "-" + this.pCode.Substring(49, 1), this.pFont, Brushes.Black, this.pX, this.pY + pHeight + this.mm2Pixel(pG, 1) + Point2Pixel(pG, pFont.Size));
                }
                catch(Exception e){
                    // A code shorter than 50 characters makes a Substring above throw. The error
                    // is rethrown as a plain Exception whose message ends with the original one.
                    throw new Exception("代理収納用UCC/EAN128 のコードが誤っています。\n" + e.Message);
                }

            }


            // The offset uses Point2Pixel because the unit is Pixel here; 14 points at 600 dpi is
            // about 116.7 pixels.
            if (this.cm.Seihin == false)
            {
                this.pG.DrawString("SAMPLE", new Font("Times New Roman", 12, FontStyle.Bold), System.Drawing.Brushes.Red, pX, pY + pHeight - Point2Pixel(pG, 14));
            }

        }

        /// <summary>
        /// Millimetres to pixels using DpiY at 25.4 mm per inch: 1 mm at 300 dpi gives about 11.8.
        /// </summary>
        private float mm2Pixel(Graphics g,float mm)
        {
            //25.4mm = 1インチ
            float i = mm/25.4F;
            return i * g.DpiY;
        }

        /// <summary>
        /// Divides dpi by the pixels per millimetre, the inverse of mm2Pixel: dpi 300 at DpiY 300
        /// gives 25.4.
        /// </summary>
        private float Pixel2mm(Graphics g, float dpi)
        {
            return dpi / (g.DpiY / 25.4F);
        }

        /// <summary>
        /// Points to pixels using DpiY at 72 points per inch: 9 points at 300 dpi gives 37.5.
        /// </summary>
        private float Point2Pixel(Graphics g,float point){
            //72 Point = 1インチ
            float i = point/72;
            return i * g.DpiY;
        }

        /// <summary>
        /// Fits the barcode to width. It measures at one pixel per module and then redraws at the
        /// largest whole module width that fits, with the page unit set to Pixel for the duration
        /// and restored in finally.
        /// </summary>
        public void DrawDirect(string code, float x, float y, float width, float height)
        {
            System.Drawing.GraphicsUnit oldUnit = this.pG.PageUnit;
            this.pG.PageUnit = System.Drawing.GraphicsUnit.Pixel;
            try
            {

            this.pX = x;
            this.pY = y;
            this.pCode = code;
            this.pHeight = height;
            this.pWidth = width;
            // Reset to 1 so the adjustment added in pDrawDirect starts from a known value. The
            // fitted width replaces it after the measuring pass.
            this.pMinLineWidth = 1;

            // A null or empty code returns before drawing; the finally block still restores the
            // page unit.
            if (pCode == null)
            { return; }

            if (this.pCode == "")
            { return; }

            pDrawDirect();
            }
            finally
            {
                this.pG.PageUnit = oldUnit;
            }
        }
        /// <summary>
        /// Runs two passes over the same encoding. Pass 0 uses a module width of 1 and only
        /// advances x, which yields the total module count. Pass 1 draws bars and text at the
        /// fitted width. x is measured from the barcode's own left edge, so every line and text
        /// position adds pX.
        /// </summary>
        private void pDrawDirect()
        {
            Matrix orgRotate = pG.Transform;
            Matrix matrix;
            // The pivot arguments are multiplied by pScale because the ScaleTransform that follows
            // scales the coordinates of every later drawing call by the same factor.
            matrix = this.cm.Rotate(this.pAngle, this.pX * this.pScale, this.pY * this.pScale, pHeight * this.pScale);
            this.pG.Transform = matrix;

            // The scale is applied on top of the rotation just set; restoring orgRotate at the end
            // removes both.
            this.pG.ScaleTransform(this.pScale, this.pScale);

            string obs_code;            //元データエリア 
            string[] code128seisu = new string[100];		//Code128整数 \u0000〜\u0099 00〜99
            code128seisu[0] = "00";
            code128seisu[1] = "01";
            code128seisu[2] = "02";
            code128seisu[3] = "03";
            code128seisu[4] = "04";
            code128seisu[5] = "05";
            code128seisu[6] = "06";
            code128seisu[7] = "07";
            code128seisu[8] = "08";
            code128seisu[9] = "09";

            code128seisu[10] = "10";
            code128seisu[11] = "11";
            code128seisu[12] = "12";
            code128seisu[13] = "13";
            code128seisu[14] = "14";
            code128seisu[15] = "15";
            code128seisu[16] = "16";
            code128seisu[17] = "17";
            code128seisu[18] = "18";
            code128seisu[19] = "19";

            code128seisu[20] = "20";
            code128seisu[21] = "21";
            code128seisu[22] = "22";
            code128seisu[23] = "23";
            code128seisu[24] = "24";
            code128seisu[25] = "25";
            code128seisu[26] = "26";
            code128seisu[27] = "27";
            code128seisu[28] = "28";
            code128seisu[29] = "29";

            code128seisu[30] = "30";
            code128seisu[31] = "31";
            code128seisu[32] = "32";
            code128seisu[33] = "33";
            code128seisu[34] = "34";
            code128seisu[35] = "35";
            code128seisu[36] = "36";
            code128seisu[37] = "37";
            code128seisu[38] = "38";
            code128seisu[39] = "39";

            code128seisu[40] = "40";
            code128seisu[41] = "41";
            code128seisu[42] = "42";
            code128seisu[43] = "43";
            code128seisu[44] = "44";
            code128seisu[45] = "45";
            code128seisu[46] = "46";
            code128seisu[47] = "47";
            code128seisu[48] = "48";
            code128seisu[49] = "49";

            code128seisu[50] = "50";
            code128seisu[51] = "51";
            code128seisu[52] = "52";
            code128seisu[53] = "53";
            code128seisu[54] = "54";
            code128seisu[55] = "55";
            code128seisu[56] = "56";
            code128seisu[57] = "57";
            code128seisu[58] = "58";
            code128seisu[59] = "59";

            code128seisu[60] = "60";
            code128seisu[61] = "61";
            code128seisu[62] = "62";
            code128seisu[63] = "63";
            code128seisu[64] = "64";
            code128seisu[65] = "65";
            code128seisu[66] = "66";
            code128seisu[67] = "67";
            code128seisu[68] = "68";
            code128seisu[69] = "69";

            code128seisu[70] = "70";
            code128seisu[71] = "71";
            code128seisu[72] = "72";
            code128seisu[73] = "73";
            code128seisu[74] = "74";
            code128seisu[75] = "75";
            code128seisu[76] = "76";
            code128seisu[77] = "77";
            code128seisu[78] = "78";
            code128seisu[79] = "79";

            code128seisu[80] = "80";
            code128seisu[81] = "81";
            code128seisu[82] = "82";
            code128seisu[83] = "83";
            code128seisu[84] = "84";
            code128seisu[85] = "85";
            code128seisu[86] = "86";
            code128seisu[87] = "87";
            code128seisu[88] = "88";
            code128seisu[89] = "89";

            code128seisu[90] = "90";
            code128seisu[91] = "91";
            code128seisu[92] = "92";
            code128seisu[93] = "93";
            code128seisu[94] = "94";
            code128seisu[95] = "95";
            code128seisu[96] = "96";
            code128seisu[97] = "97";
            code128seisu[98] = "98";
            code128seisu[99] = "99";

            string[] code128widths = new string[103];              //Code128バーの太さ 103個
            code128widths[0] = "212222";
            code128widths[1] = "222122";
            code128widths[2] = "222221";
            code128widths[3] = "121223";
            code128widths[4] = "121322";

            code128widths[5] = "131222";
            code128widths[6] = "122213";
            code128widths[7] = "122312";
            code128widths[8] = "132212";
            code128widths[9] = "221213";

            code128widths[10] = "221312";
            code128widths[11] = "231212";
            code128widths[12] = "112232";
            code128widths[13] = "122132";
            code128widths[14] = "122231";

            code128widths[15] = "113222";
            code128widths[16] = "123122";
            code128widths[17] = "123221";
            code128widths[18] = "223211";
            code128widths[19] = "221132";

            code128widths[20] = "221231";
            code128widths[21] = "213212";
            code128widths[22] = "223112";
            code128widths[23] = "312131";
            code128widths[24] = "311222";

            code128widths[25] = "321122";
            code128widths[26] = "321221";
            code128widths[27] = "312212";
            code128widths[28] = "322112";
            code128widths[29] = "322211";

            code128widths[30] = "212123";
            code128widths[31] = "212321";
            code128widths[32] = "232121";
            code128widths[33] = "111323";
            code128widths[34] = "131123";

            code128widths[35] = "131321";
            code128widths[36] = "112313";
            code128widths[37] = "132113";
            code128widths[38] = "132311";
            code128widths[39] = "211313";

            code128widths[40] = "231113";
            code128widths[41] = "231311";
            code128widths[42] = "112133";
            code128widths[43] = "112331";
            code128widths[44] = "132131";

            code128widths[45] = "113123";
            code128widths[46] = "113321";
            code128widths[47] = "133121";
            code128widths[48] = "313121";
            code128widths[49] = "211331";

            code128widths[50] = "231131";
            code128widths[51] = "213113";
            code128widths[52] = "213311";
            code128widths[53] = "213131";
            code128widths[54] = "311123";

            code128widths[55] = "311321";
            code128widths[56] = "331121";
            code128widths[57] = "312113";
            code128widths[58] = "312311";
            code128widths[59] = "332111";

            code128widths[60] = "314111";
            code128widths[61] = "221411";
            code128widths[62] = "431111";
            code128widths[63] = "111224";
            code128widths[64] = "111422";

            code128widths[65] = "121124";
            code128widths[66] = "121421";
            code128widths[67] = "141122";
            code128widths[68] = "141221";
            code128widths[69] = "112214";

            code128widths[70] = "112412";
            code128widths[71] = "122114";
            code128widths[72] = "122411";
            code128widths[73] = "142112";
            code128widths[74] = "142211";

            code128widths[75] = "241211";
            code128widths[76] = "221114";
            code128widths[77] = "413111";
            code128widths[78] = "241112";
            code128widths[79] = "134111";

            code128widths[80] = "111242";
            code128widths[81] = "121142";
            code128widths[82] = "121241";
            code128widths[83] = "114212";
            code128widths[84] = "124112";

            code128widths[85] = "124211";
            code128widths[86] = "411212";
            code128widths[87] = "421112";
            code128widths[88] = "421211";
            code128widths[89] = "212141";

            code128widths[90] = "214121";
            code128widths[91] = "412121";
            code128widths[92] = "111143";
            code128widths[93] = "111341";
            code128widths[94] = "131141";

            code128widths[95] = "114113";
            code128widths[96] = "114311";
            code128widths[97] = "411113";
            code128widths[98] = "411311";
            code128widths[99] = "113141";

            code128widths[100] = "114131";
            code128widths[101] = "311141";
            code128widths[102] = "411131";

            string[] code128stopwidths = new string[2];
            code128stopwidths[0] = "114131";
            code128stopwidths[1] = "113141";

            string[] code128startwidths = new string[2];
            code128startwidths[0] = "211214";
            code128startwidths[1] = "211232";

            string StopWidths;
            StopWidths = "2331112";

            string buf;                 //中間データ

            obs_code = this.pCode;

            string digits = "0123456789";
            string codeBchars = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~";
            string chr;
            Int32 i, j;	//カウンタ
            Int32 c;		//入力文字
            Int32 flag_FNC1;

            this.pMinLineWidth += (float)(((float)(this.ShiroBarChousei + this.KuroBarChousei) / (float)pG.DpiX) * 2.54F);
            float kai;
            kai = this.pMinLineWidth;

            float[] pen_width = new float[2] { kai, kai };
            // x starts at 0, so after a pass it is the barcode width independent of pX.
            float x = 0;
            //最初の部分が数値のみの時はCode set Cから始める
            flag_FNC1 = 0;
            j = 0;
            for (i = flag_FNC1; i + j < obs_code.Length - 1; i++)
            {
                if (obs_code.Length >= i + j + 6 && obs_code.Substring(i + j, 6) == "{FNC1}")
                {
                    j = j + ("{FNC1}").Length;
                }
                chr = obs_code.Substring(i + j, 1);
                if (digits.IndexOf(chr) == -1)
                {
                    break;
                }
            }
            int flag;
            // Three or more leading digits start in set C, as in the other drawers.
            if (i >= 3)
            {
                flag = 1;
            }
            else
            {
                flag = 0;
            }
            // Each pass restarts from this set, so both passes make the same switches and count
            // the same change patterns.
            int start_flag = flag;
            //スタートコードを描く
            string dbgbuf;
            // Both passes re-run the full encoding. flag, x, buf and the text state are reset at
            // the top of each pass, and seigo and kosu are declared inside the loop body, so they
            // start at 0 each pass.
            for (int loop = 0; loop < 2; loop++)
            {
            flag = start_flag;
            //1回目は幅1で測り、2回目に確定した幅で描く
            if (loop == 0)
            {
                // Pass 0 measures in whole modules: with kai = 1, x after the stop pattern equals
                // the module count.
                kai = 1;
            }
            else
            {
                kai = this.pMinLineWidth;
            }
            pen_width[0] = kai;
            pen_width[1] = kai;
            x = 0;
            buf = "";
            dbgbuf = "";
            dbgbuf = dbgbuf + "START=" + code128startwidths[flag] + ", ";
            for (i = 0; i < 6; i++)
            {
                for (j = 0; j < int.Parse(code128startwidths[flag].Substring(i, 1)); j++)
                {
                    try
                    {
                        // Bars are painted only in pass 1; pass 0 only advances x.
                        if (loop > 0)
                        {
                            if (i % 2 == 0)
                            {
                                for (int n = 0; n < pen_width[0]; n++)
                                {

                                    pG.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1F), this.pX + x + n
                                        , this.pY, this.pX + x + n, this.pY + pHeight);
                                }
                            }
                        }
                        x = x + pen_width[0];
                    }
                    catch
                    {
                    }
                }
            }


            int seigo;
            seigo = 0;			//数字が継続して2つ以上ある場合は1
            //	if 1なら、2つ以上しかない場合、CODE CのFNC1から始める
            //Code128で描く
            int FlagCodeChange;
            int kosu;
            kosu = 0;
            int code;
            FlagCodeChange = 0;
            float left = 0;
            for (i = 0; i < obs_code.Length; i++)
            {
                //モジュール103
                if (obs_code.Length >= i + 6 && obs_code.Substring(i, 6) == "{FNC1}")
                {
                    seigo = 1;
                }
                else if (seigo == 1)
                {
                    seigo = 2;
                    kosu = getLenAI(obs_code, i);

                }
                else if (seigo == 2)
                {
                    seigo = 0;
                }
                FlagCodeChange = 0;
                // Set switching follows the same rules as pDraw in both passes.
                if (flag == 0)
                {
                    //Aがあればチェック
                    try
                    {
                        //4桁の数字が出てきたときは、問答無用でBからCに変更する
                        c = System.Int32.Parse(obs_code.Substring(i, 4));
                        if ((obs_code.Substring(i, 1) != "+") && (obs_code.Substring(i, 1) != "-") && (obs_code.Substring(i, 1) != " ") && (c >= 0))
                        {
                            flag = 1;
                            FlagCodeChange = 1;
                        }
                    }
                    catch
                    { }
                }
                else
                {
                    try
                    {
                        chr = obs_code.Substring(i, 2);
                        if (chr != "{F")
                        {
                            for (j = 0; j <= 99; j++)
                            {

                                if (chr == code128seisu[j])
                                {
                                    break;
                                }
                            }
                            if (j >= 100)
                            {
                                //ASCIICodeに入った
                                flag = 0;
                                FlagCodeChange = 1;
                            }
                        }
                    }
                    catch
                    {
                        //2文字取ろうとしたがオーバーした場合ははASCIICodeになる
                        flag = 0;
                        FlagCodeChange = 1;
                    }
                }
                // Change patterns add to x in both passes, so the measured count includes them.
                if (FlagCodeChange == 1)
                {
                    //変更
                    if (flag == 0)
                    {
                        dbgbuf = dbgbuf + "CodeChange B, ";
                    }
                    else
                    {
                        dbgbuf = dbgbuf + "CodeChange C, ";
                    }
                    for (j = 0; j < 6; j++)
                    {
                        for (int n = 0; n < int.Parse((((string)(code128stopwidths[flag])).Substring(j, 1))); n++)
                        {
                            if (loop > 0)
                            {
                                if (j % 2 == 0)
                                {
                                    //指定の色

                                    for (int m = 0; m < pen_width[0]; m++)
                                    {

                                        pG.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1F), this.pX + x + m
                                            , this.pY, this.pX + x + m, this.pY + pHeight);
                                    }
                                }
                            }
                            x = x + pen_width[0];
                        }
                    }
                }
                // All text is produced in pass 1 only.
                if (loop > 0)
                {
                    if (this.pTw == true)
                    {
                        if (seigo == 0 && kosu == 0)
                        {
                            if (pKintou == false)
                            {
                                // Per-symbol text prints one character in set B and both digits of
                                // the pair in set C, at the symbol's left edge, and saves that
                                // edge in left.
                                if (flag == 0)
                                {
                                    pG.DrawString(obs_code.Substring(i, 1), pFont,
                                        Brushes.Black, this.pX + x, this.pY
                                        + pHeight + cm.CmTo(pG, 0.01F));
                                }
                                else
                                {
                                    pG.DrawString(obs_code.Substring(i, 2), pFont,
                                        Brushes.Black, this.pX + x, this.pY
                                        + pHeight + cm.CmTo(pG, 0.01F));
                                }
                                left = x;
                            }
                            else
                            {
                                if (flag == 0)
                                {
                                    buf += obs_code.Substring(i, 1);
                                }
                                else
                                {
                                    buf += obs_code.Substring(i, 2);
                                }

                            }

                        }
                        else if (seigo == 2)
                        {
                            if (pKintou == false)
                            {
                                // AI labels start CmTo(0.2) left of the symbol's left edge.
                                pG.DrawString("(" + obs_code.Substring(i, kosu) + ")", pFont, Brushes.Black, this.pX + x - cm.CmTo(pG, 0.2F), this.pY + pHeight + cm.CmTo(pG, 0.01F));
                                left = x;
                            }
                            else
                            {

                                buf = buf + "(" + obs_code.Substring(i, kosu) + ")";
                            }
                        }

                        // Handles characters still counted by kosu after the AI label. In
                        // per-symbol mode, the character after i is printed only when the
                        // remaining count is odd. In even-spacing mode, set C appends the whole
                        // pair. kosu is then cleared, so at most one symbol after the label goes
                        // through this branch.
                        if (seigo == 0 && kosu > 0)
                        {
                            if (pKintou == false)
                            {
                                if (kosu % 2 != 0)
                                {
                                    pG.DrawString(obs_code.Substring(i + 1, 1), pFont, Brushes.Black, this.pX + x, this.pY + pHeight + cm.CmTo(pG, 0.01F));
                                }
                                left = x;
                            }
                            else
                            {
                                if (flag == 0)
                                {
                                    if (kosu % 2 != 0)
                                    {
                                        buf += obs_code.Substring(i + 1, 1);
                                    }
                                }
                                else
                                {
                                    buf += obs_code.Substring(i, 2);
                                }
                            }
                            kosu = 0;
                        }
                    }
                }
                // FNC1 skips its six characters; set C consumes a pair.
                if (seigo == 1)
                {
                    code = 102;       //FNC1自体
                    i = i + 5;
                }
                else
                {
                    //ファイルの続き
                    if (flag == 0)
                    {
                        chr = obs_code.Substring(i, 1);
                        code = (int)(codeBchars.IndexOf(chr));
                    }
                    else
                    {
                        chr = obs_code.Substring(i, 2);
                        for (code = 0; code <= 99; code++)
                        {
                            if (chr == code128seisu[code])
                            {
                                break;
                            }
                        }
                        i++;
                    }
                }
                dbgbuf = dbgbuf + "Code=" + Convert.ToString(code) + ", ";
                // Symbol width is added in both passes; lines are drawn only in pass 1.
                for (j = 0; j < 6; j++)
                {
                    for (int n = 0; n < int.Parse((((string)(code128widths[code])).Substring(j, 1))); n++)
                    {
                        if (loop > 0)
                        {
                            if (j % 2 == 0)
                            {
                                //指定の色

                                for (int m = 0; m < pen_width[0]; m++)
                                {

                                    pG.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1F), this.pX + x + m
                                        , this.pY, this.pX + x + m, this.pY + pHeight);
                                }
                            }
                        }
                        x = x + pen_width[0];
                    }
                }
                // After a set C pair, pass 1 in per-symbol mode also prints obs_code[i], now the
                // pair's second character, centred between left and x. kosu counts down here too.
                if (flag == 1)
                {
                    if (loop > 0 && pTw == true && pKintou == false)
                    {
                        if (seigo == 0 && kosu == 0)
                        {
                            pG.DrawString(obs_code.Substring(i, 1), pFont, Brushes.Black, this.pX+left + (x - left) / 2, this.pY + pHeight + cm.CmTo(pG, 0.01F));
                        }

                        if (kosu > 0)
                        {
                            kosu = kosu - 1;
                        }
                    }
                }
            }

            //チェック文を計算する
            CheckDigit obj_CheckDigit = new CheckDigit();      //インスタンス生成
            int CD;
            // Check symbol from CheckDigit for the raw string, counted in both passes.
            CD = obj_CheckDigit.Modulus103W1_EAN128(obs_code);
            dbgbuf = dbgbuf + "CD=" + CD.ToString() + ", ";
            for (j = 0; j < 6; j++)
            {
                for (int n = 0; n < int.Parse((((string)(code128widths[CD])).Substring(j, 1))); n++)
                {
                    if (loop > 0)
                    {
                        if (j % 2 == 0)
                        {
                            //指定の色

                            for (int m = 0; m < pen_width[0]; m++)
                            {

                                pG.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1F), this.pX + x + m
                                    , this.pY, this.pX + x + m, this.pY + pHeight);
                            }
                        }
                    }
                    x = x + pen_width[0];
                }
            }

            dbgbuf = dbgbuf + "STOP";
            // Stop pattern, seven elements; it closes the measured width of pass 0.
            for (j = 0; j < 7; j++)
            {
                for (int n = 0; n < int.Parse((((string)(StopWidths)).Substring(j, 1))); n++)
                {
                    if (loop > 0)
                    {
                        if (j % 2 == 0)
                        {
                            //指定の色

                            for (int m = 0; m < pen_width[0]; m++)
                            {

                                pG.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black, 1F), this.pX + x + m
                                    , this.pY, this.pX + x + m, this.pY + pHeight);
                            }
                        }
                    }
                    x = x + pen_width[0];
                }
            }
            // Even-spacing text is placed once, after pass 1 has drawn all bars.
            if (loop > 0)
            {
                if (this.pTw == true)
                {
                    if (this.pKintou == true)
                    {
                        float left_iv;

                        // Spacing uses x, the barcode width relative to pX, less one font-size
                        // width and a CmTo(0.1) margin.
                        left_iv = (x - this.cm.PointTo(this.pG, pFont.SizeInPoints) - this.cm.CmTo(pG, 0.1F)) / (buf.Length - 1);
                        for (i = 0; i < buf.Length; i++)
                        {
                            pG.DrawString(buf.Substring(i, 1), pFont, Brushes.Black, this.pX + i * (left_iv)
                                + this.cm.CmTo(pG, 0.05F), this.pY + pHeight + cm.CmTo(pG, 0.01F));
                        }
                    }
                }
            }
            // After pass 0, the module width becomes the integer part of pWidth divided by the
            // module count, at least 1, plus the adjustment. A 500-pixel box for 178 modules gives
            // 2, so the barcode is about 356 pixels wide. A 150-pixel box gives 0, which is raised
            // to 1, and the barcode is then wider than the box.
            if (loop == 0)
            {
                //横幅に収まる線幅を求める
                pMinLineWidth = (int)(this.pWidth / x);
                if (pMinLineWidth == 0)
                { pMinLineWidth = 1; }
                // The adjustment is added after truncation, so it is kept as a fraction rather
                // than being rounded away.
                this.pMinLineWidth += (float)(((float)(this.ShiroBarChousei + this.KuroBarChousei) / (float)pG.DpiX) * 2.54F);
                kosu = 0;
            }
            }

            // Drawn once, after both passes, still under the rotation and scale.
            if (this.cm.Seihin == false)
            {
                this.pG.DrawString("SAMPLE", new Font("Times New Roman", 12, FontStyle.Bold), System.Drawing.Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
            }

            // Puts back the transform saved at the top, removing both the rotation and the
            // ScaleTransform.
            this.pG.Transform = orgRotate;

        }
    }
}
