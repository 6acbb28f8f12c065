/*
 * Edits a report layout in a window that has a shape list, a property grid and a page-sized
 * canvas. Open streams the XML: definition elements fill four name-keyed tables (fonts, font
 * colours, pens and hatch densities), and each shape goes through Add into its type's list. Add
 * also records an ObjIndex in ois, which sets drawing order and selection; every other step
 * reaches a shape from ois through ObjectOf. Grid edits and pastes go through Changed, which
 * pushes the previous snapshot for Undo. Save first runs NameAttributes so that shapes name table
 * entries holding their current values, then writes definitions before shapes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace Pelrira.Reports.Designer
{
    /// <summary>
    /// The designer's window: a layout (.prepd) as an object list, a property grid on the selected
    /// shapes and a canvas; Save / Save As, Copy / Paste (ClipObjs), Undo (UndoObjs) and the
    /// licence key dialog.
    /// </summary>
    class DesignForm : Form
    {
        // The layout's root, and its definition elements: named fonts (with their colour), pens and hatches.
        static readonly PmXmlNode RootNode = new PmXmlNode("PelriraReports");
        static readonly PmXmlNode DefineNode = new PmXmlNode("Define");
        static readonly PmXmlNode FontAttrNode = new PmXmlNode("FontAttr");
        static readonly PmXmlNode LineAttrNode = new PmXmlNode("LineAttr");
        static readonly PmXmlNode HatchAttrNode = new PmXmlNode("HatchAttr");
        /// <summary>
        /// These names exist only here, beside PmXmlAttr's shared ones. Size, Bold, Italic,
        /// Underline and Strikeout belong to FontAttr; DashStyle and Pattern belong to LineAttr;
        /// Density belongs to HatchAttr. AttrName appears in all three and is the key in the
        /// matching table.
        /// </summary>
        static readonly PmXmlAttr AttrName = new PmXmlAttr("AttrName");
        static readonly PmXmlAttr Size = new PmXmlAttr("Size");
        static readonly PmXmlAttr Bold = new PmXmlAttr("Bold");
        static readonly PmXmlAttr Italic = new PmXmlAttr("Italic");
        static readonly PmXmlAttr Underline = new PmXmlAttr("Underline");
        static readonly PmXmlAttr Strikeout = new PmXmlAttr("Strikeout");
        static readonly PmXmlAttr DashStyleAttr = new PmXmlAttr("DashStyle");
        static readonly PmXmlAttr Pattern = new PmXmlAttr("Pattern");
        static readonly PmXmlAttr Density = new PmXmlAttr("Density");

        /// <summary>
        /// Null until Open or Save sets it. Save with a null FileName opens the Save As dialog
        /// instead of writing.
        /// </summary>
        internal string FileName;
        /// <summary>
        /// ois points into these lists by type name and index, so an item must not be removed or
        /// reordered here without fixing ois. Undo replaces the list objects themselves, so no
        /// reference to a list should be kept across an edit.
        /// </summary>
        internal List<Field> fields = new List<Field>();
        internal List<Line> lines = new List<Line>();
        internal List<Square> squares = new List<Square>();
        internal List<Circle> circles = new List<Circle>();
        internal List<Gazo> gazos = new List<Gazo>();
        internal List<Barcode> barcodes = new List<Barcode>();
        internal List<ArtText> artTexts = new List<ArtText>();

        /// <summary>
        /// Keyed by AttrName: hashFont holds a Font, hashFontColor that font's Color, hashPen a Pen
        /// and hashHatch an int density. Open and NameAttributes fill them, and Save writes every
        /// entry, including entries that no shape names any more.
        /// </summary>
        Hashtable hashFont = new Hashtable();
        Hashtable hashFontColor = new Hashtable();
        Hashtable hashPen = new Hashtable();
        Hashtable hashHatch = new Hashtable();

        /// <summary>
        /// Holds the states before each edit, newest on top. current is the state after the last
        /// edit and is what Changed pushes next.
        /// </summary>
        readonly Stack<UndoObjs> undoStack = new Stack<UndoObjs>();
        UndoObjs current;

        internal ListBox lstObjects;
        internal PropertyGrid grid;
        internal Panel canvas;
        internal ToolStripMenuItem mnuOpen, mnuSave, mnuSaveAs, mnuUndo, mnuCopy, mnuPaste, mnuLicense;
        /// <summary>
        /// True while RefreshList rebuilds the list box. It stops the SelectedIndexChanged events
        /// raised by that rebuild from overwriting ois's selection.
        /// </summary>
        bool syncing;

        public DesignForm(string[] args)
        {
            // Japanese UI culture gives Japanese menu texts; every other culture gives English.
            PelriraC.Lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja"
                ? PelriraC.enmLang.Ja : PelriraC.enmLang.En;
            // Stored in the shared PelriraC.g with pixel units. The canvas size below reads its
            // DPI.
            PelriraC.g = CreateGraphics();
            PelriraC.g.PageUnit = GraphicsUnit.Pixel;
            bool ja = PelriraC.Lang == PelriraC.enmLang.Ja;

            Text = "Pelrira.Reports.Design";
            ClientSize = new Size(1200, 800);

            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem(ja ? "ファイル(&F)" : "&File");
            mnuOpen = new ToolStripMenuItem(ja ? "開く(&O)..." : "&Open...", null, (s, e) => OpenDialog(), Keys.Control | Keys.O);
            mnuSave = new ToolStripMenuItem(ja ? "上書き保存(&S)" : "&Save", null, (s, e) => Save(), Keys.Control | Keys.S);
            mnuSaveAs = new ToolStripMenuItem(ja ? "名前を付けて保存(&A)..." : "Save &As...", null, (s, e) => SaveAsDialog());
            file.DropDownItems.AddRange(new ToolStripItem[] { mnuOpen, mnuSave, mnuSaveAs, new ToolStripSeparator(),
                new ToolStripMenuItem(ja ? "終了(&X)" : "E&xit", null, (s, e) => Close()) });
            ToolStripMenuItem edit = new ToolStripMenuItem(ja ? "編集(&E)" : "&Edit");
            mnuUndo = new ToolStripMenuItem(ja ? "元に戻す(&U)" : "&Undo", null, (s, e) => Undo(), Keys.Control | Keys.Z);
            mnuCopy = new ToolStripMenuItem(ja ? "コピー(&C)" : "&Copy", null, (s, e) => CopySelected(), Keys.Control | Keys.C);
            mnuPaste = new ToolStripMenuItem(ja ? "貼り付け(&P)" : "&Paste", null, (s, e) => Paste(), Keys.Control | Keys.V);
            edit.DropDownItems.AddRange(new ToolStripItem[] { mnuUndo, mnuCopy, mnuPaste });
            ToolStripMenuItem help = new ToolStripMenuItem(ja ? "ヘルプ(&H)" : "&Help");
            mnuLicense = new ToolStripMenuItem(ja ? "ライセンスキー(&L)..." : "&License key...", null, (s, e) => ShowLicense());
            help.DropDownItems.Add(mnuLicense);
            menu.Items.AddRange(new ToolStripItem[] { file, edit, help });

            lstObjects = new ListBox { Dock = DockStyle.Left, Width = 180, SelectionMode = SelectionMode.MultiExtended, IntegralHeight = false };
            lstObjects.SelectedIndexChanged += (s, e) => SelectionFromList();
            grid = new PropertyGrid { Dock = DockStyle.Right, Width = 330 };
            grid.PropertyValueChanged += (s, e) => Changed();
            Panel scroller = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Color.DarkGray };
            canvas = new DoubleBufferedPanel { BackColor = Color.White, Location = new Point(10, 10) };
            // 210 × 297 mm converted to pixels at the screen's DPI, then truncated; at 96 DPI this
            // gives 793 × 1122.
            canvas.Size = new Size((int)(210 * PelriraC.g.DpiX / 25.4f), (int)(297 * PelriraC.g.DpiY / 25.4f));
            canvas.Paint += (s, e) => DrawLayout(e.Graphics);
            // A Ctrl+click adds to or removes from the selection; a plain click replaces it.
            canvas.MouseDown += (s, e) => SelectAt(e.Location, (ModifierKeys & Keys.Control) != 0);
            scroller.Controls.Add(canvas);
            Controls.Add(scroller);
            Controls.Add(grid);
            Controls.Add(lstObjects);
            Controls.Add(menu);
            MainMenuStrip = menu;

            // Taken before any file is read, so Undo has a base state even for a new, empty
            // layout.
            current = Snapshot();
            // A file given on the command line is opened at start. An error in it is shown in a
            // message box, and the window still opens.
            if (args != null && args.Length > 0 && args[0] != "")
            {
                try
                {
                    Open(args[0]);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Text);
                }
            }
        }

        class DoubleBufferedPanel : Panel
        {
            public DoubleBufferedPanel() { DoubleBuffered = true; }
        }

        #region 読込み
        void OpenDialog()
        {
            using (OpenFileDialog dlg = new OpenFileDialog { Filter = "Pelrira layout (*.prepd)|*.prepd|*.*|*.*" })
            {
                // Cancel leaves the open layout untouched, because Open has not run yet.
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                try
                {
                    Open(dlg.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Text);
                    // Open cleared the shapes before it failed: the layout as it was comes back.
                    undoStack.Push(current);
                    Undo();
                }
            }
        }

        /// <summary>
        /// Reads a layout: the definition elements into the font / colour / pen / hatch tables,
        /// then each shape element through its class's FromXml.
        /// </summary>
        internal void Open(string path)
        {
            // Clears the shapes and all four tables before reading, so a failure part way through
            // leaves only what was read up to that point.
            Clear();
            using (XmlTextReader reader = new XmlTextReader(path))
            {
                // Without whitespace nodes, the loop sees only markup, and it skips everything
                // that is not an element.
                reader.WhitespaceHandling = WhitespaceHandling.None;
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element) continue;
                    string n = reader.Name;
                    // Definitions must come before the shapes that name them, because each FromXml
                    // gets the tables as filled so far. Save writes the Define block first. A
                    // HatchAttr with no Density is stored as 0, since Convert.ToInt32 of null
                    // gives 0. Elements with any other name, including the root and Define, are
                    // skipped.
                    if (n == FontAttrNode.Name) ReadFontAttr(reader);
                    else if (n == LineAttrNode.Name) ReadLineAttr(reader);
                    else if (n == HatchAttrNode.Name) hashHatch[reader.GetAttribute(AttrName.Name)] = Convert.ToInt32(reader.GetAttribute(Density.Name));
                    else if (n == PmXmlNode.Text.Name) Add(Field.FromXml(reader, hashFont, hashFontColor, hashPen));
                    else if (n == PmXmlNode.Line.Name) Add(Line.FromXml(reader, hashPen));
                    else if (n == PmXmlNode.Square.Name) Add(Square.FromXml(reader, hashPen, hashHatch));
                    else if (n == PmXmlNode.Circle.Name) Add(Circle.FromXml(reader, hashPen, hashHatch));
                    else if (n == PmXmlNode.Image.Name) Add(Gazo.FromXml(reader, hashPen));
                    else if (n == PmXmlNode.Barcode.Name) Add(Barcode.FromXml(reader, hashFont));
                    else if (n == PmXmlNode.ArtText.Name) Add(ArtText.FromXml(reader));
                }
            }
            FileName = path;
            Text = "Pelrira.Reports.Design - " + Path.GetFileName(path);
            // A new file starts a new history: Undo cannot go back into the previous layout.
            undoStack.Clear();
            current = Snapshot();
            RefreshList();
        }

        static float Num(string s)
        {
            return s == null || s == "" ? 0f : (float)Convert.ToDouble(s);
        }

        void ReadFontAttr(XmlTextReader r)
        {
            FontStyle st = FontStyle.Regular;
            // Convert.ToBoolean of a missing attribute (null) is false, so a style flag is set
            // only when its attribute is present and true.
            if (Convert.ToBoolean(r.GetAttribute(Bold.Name))) st |= FontStyle.Bold;
            if (Convert.ToBoolean(r.GetAttribute(Italic.Name))) st |= FontStyle.Italic;
            if (Convert.ToBoolean(r.GetAttribute(Underline.Name))) st |= FontStyle.Underline;
            if (Convert.ToBoolean(r.GetAttribute(Strikeout.Name))) st |= FontStyle.Strikeout;
            string name = r.GetAttribute(AttrName.Name);
            // A missing Size gives 0 through Num.
            hashFont[name] = new Font(r.GetAttribute(PmXmlAttr.FontName.Name), Num(r.GetAttribute(Size.Name)), st);
            hashFontColor[name] = PelriraC.ToColor(r.GetAttribute(PmXmlAttr.Color.Name), Color.Black);
        }

        void ReadLineAttr(XmlTextReader r)
        {
            // Pen widths are millimetres: the shapes' FromXml hand them to their millimetre properties.
            Pen p = new Pen(PelriraC.ToColor(r.GetAttribute(PmXmlAttr.Color.Name), Color.Black), Num(r.GetAttribute(PmXmlAttr.Width.Name)));
            // The name is parsed as a DashStyle member name, which is the form Save writes with
            // ToString. An absent or empty value keeps the pen's default solid style.
            string ds = r.GetAttribute(DashStyleAttr.Name);
            if (ds != null && ds != "") p.DashStyle = (DashStyle)Enum.Parse(typeof(DashStyle), ds);
            string pattern = r.GetAttribute(Pattern.Name);
            // The pattern is used only with DashStyle.Custom: "3, 1" becomes {3, 1}. Parts are
            // parsed in the invariant culture, so the decimal separator must be a point.
            if (p.DashStyle == DashStyle.Custom && pattern != null && pattern != "")
            {
                string[] parts = pattern.Split(',');
                float[] f = new float[parts.Length];
                for (int i = 0; i < parts.Length; i++) f[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
                p.DashPattern = f;
            }
            // A second LineAttr with the same AttrName replaces the first.
            hashPen[r.GetAttribute(AttrName.Name)] = p;
        }

        void Clear()
        {
            fields.Clear(); lines.Clear(); squares.Clear(); circles.Clear(); gazos.Clear(); barcodes.Clear(); artTexts.Clear();
            hashFont.Clear(); hashFontColor.Clear(); hashPen.Clear(); hashHatch.Clear();
            // ois is cleared with the lists it indexes, so no entry is left pointing at a shape
            // that is gone.
            ois.Clear();
        }
        #endregion

        #region オブジェクト一覧
        /// <summary>
        /// One entry per shape, in drawing order: its type (ObjName) and index in that type's list.
        /// </summary>
        internal List<ObjIndex> ois = new List<ObjIndex>();

        /// <summary>
        /// The index is the list's count before the add, so it is the new item's position. With
        /// three fields already present, a new Field gets Index 3.
        /// </summary>
        void Add(object o)
        {
            ObjIndex oi = new ObjIndex();
            oi.ObjName = o.GetType().Name;
            oi.Index = ListOf(oi.ObjName).Count;
            ListOf(oi.ObjName).Add(o);
            oi.Name = NameOf(o);
            ois.Add(oi);
        }

        /// <summary>
        /// Keyed by the runtime type's short name, as Add records it. Any name other than the six
        /// listed returns artTexts.
        /// </summary>
        IList ListOf(string objName)
        {
            switch (objName)
            {
                case nameof(Field): return fields;
                case nameof(Line): return lines;
                case nameof(Square): return squares;
                case nameof(Circle): return circles;
                case nameof(Gazo): return gazos;
                case nameof(Barcode): return barcodes;
                default: return artTexts;
            }
        }

        internal object ObjectOf(ObjIndex oi)
        {
            // Throws if the entry's index is outside its type's list, for example when ois and the
            // lists are out of step.
            return ListOf(oi.ObjName)[oi.Index];
        }

        static string NameOf(object o)
        {
            // Lines take their name from LineBase and every other shape from ObjectBase. An object
            // that is neither throws an InvalidCastException here.
            return o is LineBase l ? l.Name : ((ObjectBase)o).Name;
        }

        void RefreshList()
        {
            syncing = true;
            lstObjects.BeginUpdate();
            lstObjects.Items.Clear();
            foreach (ObjIndex oi in ois)
            {
                // The shown text is refreshed from the shape each time, so a name changed in the
                // grid shows up here. An unnamed shape shows its type name.
                oi.Name = NameOf(ObjectOf(oi)) ?? oi.ObjName;
                lstObjects.Items.Add(oi);
            }
            for (int i = 0; i < ois.Count; i++)
            {
                // The list box is filled in ois order, so list position i and ois[i] are always
                // the same shape.
                if (ois[i].Selected) lstObjects.SetSelected(i, true);
            }
            lstObjects.EndUpdate();
            syncing = false;
            // Called after syncing is cleared, so the grid and canvas follow the selection that
            // was just restored.
            ShowSelection();
        }

        internal void Select(params int[] indexes)
        {
            foreach (ObjIndex oi in ois) oi.Selected = false;
            // The indexes are positions in ois; an index out of range throws.
            foreach (int i in indexes) ois[i].Selected = true;
            RefreshList();
        }

        void SelectionFromList()
        {
            if (syncing) return;
            // Reads the list box back into ois one position at a time, using the same ordering
            // that RefreshList keeps.
            for (int i = 0; i < ois.Count; i++) ois[i].Selected = lstObjects.GetSelected(i);
            ShowSelection();
        }

        void ShowSelection()
        {
            List<object> sel = new List<object>();
            foreach (ObjIndex oi in ois)
            {
                if (oi.Selected) sel.Add(ObjectOf(oi));
            }
            // With several shapes selected, the PropertyGrid shows only the properties they share,
            // and an edit there applies to all of them.
            grid.SelectedObjects = sel.ToArray();
            canvas.Invalidate();
        }

        void SelectAt(Point p, bool add)
        {
            int hit = -1;
            // The search runs from the last shape to the first, so where shapes overlap, the one
            // drawn on top is hit first.
            for (int i = ois.Count - 1; i >= 0 && hit < 0; i--)
            {
                if (Bounds(ObjectOf(ois[i])).Contains(p)) hit = i;
            }
            if (!add) foreach (ObjIndex oi in ois) oi.Selected = false;
            // Without Ctrl, everything is cleared first and the shape hit becomes selected. With
            // Ctrl, the shape hit flips its state. A click on empty canvas without Ctrl leaves
            // nothing selected.
            if (hit >= 0) ois[hit].Selected = !add || !ois[hit].Selected;
            RefreshList();
        }

        static RectangleF Bounds(object o)
        {
            if (o is LineBase l)
            {
                RectangleF r = RectangleF.FromLTRB(Math.Min(l.StartX, l.EndX), Math.Min(l.StartY, l.EndY),
                    Math.Max(l.StartX, l.EndX), Math.Max(l.StartY, l.EndY));
                // Three pixels on each side let a thin or exactly horizontal or vertical line be
                // clicked.
                r.Inflate(3, 3);
                return r;
            }
            ObjectBase b = (ObjectBase)o;
            // The box is not rotated, so for a turned shape it covers the shape's unturned
            // position.
            return new RectangleF(b.X, b.Y, b.Width, b.Height);
        }
        #endregion

        #region 変更と元に戻す
        /// <summary>
        /// A copy of every shape and of the list as it is now.
        /// </summary>
        UndoObjs Snapshot()
        {
            UndoObjs u = new UndoObjs();
            u.df = this;
            // The ObjIndex entries are copied along with the shapes, so a restored state gets back
            // its own drawing order and selection.
            u.ois = ois.ConvertAll(o => o.Clone()).ToArray();
            u.selOis = ois.FindAll(o => o.Selected).ConvertAll(o => o.Clone()).ToArray();
            u.fis = fields.ConvertAll(o => o.Clone()).ToArray();
            u.lis = lines.ConvertAll(o => o.Clone()).ToArray();
            // Squares go through Copy so that their RPos array is copied too.
            u.sqs = squares.ConvertAll(o => (Square)Copy(o)).ToArray();
            u.cis = circles.ConvertAll(o => o.Clone()).ToArray();
            u.gas = gazos.ConvertAll(o => o.Clone()).ToArray();
            u.bas = barcodes.ConvertAll(o => o.Clone()).ToArray();
            u.ats = artTexts.ConvertAll(o => o.Clone()).ToArray();
            return u;
        }

        /// <summary>
        /// After an edit: the state before it goes onto the undo stack.
        /// </summary>
        void Changed()
        {
            // From the grid this runs once the value is already set, so the pushed current is the
            // state before the edit. After two edits the stack holds [start, after first], and
            // current holds the state after the second.
            undoStack.Push(current);
            current = Snapshot();
            RefreshList();
        }

        internal void Undo()
        {
            // With nothing on the stack, the layout and current stay as they are.
            if (undoStack.Count == 0) return;
            UndoObjs u = undoStack.Pop();
            // The arrays from the snapshot become the live lists. The Snapshot call below makes
            // the separate copy that the next Changed will push.
            ois = new List<ObjIndex>(u.ois);
            fields = new List<Field>(u.fis);
            lines = new List<Line>(u.lis);
            squares = new List<Square>(u.sqs);
            circles = new List<Circle>(u.cis);
            gazos = new List<Gazo>(u.gas);
            barcodes = new List<Barcode>(u.bas);
            artTexts = new List<ArtText>(u.ats);
            // The restored lists are handed to the form; a fresh copy stays as the state to go back to.
            current = Snapshot();
            RefreshList();
        }
        #endregion

        #region コピーと貼り付け
        /// <summary>
        /// Puts copies of the selected shapes on the clipboard, one array per type with the list
        /// entries pointing into them.
        /// </summary>
        internal void CopySelected()
        {
            List<ObjIndex> sel = ois.FindAll(o => o.Selected);
            // With nothing selected, the clipboard is left unchanged.
            if (sel.Count == 0) return;
            Dictionary<string, ArrayList> copies = new Dictionary<string, ArrayList>();
            // Every type gets an array, even an empty one, so Paste can index into any of them.
            foreach (string t in new[] { nameof(Field), nameof(Line), nameof(Square), nameof(Circle), nameof(Gazo), nameof(Barcode), nameof(ArtText) })
            {
                copies[t] = new ArrayList();
            }
            List<ObjIndex> cois = new List<ObjIndex>();
            foreach (ObjIndex oi in sel)
            {
                ObjIndex c = oi.Clone();
                c.Index = copies[oi.ObjName].Add(Copy(ObjectOf(oi)));
                cois.Add(c);
            }
            ClipObjs clip = new ClipObjs();
            clip.ois = cois.ToArray();
            clip.fis = (Field[])copies[nameof(Field)].ToArray(typeof(Field));
            clip.lis = (Line[])copies[nameof(Line)].ToArray(typeof(Line));
            clip.sqs = (Square[])copies[nameof(Square)].ToArray(typeof(Square));
            clip.cis = (Circle[])copies[nameof(Circle)].ToArray(typeof(Circle));
            clip.gas = (Gazo[])copies[nameof(Gazo)].ToArray(typeof(Gazo));
            clip.bas = (Barcode[])copies[nameof(Barcode)].ToArray(typeof(Barcode));
            clip.ats = (ArtText[])copies[nameof(ArtText)].ToArray(typeof(ArtText));
            // Stored under the class's full name, which is the format Paste asks for. False means
            // the data is not kept on the clipboard after the program exits.
            Clipboard.SetDataObject(new DataObject(typeof(ClipObjs).FullName, clip), false);
        }

        /// <summary>
        /// A copy of a shape through its Clone (the square's corner flags copied too).
        /// </summary>
        static object Copy(object o)
        {
            switch (o)
            {
                case Field f: return f.Clone();
                case Line l: return l.Clone();
                // RPos gets its own array, so changing corner flags on the copy leaves the source
                // square's flags alone.
                case Square s: Square sq = s.Clone(); sq.RPos = (bool[])s.RPos.Clone(); return sq;
                case Circle c: return c.Clone();
                case Gazo g: return g.Clone();
                case Barcode b: return b.Clone();
                default: return ((ArtText)o).Clone();
            }
        }

        /// <summary>
        /// Adds copies of the clipboard's shapes, 5 mm lower and to the right, and selects them.
        /// </summary>
        internal void Paste()
        {
            IDataObject d = Clipboard.GetDataObject();
            ClipObjs c = d == null ? null : d.GetData(typeof(ClipObjs).FullName) as ClipObjs;
            // Nothing happens when the clipboard has no such data, has no entries, or has a
            // programName different from this program's ClipObjs.
            if (c == null || c.ois == null || c.programName != new ClipObjs().programName) return;
            // The pasted shapes become the only selection.
            foreach (ObjIndex oi in ois) oi.Selected = false;
            foreach (ObjIndex oi in c.ois)
            {
                object o;
                switch (oi.ObjName)
                {
                    case nameof(Field): o = Copy(c.fis[oi.Index]); break;
                    case nameof(Line): o = Copy(c.lis[oi.Index]); break;
                    case nameof(Square): o = Copy(c.sqs[oi.Index]); break;
                    case nameof(Circle): o = Copy(c.cis[oi.Index]); break;
                    case nameof(Gazo): o = Copy(c.gas[oi.Index]); break;
                    case nameof(Barcode): o = Copy(c.bas[oi.Index]); break;
                    default: o = Copy(c.ats[oi.Index]); break;
                }
                // Each shape is copied again from the clip, so pasting twice gives two independent
                // sets. A line moves both of its end points; any other shape moves its top-left
                // corner.
                if (o is LineBase l)
                {
                    l.Ｘ += 5; l.Ｙ += 5; l.終点Ｘ += 5; l.終点Ｙ += 5;
                }
                else
                {
                    ((ObjectBase)o).Ｘ += 5; ((ObjectBase)o).Ｙ += 5;
                }
                Add(o);
                // Add appended the shape, so the last ois entry is the one just pasted.
                ois[ois.Count - 1].Selected = true;
            }
            // The whole paste becomes a single undo step, because current still holds the state
            // from before the paste.
            Changed();
        }
        #endregion

        #region 保存
        void Save()
        {
            if (FileName == null) SaveAsDialog();
            else Save(FileName);
        }

        void SaveAsDialog()
        {
            using (SaveFileDialog dlg = new SaveFileDialog { Filter = "Pelrira layout (*.prepd)|*.prepd", FileName = FileName })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK) Save(dlg.FileName);
            }
        }

        /// <summary>
        /// Writes the definition elements the shapes name, then each shape through ConvertToXml.
        /// </summary>
        internal void Save(string path)
        {
            // This must run before writing, because it can add table entries that the shapes'
            // names point to.
            NameAttributes();
            using (Designer output = new Designer(path))
            {
                // Output order: the declaration, the root, the Define block with fonts, then pens,
                // then hatches, then every shape, and finally the root's end.
                output.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n");
                output.WriteStartElement(RootNode);
                output.WriteEndElementln();
                output.WriteStartElement(DefineNode);
                output.WriteEndElementln();
                foreach (DictionaryEntry e in hashFont)
                {
                    Font f = (Font)e.Value;
                    output.WriteStartElement(FontAttrNode);
                    output.WriteAttribute(AttrName, (string)e.Key);
                    output.WriteAttribute(PmXmlAttr.FontName, f.Name);
                    output.WriteAttribute(Size, f.SizeInPoints);
                    if (f.Bold) output.WriteAttribute(Bold, true);
                    if (f.Italic) output.WriteAttribute(Italic, true);
                    if (f.Underline) output.WriteAttribute(Underline, true);
                    if (f.Strikeout) output.WriteAttribute(Strikeout, true);
                    // A font that has no colour entry is written as black.
                    output.WriteAttribute(PmXmlAttr.Color, ((Color)(hashFontColor[e.Key] ?? Color.Black)).Name);
                    output.WriteEndElement();
                }
                foreach (DictionaryEntry e in hashPen)
                {
                    Pen p = (Pen)e.Value;
                    output.WriteStartElement(LineAttrNode);
                    output.WriteAttribute(AttrName, (string)e.Key);
                    // A pen's width is written exactly as stored, in millimetres.
                    output.WriteAttribute(PmXmlAttr.Width, p.Width);
                    output.WriteAttribute(PmXmlAttr.Color, p.Color.Name);
                    output.WriteAttribute(DashStyleAttr, p.DashStyle.ToString());
                    // A pattern is written only for Custom, which matches Open's reading, where
                    // the pattern is used only with Custom.
                    if (p.DashStyle == DashStyle.Custom) output.WriteAttribute(Pattern, PelriraC.float_arr2csv_str(p.DashPattern));
                    output.WriteEndElement();
                }
                foreach (DictionaryEntry e in hashHatch)
                {
                    output.WriteStartElement(HatchAttrNode);
                    output.WriteAttribute(AttrName, (string)e.Key);
                    output.WriteAttribute(Density, (int)e.Value);
                    output.WriteEndElement();
                }
                output.WriteEndElement(DefineNode);
                // Shapes are written in ois order, so their drawing order survives a round trip. A
                // shape that does not implement IObject throws here.
                foreach (ObjIndex oi in ois)
                {
                    ((IObject)ObjectOf(oi)).ConvertToXml(output);
                }
                output.WriteEndElement(RootNode);
            }
            // Set only after a complete write. If writing throws, the title and FileName keep the
            // previous file.
            FileName = path;
            Text = "Pelrira.Reports.Design - " + Path.GetFileName(path);
        }

        /// <summary>
        /// The shapes save fonts, pens and hatches by name only, so each shape's name is pointed at
        /// a definition that holds its current values (a new one when the grid changed them).
        /// </summary>
        void NameAttributes()
        {
            foreach (Field f in fields)
            {
                // A field with no font keeps its old name (see FontName).
                f.FontAttrName = FontName(f.FontAttrName, f.font, f.Color);
                // A field whose frame width is 0 keeps its current LineAttrName without any check.
                if (f.LineWidth > 0) f.LineAttrName = PenName(f.LineAttrName, f.LineColor, f.枠線幅, f.Ds, f.DashPitch);
            }
            foreach (Barcode b in barcodes)
            {
                // A barcode's font is recorded only when its text is shown and it has a font, and
                // its colour is always black.
                if (b.Soeji && b.font != null) b.FontAttrName = FontName(b.FontAttrName, b.font, Color.Black);
            }
            foreach (Line l in lines) l.LineAttrName = PenName(l.LineAttrName, l.LineColor, l.線幅, l.Ds, l.DashPitch);
            // Squares and circles share their pen and hatch handling through ZukeiBase.
            List<ZukeiBase> zukei = new List<ZukeiBase>(squares);
            zukei.AddRange(circles);
            foreach (ZukeiBase z in zukei)
            {
                z.LineAttrName = PenName(z.LineAttrName, z.LineColor, z.線幅, z.Ds, z.DashPitch);
                // A hatch name is set only for the 網掛け paint type; other paint types keep whatever
                // HatchAttrName they had.
                if (z.PaintType == PelriraPaint.網掛け) z.HatchAttrName = HatchName(z.HatchAttrName, z.HatchDensity);
            }
            foreach (Gazo g in gazos) g.LineAttrName = PenName(g.LineAttrName, g.LineColor, g.線幅, g.Ds, g.DashPitch);
        }

        static string NewName(Hashtable h, string prefix)
        {
            // Starts at count + 1 and steps past names already in use. With Font1 and Font3 in the
            // table, Font3 is taken, so the result is Font4.
            int i = h.Count + 1;
            while (h.ContainsKey(prefix + i)) i++;
            return prefix + i;
        }

        string FontName(string name, Font f, Color c)
        {
            if (f == null) return name;
            // Keeps the shape's current name when that entry still holds an equal font with the
            // same ARGB colour, so an unchanged layout saves with its original names.
            if (name != null && hashFont[name] is Font old && old.Equals(f) && hashFontColor[name] is Color oc && oc.ToArgb() == c.ToArgb()) return name;
            // Otherwise, any entry with an equal font and colour is reused, so shapes that look
            // the same share one definition.
            foreach (DictionaryEntry e in hashFont)
            {
                if (e.Value.Equals(f) && ((Color)hashFontColor[e.Key]).ToArgb() == c.ToArgb()) return (string)e.Key;
            }
            // Only when nothing matches is a new entry added. The Font object is stored as it is,
            // not copied.
            name = NewName(hashFont, "Font");
            hashFont[name] = f;
            hashFontColor[name] = c;
            return name;
        }

        string PenName(string name, Color c, float widthMm, DashStyle ds, string pitch)
        {
            // Widths within 0.05 mm count as the same, so 0.30 and 0.32 share one pen. For Custom,
            // the pattern is compared as comma-separated text against pitch, with null treated as
            // empty.
            Func<Pen, bool> same = p => p.Color.ToArgb() == c.ToArgb() && Math.Abs(p.Width - widthMm) < 0.05f && p.DashStyle == ds
                && (ds != DashStyle.Custom || PelriraC.float_arr2csv_str(p.DashPattern) == (pitch ?? ""));
            if (name != null && hashPen[name] is Pen old && same(old)) return name;
            foreach (DictionaryEntry e in hashPen)
            {
                if (same((Pen)e.Value)) return (string)e.Key;
            }
            // The new pen takes the pattern only when pitch is non-empty. The pattern is parsed in
            // the invariant culture, like Open does.
            Pen np = new Pen(c, widthMm) { DashStyle = ds };
            if (ds == DashStyle.Custom && pitch != null && pitch != "")
            {
                np.DashPattern = Array.ConvertAll(pitch.Split(','), s => float.Parse(s.Trim(), CultureInfo.InvariantCulture));
            }
            name = NewName(hashPen, "Line");
            hashPen[name] = np;
            return name;
        }

        string HatchName(string name, int density)
        {
            // Hatches match only on the exact density.
            if (name != null && hashHatch[name] is int d && d == density) return name;
            foreach (DictionaryEntry e in hashHatch)
            {
                if ((int)e.Value == density) return (string)e.Key;
            }
            name = NewName(hashHatch, "Hatch");
            hashHatch[name] = density;
            return name;
        }
        #endregion

        void ShowLicense()
        {
            using (Pelrira.Reports.Design.License lic = new Pelrira.Reports.Design.License())
            {
                lic.ShowDialog(this);
            }
        }

        #region 描画
        /// <summary>
        /// Draws every shape in list order at the screen's pixels, and a frame round the selected ones.
        /// </summary>
        internal void DrawLayout(Graphics g)
        {
            // Everything is drawn in pixels, the same units the shapes' coordinates are compared
            // in for hit testing.
            g.PageUnit = GraphicsUnit.Pixel;
            foreach (ObjIndex oi in ois)
            {
                object o = ObjectOf(oi);
                // The state is saved for each shape, so one shape's rotation does not carry over
                // to the next.
                GraphicsState st = g.Save();
                try
                {
                    // A shape turns by Angle degrees about its top-left corner. Lines are never
                    // turned.
                    if (o is ObjectBase ob && ob.Angle != 0)
                    {
                        Matrix m = g.Transform;
                        m.RotateAt(ob.Angle, new PointF(ob.X, ob.Y));
                        g.Transform = m;
                    }
                    DrawObject(g, o);
                }
                catch (Exception ex)
                {
                    // A shape that fails to draw shows its error message in red inside its box,
                    // and the rest of the layout is still drawn.
                    RectangleF r = Bounds(o);
                    g.DrawString(ex.Message, Font, Brushes.Red, r);
                }
                finally
                {
                    g.Restore(st);
                }
                // The dashed frame is drawn after the state is restored, so it stays unrotated and
                // 2 pixels outside the box.
                if (oi.Selected)
                {
                    RectangleF r = Bounds(o);
                    using (Pen p = new Pen(Color.Blue) { DashStyle = DashStyle.Dash })
                    {
                        g.DrawRectangle(p, r.X - 2, r.Y - 2, r.Width + 4, r.Height + 4);
                    }
                }
            }
        }

        static Pen MakePen(Color c, float width, DashStyle ds, string pitch)
        {
            // Widths under 1 are drawn as 1 pixel, so a zero or hairline frame is still visible on
            // screen.
            Pen p = new Pen(c, Math.Max(width, 1f)) { DashStyle = ds };
            if (ds == DashStyle.Custom)
            {
                // A missing pitch means a 10,5 pattern. A pitch that cannot be parsed draws a
                // plain dash instead of throwing.
                try { p.DashPattern = Array.ConvertAll((pitch ?? "10,5").Split(','), s => float.Parse(s.Trim(), CultureInfo.InvariantCulture)); }
                catch { p.DashStyle = DashStyle.Dash; }
            }
            return p;
        }

        static Brush PaintBrush(ZukeiBase z)
        {
            // 塗り潰し fills with PaintColor; 網掛け hatches with LineColor on a transparent background.
            if (z.PaintType == PelriraPaint.塗り潰し) return new SolidBrush(z.PaintColor);
            if (z.PaintType == PelriraPaint.網掛け)
            {
                HatchStyle[] hs = { HatchStyle.Percent05, HatchStyle.Percent10, HatchStyle.Percent20, HatchStyle.Percent25,
                    HatchStyle.Percent30, HatchStyle.Percent40, HatchStyle.Percent50, HatchStyle.Percent60, HatchStyle.Percent70,
                    HatchStyle.Percent75, HatchStyle.Percent80, HatchStyle.Percent90 };
                int[] pc = { 5, 10, 20, 25, 30, 40, 50, 60, 70, 75, 80, 90 };
                // Takes the first step whose percentage reaches the density, up to 90. A density
                // of 33 gives Percent40, 0 gives Percent05, and 95 gives Percent90.
                int i = 0;
                while (i < pc.Length - 1 && pc[i] < z.HatchDensity) i++;
                return new HatchBrush(hs[i], z.LineColor, Color.Transparent);
            }
            // With no fill, the caller's using block receives null and skips the fill.
            return null;
        }

        void DrawObject(Graphics g, object o)
        {
            switch (o)
            {
                case Line l:
                    // A line draws with its own pen only; it has no fill or frame.
                    using (Pen p = MakePen(l.LineColor, l.LineWidth, l.Ds, l.DashPitch)) g.DrawLine(p, l.StartX, l.StartY, l.EndX, l.EndY);
                    break;
                case Square s:
                    using (GraphicsPath path = RoundRect(s))
                    {
                        // The fill goes first, so the outline is drawn on top of it.
                        using (Brush b = PaintBrush(s)) if (b != null) g.FillPath(b, path);
                        if (s.LineWidth > 0) using (Pen p = MakePen(s.LineColor, s.LineWidth, s.Ds, s.DashPitch)) g.DrawPath(p, path);
                    }
                    break;
                case Circle c:
                    using (Brush b = PaintBrush(c)) if (b != null) g.FillEllipse(b, c.X, c.Y, c.Width, c.Height);
                    if (c.LineWidth > 0) using (Pen p = MakePen(c.LineColor, c.LineWidth, c.Ds, c.DashPitch)) g.DrawEllipse(p, c.X, c.Y, c.Width, c.Height);
                    break;
                case Gazo ga:
                    if (ga.IsBackPaint) using (Brush b = new SolidBrush(ga.BackColor)) g.FillRectangle(b, ga.X, ga.Y, ga.Width, ga.Height);
                    if (ga.ImageData != null) DrawImage(g, ga);
                    if (ga.LineWidth > 0) using (Pen p = MakePen(ga.LineColor, ga.LineWidth, ga.Ds, ga.DashPitch)) g.DrawRectangle(p, ga.X, ga.Y, ga.Width, ga.Height);
                    break;
                case Field f:
                    DrawBack(g, f);
                    if (f.Text != null && f.font != null)
                    {
                        using (StringFormat sf = new StringFormat())
                        using (Brush b = new SolidBrush(f.Color))
                        {
                            // Any value other than the centre or right alignment (or, below, the
                            // middle or bottom one) draws from the near edge.
                            sf.Alignment = f.Align == PelriraAlign.中央 ? StringAlignment.Center : f.Align == PelriraAlign.右 ? StringAlignment.Far : StringAlignment.Near;
                            sf.LineAlignment = f.VAlign == PelriraVAlign.真ん中 ? StringAlignment.Center : f.VAlign == PelriraVAlign.下 ? StringAlignment.Far : StringAlignment.Near;
                            if (f.IsVertical) sf.FormatFlags |= StringFormatFlags.DirectionVertical;
                            g.DrawString(f.Text, f.font, b, new RectangleF(f.X, f.Y, f.Width, f.Height), sf);
                        }
                    }
                    break;
                case ArtText a:
                    DrawBack(g, a);
                    // Converts the box height in pixels to a point size at 75% of that height,
                    // with at least 1 point. A height of 40 at 96 DPI gives 40 × 0.75 × 72 / 96 =
                    // 22.5 pt. A missing font name falls back to Tahoma.
                    using (Font font = new Font(a._FontName ?? "Tahoma", Math.Max(a.Height * 0.75f * 72 / g.DpiY, 1f), a._FontBold ? FontStyle.Bold : FontStyle.Regular))
                    using (Brush b = new SolidBrush(a._Color))
                    {
                        g.DrawString(a._Text ?? "", font, b, new RectangleF(a.X, a.Y, a.Width, a.Height));
                    }
                    break;
                case Barcode bc:
                    DrawBarcode(g, bc);
                    break;
            }
        }

        static void DrawBack(Graphics g, NotZukeiBase f)
        {
            // Background first, then frame, and the caller then draws the content on top.
            if (f.IsBackPaint) using (Brush b = new SolidBrush(f.BackColor)) g.FillRectangle(b, f.X, f.Y, f.Width, f.Height);
            if (f.LineWidth > 0) using (Pen p = MakePen(f.LineColor, f.LineWidth, f.Ds, f.DashPitch)) g.DrawRectangle(p, f.X, f.Y, f.Width, f.Height);
        }

        static GraphicsPath RoundRect(Square s)
        {
            GraphicsPath path = new GraphicsPath();
            // The diameter is limited by the shorter side, and a radius of 0 or less gives a plain
            // rectangle. R = 10 on a 15 by 40 box gives d = 15.
            float d = Math.Min(2 * s.R, Math.Min(s.Width, s.Height));
            if (d <= 0)
            {
                path.AddRectangle(new RectangleF(s.X, s.Y, s.Width, s.Height));
                return path;
            }
            float r = s.X + s.Width, b = s.Y + s.Height;
            // Corners go top-left, top-right, bottom-right, bottom-left. A corner without rounding
            // adds a zero-length line at its point, so the figure still passes through that square
            // corner, and CloseFigure joins the last point back to the first.
            if (s.RPos[0]) path.AddArc(s.X, s.Y, d, d, 180, 90); else path.AddLine(s.X, s.Y, s.X, s.Y);
            if (s.RPos[1]) path.AddArc(r - d, s.Y, d, d, 270, 90); else path.AddLine(r, s.Y, r, s.Y);
            if (s.RPos[2]) path.AddArc(r - d, b - d, d, d, 0, 90); else path.AddLine(r, b, r, b);
            if (s.RPos[3]) path.AddArc(s.X, b - d, d, d, 90, 90); else path.AddLine(s.X, b, s.X, b);
            path.CloseFigure();
            return path;
        }

        static void DrawImage(Graphics g, Gazo ga)
        {
            Image img = ga.ImageData;
            // Images without a resolution are taken at the screen's.
            float w = img.HorizontalResolution > 0 ? img.Width * g.DpiX / img.HorizontalResolution : img.Width;
            // A 600-pixel image at 300 DPI shown on a 96 DPI screen is 600 × 96 / 300 = 192 pixels
            // wide.
            float h = img.VerticalResolution > 0 ? img.Height * g.DpiY / img.VerticalResolution : img.Height;
            if (ga.ImageSizeMode == PelriraImageSizeMode.枠に合わせる)
            {
                w = ga.Width; h = ga.Height;
            }
            else if (ga.ImageSizeMode == PelriraImageSizeMode.等比)
            {
                // Uses the smaller ratio, so the whole image fits the box. A 200 × 200 image in a
                // 100 × 50 box gives k = 0.25, so 50 × 50.
                float k = Math.Min(ga.Width / w, ga.Height / h);
                w *= k; h *= k;
            }
            float x = ga.X, y = ga.Y;
            // The right-hand positions align to the box's right edge and the lower positions to
            // its bottom edge; 中央 centres on both axes. Every other value keeps the top-left
            // corner.
            if (ga.ImagePos == PelriraImagePos.右上 || ga.ImagePos == PelriraImagePos.右下) x = ga.X + ga.Width - w;
            if (ga.ImagePos == PelriraImagePos.左下 || ga.ImagePos == PelriraImagePos.右下) y = ga.Y + ga.Height - h;
            if (ga.ImagePos == PelriraImagePos.中央) { x = ga.X + (ga.Width - w) / 2; y = ga.Y + (ga.Height - h) / 2; }
            GraphicsState st = g.Save();
            // The clip keeps an image larger than the box from drawing outside it.
            g.SetClip(new RectangleF(ga.X, ga.Y, ga.Width, ga.Height));
            bool lr = ga.ImageRev == PelriraImageRev.左右反転 || ga.ImageRev == PelriraImageRev.上下左右反転;
            bool tb = ga.ImageRev == PelriraImageRev.上下反転 || ga.ImageRev == PelriraImageRev.上下左右反転;
            // A negative width or height starting from the far edge draws the image mirrored along
            // that axis.
            g.DrawImage(img, new RectangleF(lr ? x + w : x, tb ? y + h : y, lr ? -w : w, tb ? -h : h));
            g.Restore(st);
        }

        /// <summary>
        /// The designer's drawer for the kinds it has one; null for the others.
        /// </summary>
        internal static IBarcodeDraw DrawerOf(Graphics g, PelriraBarKind kind)
        {
            switch (kind)
            {
                case PelriraBarKind.JAN13: return new JAN13(g);
                case PelriraBarKind.JAN8: return new JAN8(g);
                case PelriraBarKind.ITF: return new ITF(g);
                case PelriraBarKind.Matrix2of5: return new Matrix2of5(g);
                case PelriraBarKind.NEC2of5: return new NEC2of5(g);
                case PelriraBarKind.NW7: return new NW7(g);
                case PelriraBarKind.Code39: return new Code39(g);
                case PelriraBarKind.Code128: return new Code128(g);
                case PelriraBarKind.UCCEAN128:
                case PelriraBarKind.GS1_128:
                // The three kinds share one EAN128 drawer; the convenience kind is routed to
                // DrawConvenience by DrawBarcode.
                case PelriraBarKind.コンビニバーコード: return new EAN128(g);
                // A null here sends DrawBarcode on to its second set of classes.
                default: return null;
            }
        }

        /// <summary>
        /// A Barcode shape by kind and 描画方法: the designer's drawers, the runtime's classes for
        /// UPC-A, UPC-E, Code93, the customer code, DataBar-14, Limited, Expanded (Stacked) and
        /// DataMatrix, and a labelled frame for the kinds neither holds.
        /// </summary>
        internal static void DrawBarcode(Graphics g, Barcode bc)
        {
            bool direct = bc.WriteKind == WriteBarKind.全体幅以内ﾄﾞｯﾄ直接描画;
            // A barcode without a font uses a 9-point sans-serif font for its text.
            Font font = bc.font ?? new Font(FontFamily.GenericSansSerif, 9f);
            IBarcodeDraw d = DrawerOf(g, bc.Kind);
            if (d != null)
            {
                d.TextWrite = bc.Soeji;
                d.TextKintou = bc.Kintou;
                d.TextFont = font;
                d.KuroBarChousei = bc.KuroBarChousei;
                d.ShiroBarChousei = bc.ShiroBarChousei;
                // Only NW7 and Code39 use the start/stop setting.
                if (d is NW7 nw) nw.DispStartStopCode = bc.StartStop;
                if (d is Code39 c39) c39.DispStartStopCode = bc.StartStop;
                // The convenience kind is drawn from its height alone, and the box width is not
                // passed.
                if (bc.Kind == PelriraBarKind.コンビニバーコード) ((EAN128)d).DrawConvenience(bc.Code, bc.X, bc.Y, bc.Height);
                else if (direct) d.DrawDirect(bc.Code, bc.X, bc.Y, bc.Width, bc.Height);
                else d.Draw(bc.Code, bc.X, bc.Y, bc.Width, bc.Height);
                // Returns after the drawer draws, so the kinds handled here never reach the second
                // switch.
                return;
            }
            Pelrira.BarCode.IBarCode r = null;
            switch (bc.Kind)
            {
                case PelriraBarKind.UPC_A: r = new Pelrira.BarCode.UPC_A(g); break;
                case PelriraBarKind.UPC_E: r = new Pelrira.BarCode.UPC_E(g); break;
                case PelriraBarKind.Code93: r = new Pelrira.BarCode.Code93(g); break;
                case PelriraBarKind.DATABAR_標準型:
                case PelriraBarKind.DATABAR_二層型:
                case PelriraBarKind.DATABAR_標準二層型:
                    Pelrira.BarCode.GS1_DataBar_14 db = new Pelrira.BarCode.GS1_DataBar_14(g);
                    // The three DataBar-14 kinds share one class, and the symbol type picks the
                    // layout.
                    db.SymbolType = bc.Kind == PelriraBarKind.DATABAR_標準型 ? Pelrira.BarCode.GS1_DataBar_14.DatabarType.OMNIDIRECTIONAL
                        : bc.Kind == PelriraBarKind.DATABAR_二層型 ? Pelrira.BarCode.GS1_DataBar_14.DatabarType.STACKED
                        : Pelrira.BarCode.GS1_DataBar_14.DatabarType.STACKED_OMNIDIRECTIONAL;
                    r = db;
                    break;
                case PelriraBarKind.DATABAR_限定型: r = new Pelrira.BarCode.GS1_DataBar_Limited(g); break;
                case PelriraBarKind.DATABAR_拡張型:
                case PelriraBarKind.DATABAR_拡張多層型:
                    r = new Pelrira.BarCode.GS1_DataBar_Expanded(g) { SymbolType = bc.Kind == PelriraBarKind.DATABAR_拡張型
                        ? Pelrira.BarCode.GS1_DataBar_Expanded.DatabarType.UNSTACKED : Pelrira.BarCode.GS1_DataBar_Expanded.DatabarType.STACKED };
                    break;
                case PelriraBarKind.郵便カスタマバーコード:
                    // The customer code is drawn from its position and Point only. It returns at
                    // once and skips the shared text and adjustment settings.
                    new Pelrira.BarCode.YubinCustomer(g).Draw(bc.Code, bc.X, bc.Y, bc.Point);
                    return;
                case PelriraBarKind.DataMatrix:
                    Pelrira.BarCode.DataMatrix dm = new Pelrira.BarCode.DataMatrix(g);
                    dm.CodeSize = bc.DxCodeSzie;
                    // The enum's integer value picks the encoding name. A value outside 0 to 5
                    // throws, and DrawLayout then shows the message in the box.
                    dm.StringEncoding = new[] { "utf-8", "shift_jis", "euc-jp", "iso-2022-jp", "utf-16", "us-ascii" }[(int)bc.stringEncoding];
                    if (direct) dm.DrawDirect(bc.Code, bc.X, bc.Y, bc.Width, bc.Height);
                    else dm.Draw(bc.Code, bc.X, bc.Y, bc.Width, bc.Height);
                    return;
            }
            // Classes picked in the switch get the same text and bar adjustments as the drawers
            // above.
            if (r != null)
            {
                r.TextWrite = bc.Soeji;
                r.TextKintou = bc.Kintou;
                r.TextFont = font;
                r.KuroBarChousei = bc.KuroBarChousei;
                r.ShiroBarChousei = bc.ShiroBarChousei;
                if (direct) r.DrawDirect(bc.Code, bc.X, bc.Y, bc.Width, bc.Height);
                else r.Draw(bc.Code, bc.X, bc.Y, bc.Width, bc.Height);
                return;
            }
            // QR code and PDF417: no drawer in the designer or the runtime.
            g.DrawRectangle(Pens.Gray, bc.X, bc.Y, bc.Width, bc.Height);
            // Any kind not matched above is drawn as a gray frame with its kind and code, so it
            // stays visible and selectable.
            g.DrawString(bc.Kind + "\n" + bc.Code, font, Brushes.Gray, new RectangleF(bc.X, bc.Y, bc.Width, bc.Height));
        }
        #endregion
    }
}
