/*
 * A Windows Forms window that hosts a LinedNoteBox in its note panel and routes the menu items and
 * toolbar buttons to that box for new, load, save-as, pen colour and eraser actions. It implements
 * IStatusDisplay by writing into the three status bar panels by index: 0 is the recognition
 * indicator, 1 the element counts and 2 the message. The constructor must run InitializeComponent
 * first, because the panels it fills and the status bar must already exist. Window moves are
 * passed on to the note box as offsets from the last recorded location. One preferences window is
 * built once and reused, and closing the form also closes the shared trace console.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilix.Ink;

using Scribbles.TraceUI;

namespace Scribbles.UI
{
    /// <summary>
    /// Scribbles user interface, contains the toolbar and input winodw of scribbles.
    /// </summary>
    public partial class ScribblesUI : Form, IStatusDisplay
    {
        private MainMenu mainMenu1;
        private MenuItem menuItem1;
        private MenuItem menuItem2;
        private MenuItem menuItem3;
        private MenuItem menuItem4;
        private MenuItem aboutScribbles;
        private MenuItem menuItem10;
        private MenuItem menuItem12;
        private StatusBar statusBar;
        private Button debugButton;
        private Label msgLabel;
        private MenuItem saveNote;
        private MenuItem saveNoteAs;
        private MenuItem loadNote;
        private StatusBarPanel statusBarPanelReco;
        private StatusBarPanel statusBarPanelStatus;
        private MenuItem newNote;
        private MenuItem menuItem14;
        private MenuItem menuItem15;
        private MenuItem showTrace;
        private MenuItem saveTestNote;
        private MenuItem menuItem11;
        private MenuItem loadTestNote;
        private MenuItem print;
        private MenuItem exit;

        private MenuItem copy;
        private MenuItem cut;
        private MenuItem paste;

        private Panel msgPanel;
        private Button greenPen;
        private Button prefButton;
        private Button loadNoteButton;
        private Button newNoteButton;
        private Button blackPen;
        private Button bluePen;
        private Panel toolPanel;
        private Panel swatchPanel;
        private Button eraseMode;
        private Panel notePanel;

        private MenuItem pageSetup;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Built once in the constructor around the note box, then hidden, moved and shown again on
        /// each Preferences request.
        /// </summary>
        private Perference perference;

        private StatusBarPanel statusBarPanelMessage;
        private MenuItem menuItem5;
        private MenuItem menuItem6;
        /// <summary>
        /// Created in the constructor after InitializeComponent, not by the designer code, so it is
        /// null until then.
        /// </summary>
        private LinedNoteBox noteBox;
        /// <summary>
        /// The window position seen at the previous Move event; each move is turned into an offset
        /// against it.
        /// </summary>
        private Point lastLocation;


        /// <summary>
        /// standard constructor
        /// </summary>
        public ScribblesUI()
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();            
            
            // Places the trace console 5 pixels to the right of the form's right edge, level with
            // its top; this runs after InitializeComponent so Right reflects the designed size.
            TraceConsole.SharedInstance.Location = new Point(this.Right + 5, this.Top);

            //add the note box and configure it to award the notePanel
            noteBox = new LinedNoteBox(this);
            // Fill docking makes the note box take the whole note panel, between the tool panel at
            // the top and the message panel and status bar at the bottom.
            noteBox.Dock = DockStyle.Fill;
            noteBox.ContextMenu = null;
            notePanel.Controls.Add(noteBox);
            // Hidden at start-up, so msgLabel text and the Test button are not visible even when
            // DisplayMessage sets the label.
            msgPanel.Hide();

            //add the perferences window
            Move += new EventHandler(ScribblesUI_Move);
            // Must follow the note box creation because the preferences window receives that box.
            perference = new Perference(noteBox);
        }//end constructor

        /// <summary>
        /// change the status bar values to the number of sentences and wordss recognized.
        /// </summary>
        /// <param name="paragraphCount">number of sentences recogized</param>
        /// <param name="lineCount">number of lines recogized</param>
        /// <param name="wordCount">number of words recogized</param>
        public void SetInkElementStatus(int paragraphCount, int lineCount, int wordCount)
        {
            // Index 1 is statusBarPanelStatus, given by the AddRange order; for example (2, 5, 17)
            // shows "Paragraphs: 2   Lines: 5   Words: 17".
            statusBar.Panels[1].Text = "Paragraphs: "+paragraphCount+"   Lines: "+lineCount+"   Words: "+wordCount;
        }//end SetInkElementStatus

        /// <summary>
        /// Sets the current status message on the statusbar
        /// </summary>
        /// <param name="message">the message to display</param>
        public void SetStatusMessage(string message)
        {
            // Index 2 is statusBarPanelMessage, the 150-pixel panel with no initial text.
            statusBar.Panels[2].Text = message;
        }

        /// <summary>
        /// displays a message to the user on the message panel
        /// </summary>
        /// <param name="msg">the message to display</param>
        public void DisplayMessage(string msg)
        {
            msgLabel.Text = msg;
        }//end displayMessage

        /// <summary>
        /// This methods tells the note box to load a new file
        /// </summary>
        /// <param name="file">The path to the file to load</param>
        public void LoadFile(string file)
        {
            // Same load path as the Load Note dialog, just without asking the user.
            noteBox.LoadNote(file);
        }

        private void testButtonClick(object sender, EventArgs e)
        {
            // Wired to the Test button; Refresh repaints the form and its children so the
            // rewrapped lines show at once.
            noteBox.ProcessLineWrap();
            this.Refresh();
        }//end testButtonClick

        private void saveNoteAs_Click(object sender, EventArgs e)
        {
            // No filter or default extension is set, so the note is saved under exactly the name
            // typed; Cancel leaves everything unchanged.
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();

            saveFileDialog1.Title = "Save Scribbles Note";

            if (saveFileDialog1.ShowDialog(this) == DialogResult.OK)
            {
                this.noteBox.SaveNote(saveFileDialog1.FileName);
            }
        }//end saveNote_Click

        private void loadNote_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Title = "Load Scribbles Note";

            if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
            {
                this.noteBox.LoadNote(openFileDialog1.FileName);
            }
        }//end loadNote_Click

        private void saveTestNote_Click(object sender, EventArgs e)
        {
            // A bare relative name, so it resolves against the current working directory;
            // loadTestNote_Click reads the same name back.
            this.noteBox.SaveNote("TestSave");
        }//end saveTestNote_Click

        private void loadTestNote_Click(object sender, EventArgs e)
        {
            this.noteBox.LoadNote("TestSave");
        }//end loadTestNote_Click

        private void newNote_Click(object sender, EventArgs e)
        {
            // Shared by the New Note menu item and the New Note toolbar button.
            this.noteBox.Clear();
        }//end newNote_Click

        private void showTrace_Click(object sender, System.EventArgs e)
        {
            if (TraceConsole.SharedInstance != null)
            {
                TraceConsole.SharedInstance.Show();
                TraceConsole.SharedInstance.BringToFront();
            }
        }//end showTrace_Click

        /// <summary>
        /// this method sets the Recognition status on the status bar
        /// </summary>
        /// <param name="status">recognition status or start(true) or stop(false)</param>
        public void SetInkElementRecoStatus(bool status)
        {
            // Any exception from the panel access is swallowed, leaving the indicator unchanged.
            try
            {
                // Panel 0 is owner-drawn, so this text is never drawn itself; statusBar_DrawItem
                // reads it to choose the fill colour.
                statusBar.Panels[0].Text = (status ? "Started" : "Stopped");
            }
            catch
            {

            }
        }//end SetInkElementRecoStatus

        private void statusBar_DrawItem(object sender, StatusBarDrawItemEventArgs e)
        {
            // Only the exact text "Started" paints green; "Stopped" or any other text paints red.
            // Only the owner-draw panel raises this event.
            if (e.Panel.Text.Equals("Started"))
            {
                e.Graphics.FillRectangle(Brushes.Green, e.Bounds);
            }//end if
            else
            {
                e.Graphics.FillRectangle(Brushes.Red, e.Bounds);
            }//end else
        }//end statusBar_DrawItem

        private void ScribblesUI_Closed(object sender, System.EventArgs e)
        {
            // The console is a separate window, so it stays open after this form closes unless it
            // is closed here.
            if (TraceConsole.SharedInstance != null)
            {
                TraceConsole.SharedInstance.Close();
            }//end if
        }//end ScribblesUI_Closed

        /// <summary>
        /// standard dispose method
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }//end if
            }//end if
            base.Dispose( disposing );
        }//end Dispose

        /// <summary>
        /// this method creates the components of the UI
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ScribblesUI));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.newNote = new System.Windows.Forms.MenuItem();
            this.menuItem14 = new System.Windows.Forms.MenuItem();
            this.loadNote = new System.Windows.Forms.MenuItem();
            this.saveNoteAs = new System.Windows.Forms.MenuItem();
            this.menuItem11 = new System.Windows.Forms.MenuItem();
            this.loadTestNote = new System.Windows.Forms.MenuItem();
            this.saveTestNote = new System.Windows.Forms.MenuItem();
            this.saveNote = new System.Windows.Forms.MenuItem();
            this.pageSetup = new System.Windows.Forms.MenuItem();
            this.print = new System.Windows.Forms.MenuItem();
            this.menuItem12 = new System.Windows.Forms.MenuItem();
            this.exit = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.copy = new System.Windows.Forms.MenuItem();
            this.cut = new System.Windows.Forms.MenuItem();
            this.paste = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.showTrace = new System.Windows.Forms.MenuItem();
            this.menuItem15 = new System.Windows.Forms.MenuItem();
            this.menuItem10 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.aboutScribbles = new System.Windows.Forms.MenuItem();
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.statusBarPanelReco = new System.Windows.Forms.StatusBarPanel();
            this.statusBarPanelStatus = new System.Windows.Forms.StatusBarPanel();
            this.statusBarPanelMessage = new System.Windows.Forms.StatusBarPanel();
            this.debugButton = new System.Windows.Forms.Button();
            this.msgPanel = new System.Windows.Forms.Panel();
            this.msgLabel = new System.Windows.Forms.Label();
            this.toolPanel = new System.Windows.Forms.Panel();
            this.swatchPanel = new System.Windows.Forms.Panel();
            this.bluePen = new System.Windows.Forms.Button();
            this.greenPen = new System.Windows.Forms.Button();
            this.blackPen = new System.Windows.Forms.Button();
            this.eraseMode = new System.Windows.Forms.Button();
            this.prefButton = new System.Windows.Forms.Button();
            this.loadNoteButton = new System.Windows.Forms.Button();
            this.newNoteButton = new System.Windows.Forms.Button();
            this.notePanel = new System.Windows.Forms.Panel();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelReco)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelMessage)).BeginInit();
            this.msgPanel.SuspendLayout();
            this.toolPanel.SuspendLayout();
            this.swatchPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.menuItem2,
            this.menuItem3,
            this.menuItem4});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.newNote,
            this.menuItem14,
            this.loadNote,
            this.saveNoteAs,
            this.menuItem11,
            this.loadTestNote,
            this.saveTestNote,
            this.saveNote,
            this.pageSetup,
            this.print,
            this.menuItem12,
            this.exit});
            this.menuItem1.Text = "&File";
            // 
            // newNote
            // 
            this.newNote.Index = 0;
            this.newNote.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
            this.newNote.Text = "&New Note";
            this.newNote.Click += new System.EventHandler(newNote_Click);
            // 
            // menuItem14
            // 
            this.menuItem14.Index = 1;
            this.menuItem14.Text = "-";
            // 
            // loadNote
            // 
            this.loadNote.Index = 2;
            this.loadNote.Shortcut = System.Windows.Forms.Shortcut.CtrlL;
            this.loadNote.Text = "&Load Note";
            this.loadNote.Click += new System.EventHandler(this.loadNote_Click);
            // 
            // saveNoteAs
            // 
            this.saveNoteAs.Index = 3;
            this.saveNoteAs.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftS;
            this.saveNoteAs.Text = "&Save Note As...";
            this.saveNoteAs.Click += new System.EventHandler(this.saveNoteAs_Click);
            // 
            // menuItem11
            // 
            this.menuItem11.Index = 4;
            this.menuItem11.Text = "-";
            this.menuItem11.Visible = false;
            // 
            // loadTestNote
            // 
            this.loadTestNote.Index = 5;
            this.loadTestNote.Shortcut = System.Windows.Forms.Shortcut.F1;
            this.loadTestNote.Text = "Load Test Note";
            this.loadTestNote.Visible = false;
            this.loadTestNote.Click += new System.EventHandler(this.loadTestNote_Click);
            // 
            // saveTestNote
            // 
            this.saveTestNote.Index = 6;
            this.saveTestNote.Shortcut = System.Windows.Forms.Shortcut.F2;
            this.saveTestNote.Text = "Save Test Note";
            this.saveTestNote.Visible = false;
            this.saveTestNote.Click += new System.EventHandler(this.saveTestNote_Click);
            // 
            // saveNote
            // 
            this.saveNote.Index = 7;
            this.saveNote.Text = "-";
            this.saveNote.Visible = false;
            // 
            // pageSetup
            // 
            this.pageSetup.Index = 8;
            this.pageSetup.Text = "Page Setup";
            this.pageSetup.Visible = false;
            // 
            // print
            // 
            this.print.Index = 9;
            this.print.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
            this.print.Text = "&Print";
            this.print.Visible = false;
            // 
            // menuItem12
            // 
            this.menuItem12.Index = 10;
            this.menuItem12.Text = "-";
            // 
            // exit
            // 
            this.exit.Index = 11;
            this.exit.Text = "E&xit";
            this.exit.Click += new System.EventHandler(this.exit_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 1;
            this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.copy,
            this.cut,
            this.paste});
            this.menuItem2.Text = "&Edit";
            // 
            // copy
            // 
            this.copy.Enabled = false;
            this.copy.Index = 0;
            this.copy.Text = "Copy";
            // 
            // cut
            // 
            this.cut.Enabled = false;
            this.cut.Index = 1;
            this.cut.Text = "Cut";
            // 
            // paste
            // 
            this.paste.Enabled = false;
            this.paste.Index = 2;
            this.paste.Text = "Paste";
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 2;
            this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.showTrace,
            this.menuItem15,
            this.menuItem10});
            this.menuItem3.Text = "&Options";
            // 
            // showTrace
            // 
            this.showTrace.Index = 0;
            this.showTrace.Text = "Show &Trace Console";
            this.showTrace.Click += new System.EventHandler(this.showTrace_Click);
            // 
            // menuItem15
            // 
            this.menuItem15.Index = 1;
            this.menuItem15.Text = "-";
            // 
            // menuItem10
            // 
            this.menuItem10.Index = 2;
            this.menuItem10.Text = "Preferences";
            this.menuItem10.Click += new System.EventHandler(this.menuItem10_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 3;
            this.menuItem4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem5,
            this.menuItem6,
            this.aboutScribbles});
            this.menuItem4.Text = "&Help";
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 0;
            this.menuItem5.Text = "Scribbles Help";
            this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
            // 
            // aboutScribbles
            // 
            this.aboutScribbles.Index = 2;
            this.aboutScribbles.Text = "&About Scribbles";
            this.aboutScribbles.Click += new System.EventHandler(this.aboutScribbles_Click);
            // 
            // statusBar
            // 
            this.statusBar.Location = new System.Drawing.Point(0, 683);
            this.statusBar.Name = "statusBar";
            this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.statusBarPanelReco,
            this.statusBarPanelStatus,
            this.statusBarPanelMessage});
            this.statusBar.ShowPanels = true;
            this.statusBar.Size = new System.Drawing.Size(632, 22);
            this.statusBar.TabIndex = 0;
            this.statusBar.DrawItem += new System.Windows.Forms.StatusBarDrawItemEventHandler(this.statusBar_DrawItem);
            // 
            // statusBarPanelReco
            // 
            this.statusBarPanelReco.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
            this.statusBarPanelReco.Style = System.Windows.Forms.StatusBarPanelStyle.OwnerDraw;
            this.statusBarPanelReco.Text = "Started";
            this.statusBarPanelReco.Width = 20;
            // 
            // statusBarPanelStatus
            // 
            this.statusBarPanelStatus.Text = "Status";
            this.statusBarPanelStatus.Width = 225;
            // 
            // statusBarPanelMessage
            // 
            this.statusBarPanelMessage.Width = 150;
            // 
            // debugButton
            // 
            this.debugButton.BackColor = System.Drawing.Color.DarkOrange;
            this.debugButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.debugButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.debugButton.Location = new System.Drawing.Point(574, 0);
            this.debugButton.Name = "debugButton";
            this.debugButton.Size = new System.Drawing.Size(56, 30);
            this.debugButton.TabIndex = 1;
            this.debugButton.Text = "&Test";
            this.debugButton.Click += new System.EventHandler(this.testButtonClick);
            // 
            // msgPanel
            // 
            this.msgPanel.BackColor = System.Drawing.Color.WhiteSmoke;
            this.msgPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.msgPanel.Controls.Add(this.debugButton);
            this.msgPanel.Controls.Add(this.msgLabel);
            this.msgPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.msgPanel.Location = new System.Drawing.Point(0, 651);
            this.msgPanel.Name = "msgPanel";
            this.msgPanel.Size = new System.Drawing.Size(632, 32);
            this.msgPanel.TabIndex = 2;
            // 
            // msgLabel
            // 
            this.msgLabel.ForeColor = System.Drawing.Color.Red;
            this.msgLabel.Location = new System.Drawing.Point(8, 8);
            this.msgLabel.Name = "msgLabel";
            this.msgLabel.Size = new System.Drawing.Size(456, 23);
            this.msgLabel.TabIndex = 2;
            this.msgLabel.Text = "Message";
            // 
            // toolPanel
            // 
            this.toolPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.toolPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("toolPanel.BackgroundImage")));
            this.toolPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.toolPanel.Controls.Add(this.swatchPanel);
            this.toolPanel.Controls.Add(this.prefButton);
            this.toolPanel.Controls.Add(this.loadNoteButton);
            this.toolPanel.Controls.Add(this.newNoteButton);
            this.toolPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolPanel.Location = new System.Drawing.Point(0, 0);
            this.toolPanel.Name = "toolPanel";
            this.toolPanel.Size = new System.Drawing.Size(632, 40);
            this.toolPanel.TabIndex = 0;
            // 
            // swatchPanel
            // 
            this.swatchPanel.BackColor = System.Drawing.Color.LightSteelBlue;
            this.swatchPanel.Controls.Add(this.bluePen);
            this.swatchPanel.Controls.Add(this.greenPen);
            this.swatchPanel.Controls.Add(this.blackPen);
            this.swatchPanel.Controls.Add(this.eraseMode);
            this.swatchPanel.Location = new System.Drawing.Point(296, 4);
            this.swatchPanel.Name = "swatchPanel";
            this.swatchPanel.Size = new System.Drawing.Size(192, 32);
            this.swatchPanel.TabIndex = 7;
            // 
            // bluePen
            // 
            this.bluePen.BackColor = System.Drawing.Color.Blue;
            this.bluePen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bluePen.Location = new System.Drawing.Point(32, 4);
            this.bluePen.Name = "bluePen";
            this.bluePen.Size = new System.Drawing.Size(24, 24);
            this.bluePen.TabIndex = 0;
            this.bluePen.Click += new System.EventHandler(this.bluePen_Click);
            // 
            // greenPen
            // 
            this.greenPen.BackColor = System.Drawing.Color.GreenYellow;
            this.greenPen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.greenPen.Location = new System.Drawing.Point(60, 4);
            this.greenPen.Name = "greenPen";
            this.greenPen.Size = new System.Drawing.Size(24, 24);
            this.greenPen.TabIndex = 2;
            this.greenPen.Click += new System.EventHandler(this.greenPen_Click);
            // 
            // blackPen
            // 
            this.blackPen.BackColor = System.Drawing.Color.Black;
            this.blackPen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.blackPen.Location = new System.Drawing.Point(4, 4);
            this.blackPen.Name = "blackPen";
            this.blackPen.Size = new System.Drawing.Size(24, 24);
            this.blackPen.TabIndex = 1;
            this.blackPen.Click += new System.EventHandler(this.blackPen_Click);
            // 
            // eraseMode
            // 
            this.eraseMode.BackColor = System.Drawing.Color.LightSteelBlue;
            this.eraseMode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.eraseMode.Location = new System.Drawing.Point(104, 4);
            this.eraseMode.Name = "eraseMode";
            this.eraseMode.Size = new System.Drawing.Size(80, 24);
            this.eraseMode.TabIndex = 0;
            this.eraseMode.Text = "Eraser";
            this.eraseMode.Click += new System.EventHandler(this.eraseMode_Click);
            // 
            // prefButton
            // 
            this.prefButton.BackColor = System.Drawing.Color.LightSteelBlue;
            this.prefButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.prefButton.Image = ((System.Drawing.Image)(resources.GetObject("prefButton.Image")));
            this.prefButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.prefButton.Location = new System.Drawing.Point(192, 8);
            this.prefButton.Name = "prefButton";
            this.prefButton.Size = new System.Drawing.Size(96, 24);
            this.prefButton.TabIndex = 6;
            this.prefButton.Text = "Preferences";
            this.prefButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.prefButton.Click += new System.EventHandler(this.prefButton_Click);
            // 
            // loadNoteButton
            // 
            this.loadNoteButton.BackColor = System.Drawing.Color.LightSteelBlue;
            this.loadNoteButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.loadNoteButton.Image = ((System.Drawing.Image)(resources.GetObject("loadNoteButton.Image")));
            this.loadNoteButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.loadNoteButton.Location = new System.Drawing.Point(96, 8);
            this.loadNoteButton.Name = "loadNoteButton";
            this.loadNoteButton.Size = new System.Drawing.Size(88, 24);
            this.loadNoteButton.TabIndex = 5;
            this.loadNoteButton.Text = "Load Note";
            this.loadNoteButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.loadNoteButton.Click += new System.EventHandler(this.loadNote_Click);
            // 
            // newNoteButton
            // 
            this.newNoteButton.BackColor = System.Drawing.Color.LightSteelBlue;
            this.newNoteButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.newNoteButton.Image = ((System.Drawing.Image)(resources.GetObject("newNoteButton.Image")));
            this.newNoteButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.newNoteButton.Location = new System.Drawing.Point(8, 8);
            this.newNoteButton.Name = "newNoteButton";
            this.newNoteButton.Size = new System.Drawing.Size(80, 24);
            this.newNoteButton.TabIndex = 4;
            this.newNoteButton.Text = "New Note";
            this.newNoteButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.newNoteButton.Click += new System.EventHandler(this.newNote_Click);
            // 
            // notePanel
            // 
            this.notePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.notePanel.Location = new System.Drawing.Point(0, 40);
            this.notePanel.Name = "notePanel";
            this.notePanel.Size = new System.Drawing.Size(632, 611);
            this.notePanel.TabIndex = 3;
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 1;
            this.menuItem6.Text = "-";
            // 
            // ScribblesUI
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(632, 705);
            this.Controls.Add(this.notePanel);
            this.Controls.Add(this.toolPanel);
            this.Controls.Add(this.msgPanel);
            this.Controls.Add(this.statusBar);
            this.Menu = this.mainMenu1;
            this.Name = "ScribblesUI";
            this.Text = "Scribbles - Winter 2005";
            this.Move += new System.EventHandler(this.ScribblesUI_Move);
            this.Closed += new System.EventHandler(this.ScribblesUI_Closed);
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelReco)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelMessage)).EndInit();
            this.msgPanel.ResumeLayout(false);
            this.toolPanel.ResumeLayout(false);
            this.swatchPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }//end InitializeComponent

        private void exit_Click(object sender, System.EventArgs e)
        {
            this.Close();
            // Close raises Closed first, which closes the trace console, before the message loop
            // is ended.
            System.Windows.Forms.Application.Exit();
        }//end exit_Click

        private void aboutScribbles_Click(object sender, System.EventArgs e)
        {
            Splash aboutBox = new Splash();
            aboutBox.ShowDialog();
            // ShowDialog does not dispose the form when it closes, so it is disposed here after
            // the modal dialog returns.
            aboutBox.Dispose();
        }//end aboutScribbles_Click

        private void blackPen_Click(object sender, System.EventArgs e)
        {
            this.noteBox.SetPenColor(System.Drawing.Color.Black);
        }//end blackPen_Click

        private void bluePen_Click(object sender, System.EventArgs e)
        {
            // The blue swatch draws in Navy, a darker shade than the button's Blue background.
            this.noteBox.SetPenColor(System.Drawing.Color.Navy);
        }//end bluePen_Click

        private void greenPen_Click(object sender, System.EventArgs e)
        {
            // The swatch background is GreenYellow, but the ink colour is plain Green.
            this.noteBox.SetPenColor(System.Drawing.Color.Green);
        }//end greenPen_Click

        private void eraseMode_Click(object sender, System.EventArgs e)
        {
            // Toggles the mode, and the button colour tracks it: pink while erasing, back to steel
            // blue when drawing.
            if (noteBox.IsEraserEnabled)
            {
                eraseMode.BackColor = Color.LightSteelBlue;
                noteBox.SetEraserMode(false);               
            }//end if
            else
            {
                eraseMode.BackColor = Color.LightPink;
                noteBox.SetEraserMode(true);
            }//end else
        }//end eraseMode_Click

        private void prefButton_Click(object sender, System.EventArgs e)
        {
            //hide the window if it is up
            perference.Hide();

            //tell us where to pop up the window
            Point location = this.Location;
            // The window opens at the form's top-left corner; hiding first means a window that is
            // already open is moved and shown again rather than left where it was.
            perference.Location = location;

            // Settings are reloaded before every Show, so the window starts from the stored values
            // each time it opens.
            perference.loadSettings();

            //show the configuration window
            perference.Show();
        }

        private void ScribblesUI_Move(object sender, System.EventArgs e)
        {
            // An open floating ink box follows the window by as much as it moved.
            noteBox.OnParentMove(Left - lastLocation.X, Top - lastLocation.Y);
            // Stores the new position for the next delta; moving from (100, 50) to (130, 40)
            // passes (30, -10) above.
            lastLocation = Location;
        }

        private void menuItem10_Click(object sender, System.EventArgs e)
        {
            // The Options menu Preferences item follows the same path as the toolbar button.
            prefButton_Click(sender, e);
        }

        private void menuItem5_Click(object sender, System.EventArgs e)
        {
            // This relative path is resolved against the current working directory, not the
            // executable's folder; Path.Combine puts in the folder separator of the system.
            string helpFile = System.IO.Path.Combine("help", "scribbles.hlp");

            if (System.IO.File.Exists(helpFile))
            {
                // Opens the file with the Windows Forms help system, owned by this form.
                System.Windows.Forms.Help.ShowHelp(this, helpFile);
            }
            else
            {
                // Shown as a modal stop box when the relative path does not exist from the working
                // directory.
                System.Windows.Forms.MessageBox.Show("Help file not found", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }
    }//end class ScribblesUI
}//end namespace Scribbles.UI
