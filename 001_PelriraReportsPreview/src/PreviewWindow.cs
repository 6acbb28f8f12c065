/*
 * Shows one A4 page of a PrintFile inside a grey scrolling panel, with the page sized from its
 * millimetre size, the screen DPI and the zoom. The toolbar buttons and File menu items both lead
 * to OpenDialog, SaveDialog and PrintDialog, and each of these shows any exception in a message
 * box. Open loads the file, sets Document and FileName, then refreshes the title and page.
 * Painting goes through DrawPage, which sets a millimetre unit and the zoom scale and lets
 * PrintFile.Draw report failing objects to the status bar. Printing reuses the same drawing
 * through CreatePrintDocument. Most IPreviewWindow properties pass straight through to the form or
 * toolbar state.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace Pelrira.Reports.Preview
{
    /// <summary>
    /// The preview window: one page of a print file at the zoom, a toolbar (Open / Save / Print,
    /// zoom) and a menu. Its IPreviewWindow properties govern the window.
    /// </summary>
    internal class PreviewWindow : Form, IPreviewWindow
    {
        /// <summary>
        /// Window title when no title has been set, and the caption of every message box.
        /// </summary>
        private const string AppTitle = "Pelrira.Reports.Preview";

        /// <summary>
        /// Stays null until Open succeeds; DrawPage, SaveDialog and PrintDialog return at once
        /// while it is null.
        /// </summary>
        internal PrintFile Document;
        /// <summary>
        /// Path of the last opened file, null before any; ShowTitle appends its file name.
        /// </summary>
        internal string FileName;

        private readonly MenuStrip menu_;
        private readonly ToolStrip tool_;
        private readonly ToolStripButton open_, save_, print_;
        private readonly ToolStripLabel zoomLabel_;
        private readonly StatusStrip status_;
        private readonly ToolStripStatusLabel message_;
        private readonly Panel page_;

        /// <summary>
        /// drawError_ holds the drawing error last written to the status bar; DrawPage compares
        /// against it.
        /// </summary>
        private string title_ = AppTitle, drawError_;
        private double zoom_ = 1.0;
        private bool visibleMenu_ = true, smallIcon_ = true, toolbarText_ = true;

        public PreviewWindow()
        {
            // A Japanese UI culture picks Japanese, any other English; this must come before the T
            // calls below, since T reads PelriraC.Lang.
            PelriraC.Lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja"
                ? PelriraC.enmLang.Ja : PelriraC.enmLang.En;
            Text = AppTitle;
            ClientSize = new Size(900, 800);

            // The toolbar pictures are blank placeholders.
            open_ = Button(T("開く", "Open"), (s, e) => OpenDialog());
            save_ = Button(T("保存", "Save"), (s, e) => SaveDialog());
            print_ = Button(T("印刷", "Print"), (s, e) => PrintDialog());
            zoomLabel_ = new ToolStripLabel();
            tool_ = new ToolStrip();
            // Zoom steps multiply or divide by 1.25: from 1.0, one zoom in gives 1.25 shown as
            // "125%", a second gives 1.5625 shown as "156%".
            tool_.Items.AddRange(new ToolStripItem[] { open_, save_, print_, new ToolStripSeparator(),
                Button(T("拡大", "Zoom in"), (s, e) => z_Zoom = zoom_ * 1.25), Button(T("縮小", "Zoom out"), (s, e) => z_Zoom = zoom_ / 1.25), zoomLabel_ });

            menu_ = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem(T("ファイル(&F)", "&File"));
            file.DropDownItems.AddRange(new ToolStripItem[] {
                new ToolStripMenuItem(T("開く(&O)...", "&Open..."), null, (s, e) => OpenDialog(), Keys.Control | Keys.O),
                new ToolStripMenuItem(T("保存(&S)...", "&Save..."), null, (s, e) => SaveDialog(), Keys.Control | Keys.S),
                new ToolStripMenuItem(T("印刷(&P)...", "&Print..."), null, (s, e) => PrintDialog(), Keys.Control | Keys.P),
                new ToolStripSeparator(),
                new ToolStripMenuItem(T("終了(&X)", "E&xit"), null, (s, e) => Close()) });
            menu_.Items.Add(file);

            message_ = new ToolStripStatusLabel();
            status_ = new StatusStrip();
            status_.Items.Add(message_);

            page_ = new DoubleBufferedPanel { BackColor = Color.White, Location = new Point(10, 10) };
            page_.Paint += (s, e) => DrawPage(e.Graphics);
            Panel scroller = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Color.DarkGray };
            scroller.Controls.Add(page_);
            Controls.Add(scroller);
            Controls.Add(status_);
            Controls.Add(tool_);
            Controls.Add(menu_);
            MainMenuStrip = menu_;
            // Assigning through the properties runs their setters, which size the toolbar images,
            // the page panel and the zoom label; this must follow the creation of tool_, page_ and
            // zoomLabel_.
            z_SmallToolbarIcon = true;
            z_Zoom = 1.0;
        }

        /// <summary>
        /// DoubleBuffered is a protected Control property, so only a subclass can set it.
        /// </summary>
        private class DoubleBufferedPanel : Panel
        {
            public DoubleBufferedPanel() { DoubleBuffered = true; }
        }

        /// <summary>The Japanese text under a Japanese UI, the English one otherwise.</summary>
        private static string T(string ja, string en)
        {
            return PelriraC.Lang == PelriraC.enmLang.Ja ? ja : en;
        }

        private static ToolStripButton Button(string text, EventHandler click)
        {
            return new ToolStripButton(text, new Bitmap(16, 16), click) { DisplayStyle = ToolStripItemDisplayStyle.ImageAndText };
        }

        #region IPreviewWindow
        public string z_TitleText
        {
            get { return title_; }
            set { title_ = value; ShowTitle(); }
        }
        public Icon z_Icon
        {
            get { return Icon; }
            set { Icon = value; }
        }
        public int z_Top
        {
            get { return Top; }
            // Switching StartPosition to Manual keeps the given position from being replaced when
            // the form is first shown.
            set { StartPosition = FormStartPosition.Manual; Top = value; }
        }
        public int z_Left
        {
            get { return Left; }
            set { StartPosition = FormStartPosition.Manual; Left = value; }
        }
        public int z_Width
        {
            get { return Width; }
            set { Width = value; }
        }
        public int z_Height
        {
            get { return Height; }
            set { Height = value; }
        }
        public bool z_Maximum
        {
            get { return WindowState == FormWindowState.Maximized; }
            set { WindowState = value ? FormWindowState.Maximized : FormWindowState.Normal; }
        }
        public string z_SavePdfPath { get; set; }
        public string z_DeviceName { get; set; }
        public string z_SaveXmlPath { get; set; }
        public bool z_VisibleOpenButton
        {
            // Available is the item's own shown state, whereas Visible also reports false while
            // the toolbar itself is not shown.
            get { return open_.Available; }
            set { open_.Available = value; }
        }
        public bool z_VisibleSaveButton
        {
            get { return save_.Available; }
            set { save_.Available = value; }
        }
        public bool z_VisiblePrintButton
        {
            get { return print_.Available; }
            set { print_.Available = value; }
        }
        public bool z_VisibleMenu
        {
            get { return visibleMenu_; }
            set { visibleMenu_ = value; menu_.Visible = value; }
        }
        public IVersionWindow z_VersionWindow { get; set; }
        public double z_Zoom
        {
            get { return zoom_; }
            set
            {
                zoom_ = value;
                using (Graphics g = CreateGraphics())
                {
                    // Millimetres to inches, times DPI and zoom, truncated: at 96 dpi and zoom
                    // 1.0, 210 / 25.4 * 96 = 793.7 gives 793 px wide and 297 mm gives 1122 px
                    // high.
                    page_.Size = new Size((int)(PrintFile.PageWidth / 25.4 * g.DpiX * value), (int)(PrintFile.PageHeight / 25.4 * g.DpiY * value));
                }
                zoomLabel_.Text = Math.Round(value * 100) + "%";
                page_.Invalidate();
            }
        }
        public bool z_SmallToolbarIcon
        {
            get { return smallIcon_; }
            // The placeholder bitmaps are scaled to 16×16 for small icons, otherwise to 32×32.
            set { smallIcon_ = value; tool_.ImageScalingSize = value ? new Size(16, 16) : new Size(32, 32); }
        }
        public bool z_DispToolbarText
        {
            get { return toolbarText_; }
            set
            {
                toolbarText_ = value;
                foreach (ToolStripItem i in tool_.Items)
                {
                    // Only buttons change; the zoom label and separator keep their style.
                    if (i is ToolStripButton) i.DisplayStyle = value ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;
                }
            }
        }
        #endregion

        private void ShowTitle()
        {
            // For example "Pelrira.Reports.Preview - a.prepe" once a file is open.
            Text = FileName == null ? title_ : title_ + " - " + Path.GetFileName(FileName);
        }

        internal void Open(string path)
        {
            // If Load throws, Document and FileName keep their old values, so the previous page
            // stays shown; callers catch the exception.
            Document = PrintFile.Load(path);
            FileName = path;
            ShowTitle();
            page_.Invalidate();
        }

        private void DrawPage(Graphics g)
        {
            if (Document == null) return;
            g.PageUnit = GraphicsUnit.Millimeter;
            // With the millimetre unit scaled by zoom, 1 mm covers DpiX / 25.4 * zoom pixels, the
            // same scale z_Zoom uses to size page_.
            g.ScaleTransform((float)zoom_, (float)zoom_);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // The status text is set only when the message changes, since setting it paints the page again.
            string error = null;
            // If several objects fail, only the last message is kept; a paint with no failure sets
            // null, which clears an earlier message.
            Document.Draw(g, ex => error = ex.Message);
            if (error != drawError_) message_.Text = drawError_ = error;
        }

        private void OpenDialog()
        {
            using (OpenFileDialog dlg = new OpenFileDialog { Filter = T("印刷ファイル", "Print file") + " (*.prepe)|*.prepe|XML (*.xml)|*.xml|*.*|*.*" })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                try
                {
                    Open(dlg.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, AppTitle);
                }
            }
        }

        /// <summary>PDF, XML or SVG by the file type chosen; the default folders are z_SavePdfPath / z_SaveXmlPath.</summary>
        private void SaveDialog()
        {
            if (Document == null) return;
            using (SaveFileDialog dlg = new SaveFileDialog { Filter = "PDF (*.pdf)|*.pdf|XML (*.xml)|*.xml|SVG (*.svg)|*.svg" })
            {
                // Document is non-null only after Open, which also sets FileName, so the suggested
                // name is the opened file's name without its extension.
                dlg.FileName = Path.GetFileNameWithoutExtension(FileName);
                // The PDF folder wins whatever file type is chosen; the XML folder is used only
                // when no PDF folder is set.
                dlg.InitialDirectory = z_SavePdfPath ?? z_SaveXmlPath;
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                try
                {
                    // Save picks the format from the chosen name's extension: .xml or .prepe gives
                    // XML, .svg gives SVG, anything else PDF.
                    Document.Save(dlg.FileName);
                    message_.Text = dlg.FileName;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, AppTitle);
                }
            }
        }

        private void PrintDialog()
        {
            if (Document == null) return;
            using (PrintDocument pd = CreatePrintDocument())
            using (PrintDialog dlg = new PrintDialog { Document = pd, UseEXDialog = true })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                try
                {
                    // Print raises the PrintPage handler added in CreatePrintDocument, using the
                    // printer settings the dialog left in pd.
                    pd.Print();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, AppTitle);
                }
            }
        }

        /// <summary>
        /// The page for System.Drawing.Printing, drawn as on the screen: an object that fails to draw
        /// is left out and its message shown in the status bar.
        /// </summary>
        internal PrintDocument CreatePrintDocument()
        {
            PrintDocument pd = new PrintDocument { DocumentName = FileName == null ? AppTitle : Path.GetFileName(FileName) };
            pd.PrintPage += (s, e) =>
            {
                // No zoom is applied here, so a millimetre unit on the printer Graphics prints the
                // page at its real size.
                e.Graphics.PageUnit = GraphicsUnit.Millimeter;
                // Document is read when the page prints; a failing object is left out and its
                // message goes to the status bar instead of stopping the job.
                Document.Draw(e.Graphics, ex => message_.Text = ex.Message);
                // A print file has one page, so printing always ends after this one.
                e.HasMorePages = false;
            };
            return pd;
        }
    }
}
