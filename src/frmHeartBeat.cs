/*
 * Windows Forms front end for a periodic ping watchdog: the user enters an address, an interval in
 * minutes and a program to run, and a form timer calls Heartbeat.Ping each interval, which starts
 * that program when the ping fails. The shared _heartbeat settings object is loaded from disk in
 * the constructor, copied to or from the controls by DoDataExchange, and saved when the form
 * closes. Start and Stop switch the timer and call Toggle, which locks or unlocks the inputs and
 * keeps the tray menu, icon and title in step. Minimizing hides the form behind a tray icon, and
 * every log line is mirrored into a collapsible statistics pane.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DravoNor.Heartbeat {
	public class frmHeartBeat : Form {
		/// <summary>
		/// Settings shared with the ping logic; once the constructor's Deserialize has run it is
		/// never null.
		/// </summary>
		private Heartbeat _heartbeat;
		/// <summary>
		/// Tracks whether the statistics pane is expanded; it starts false to match the constructor
		/// collapsing the pane.
		/// </summary>
		private bool statisticsVisible;
		private Timer timer1;
		private IContainer components;
		private ContextMenu contextMenu1;
		private OpenFileDialog openFileDialog1;
		private NotifyIcon notifyIcon1;
		private SplitContainer splitContainer1;
		private Button btnMinimize;
		private MaskedTextBox txtTime;
		private Button btnExit;
		private Button btnStop;
		private Label label1;
		private Button btnBrowse;
		private TextBox txtAddress;
		private Button btnStart;
		private Label label2;
		private TextBox txtApp;
		private Label label3;
		private Label label4;
		private TextBox txtStatistics;
		private CheckBox checkBoxMinimized;
		private CheckBox checkBoxAutostart;
		private Label label5;

		protected override void Dispose(bool disposing) {
			// The tray icon is disposed on every call, before and regardless of the disposing
			// check.
			notifyIcon1.Dispose();
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			components = new Container();
			timer1 = new Timer(components);
			contextMenu1 = new ContextMenu();
			openFileDialog1 = new OpenFileDialog();
			notifyIcon1 = new NotifyIcon(components);
			splitContainer1 = new SplitContainer();
			btnMinimize = new Button();
			txtTime = new MaskedTextBox();
			btnExit = new Button();
			btnStop = new Button();
			label1 = new Label();
			btnBrowse = new Button();
			txtAddress = new TextBox();
			btnStart = new Button();
			label2 = new Label();
			txtApp = new TextBox();
			label3 = new Label();
			label4 = new Label();
			txtStatistics = new TextBox();
			label5 = new Label();
			checkBoxAutostart = new CheckBox();
			checkBoxMinimized = new CheckBox();
			splitContainer1.Panel1.SuspendLayout();
			splitContainer1.Panel2.SuspendLayout();
			splitContainer1.SuspendLayout();
			SuspendLayout();
			// 
			// openFileDialog1
			// 
			openFileDialog1.FileName = "openFileDialog1";
			// 
			// notifyIcon1
			// 
			notifyIcon1.Text = "notifyIcon1";
			notifyIcon1.Visible = true;
			// 
			// splitContainer1
			// 
			splitContainer1.BackColor = Color.Transparent;
			splitContainer1.Dock = DockStyle.Fill;
			splitContainer1.FixedPanel = FixedPanel.Panel2;
			splitContainer1.Location = new Point(0, 0);
			splitContainer1.Name = "splitContainer1";
			splitContainer1.Orientation = Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			splitContainer1.Panel1.Controls.Add(checkBoxMinimized);
			splitContainer1.Panel1.Controls.Add(checkBoxAutostart);
			splitContainer1.Panel1.Controls.Add(label5);
			splitContainer1.Panel1.Controls.Add(btnMinimize);
			splitContainer1.Panel1.Controls.Add(txtTime);
			splitContainer1.Panel1.Controls.Add(btnExit);
			splitContainer1.Panel1.Controls.Add(btnStop);
			splitContainer1.Panel1.Controls.Add(label1);
			splitContainer1.Panel1.Controls.Add(btnBrowse);
			splitContainer1.Panel1.Controls.Add(txtAddress);
			splitContainer1.Panel1.Controls.Add(btnStart);
			splitContainer1.Panel1.Controls.Add(label2);
			splitContainer1.Panel1.Controls.Add(txtApp);
			splitContainer1.Panel1.Controls.Add(label3);
			splitContainer1.Panel1.Controls.Add(label4);
			// 
			// splitContainer1.Panel2
			// 
			splitContainer1.Panel2.BackColor = Color.Transparent;
			splitContainer1.Panel2.Controls.Add(txtStatistics);
			splitContainer1.Size = new Size(321, 308);
			splitContainer1.SplitterDistance = 156;
			splitContainer1.TabIndex = 20;
			splitContainer1.TabStop = false;
			// 
			// btnMinimize
			// 
			btnMinimize.Font = new Font("Webdings", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(2)));
			btnMinimize.Location = new Point(297, 2);
			btnMinimize.Name = "btnMinimize";
			btnMinimize.Size = new Size(23, 20);
			btnMinimize.TabIndex = 31;
			btnMinimize.Tag = "Show/Hide statistics pane";
			btnMinimize.Text = "5";
			btnMinimize.UseVisualStyleBackColor = true;
			btnMinimize.Click += new EventHandler(btnMinimize_Click);
			// 
			// txtTime
			// 
			txtTime.HidePromptOnLeave = true;
			txtTime.Location = new Point(88, 40);
			txtTime.Mask = "000";
			txtTime.Name = "txtTime";
			txtTime.RejectInputOnFirstFailure = true;
			txtTime.Size = new Size(47, 20);
			txtTime.TabIndex = 23;
			// 
			// btnExit
			// 
			btnExit.BackColor = SystemColors.ControlLight;
			btnExit.FlatStyle = FlatStyle.Flat;
			btnExit.Location = new Point(213, 126);
			btnExit.Name = "btnExit";
			btnExit.Size = new Size(75, 23);
			btnExit.TabIndex = 30;
			btnExit.Tag = "Exit";
			btnExit.Text = "Exit";
			btnExit.UseVisualStyleBackColor = false;
			btnExit.Click += new EventHandler(btnExit_Click);
			// 
			// btnStop
			// 
			btnStop.BackColor = SystemColors.ControlLight;
			btnStop.Enabled = false;
			btnStop.FlatStyle = FlatStyle.Flat;
			btnStop.Location = new Point(119, 126);
			btnStop.Name = "btnStop";
			btnStop.Size = new Size(75, 23);
			btnStop.TabIndex = 29;
			btnStop.Tag = "Stop pinging";
			btnStop.Text = "Stop";
			btnStop.UseVisualStyleBackColor = false;
			btnStop.Click += new EventHandler(btnStop_Click);
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.BackColor = Color.Transparent;
			label1.Location = new Point(3, 14);
			label1.Name = "label1";
			label1.Size = new Size(83, 13);
			label1.TabIndex = 20;
			label1.Text = "1. Ping address:";
			// 
			// btnBrowse
			// 
			btnBrowse.BackColor = SystemColors.ControlLight;
			btnBrowse.FlatStyle = FlatStyle.System;
			btnBrowse.Location = new Point(260, 69);
			btnBrowse.Name = "btnBrowse";
			btnBrowse.Size = new Size(52, 20);
			btnBrowse.TabIndex = 26;
			btnBrowse.Tag = "Browse for application";
			btnBrowse.Text = "Browse...";
			btnBrowse.UseVisualStyleBackColor = false;
			btnBrowse.Click += new EventHandler(btnBrowse_Click);
			// 
			// txtAddress
			// 
			txtAddress.Location = new Point(88, 10);
			txtAddress.Name = "txtAddress";
			txtAddress.Size = new Size(168, 20);
			txtAddress.TabIndex = 21;
			// 
			// btnStart
			// 
			btnStart.BackColor = SystemColors.ControlLight;
			btnStart.FlatStyle = FlatStyle.Flat;
			btnStart.Location = new Point(27, 126);
			btnStart.Name = "btnStart";
			btnStart.Size = new Size(75, 23);
			btnStart.TabIndex = 27;
			btnStart.Tag = "Start pinging";
			btnStart.Text = "Start";
			btnStart.UseVisualStyleBackColor = false;
			btnStart.Click += new EventHandler(btnStart_Click);
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.BackColor = Color.Transparent;
			label2.Location = new Point(3, 43);
			label2.Name = "label2";
			label2.Size = new Size(46, 13);
			label2.TabIndex = 22;
			label2.Text = "2. Every";
			// 
			// txtApp
			// 
			txtApp.Location = new Point(88, 69);
			txtApp.Name = "txtApp";
			txtApp.Size = new Size(168, 20);
			txtApp.TabIndex = 24;
			// 
			// label3
			// 
			label3.AutoSize = true;
			label3.BackColor = Color.Transparent;
			label3.Location = new Point(141, 43);
			label3.Name = "label3";
			label3.Size = new Size(150, 13);
			label3.TabIndex = 25;
			label3.Text = "minutes, and if you can\'t get it,";
			// 
			// label4
			// 
			label4.AutoSize = true;
			label4.BackColor = Color.Transparent;
			label4.Location = new Point(3, 71);
			label4.Name = "label4";
			label4.Size = new Size(61, 13);
			label4.TabIndex = 28;
			label4.Text = "3. Execute:";
			// 
			// txtStatistics
			// 
			txtStatistics.BackColor = SystemColors.Window;
			txtStatistics.BorderStyle = BorderStyle.None;
			txtStatistics.Location = new Point(3, 3);
			txtStatistics.Multiline = true;
			txtStatistics.Name = "txtStatistics";
			txtStatistics.ScrollBars = ScrollBars.Both;
			txtStatistics.Size = new Size(314, 133);
			txtStatistics.TabIndex = 1;
			txtStatistics.WordWrap = false;
			// 
			// label5
			// 
			label5.AutoSize = true;
			label5.BackColor = Color.Transparent;
			label5.Location = new Point(3, 97);
			label5.Name = "label5";
			label5.Size = new Size(60, 13);
			label5.TabIndex = 32;
			label5.Text = "4. Settings:";
			// 
			// checkBoxAutostart
			// 
			checkBoxAutostart.AutoSize = true;
			checkBoxAutostart.Location = new Point(88, 96);
			checkBoxAutostart.Name = "checkBoxAutostart";
			checkBoxAutostart.Size = new Size(68, 17);
			checkBoxAutostart.TabIndex = 33;
			checkBoxAutostart.Text = "Autostart";
			checkBoxAutostart.UseVisualStyleBackColor = true;
			checkBoxAutostart.CheckedChanged += new EventHandler(checkBoxAutostart_CheckedChanged);
			// 
			// checkBoxMinimized
			// 
			checkBoxMinimized.AutoSize = true;
			checkBoxMinimized.Enabled = false;
			checkBoxMinimized.Location = new Point(163, 96);
			checkBoxMinimized.Name = "checkBoxMinimized";
			checkBoxMinimized.Size = new Size(96, 17);
			checkBoxMinimized.TabIndex = 34;
			checkBoxMinimized.Text = "Start minimized";
			checkBoxMinimized.UseVisualStyleBackColor = true;
			// 
			// frmHeartBeat
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = SystemColors.Window;
			ClientSize = new Size(321, 308);
			Controls.Add(splitContainer1);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			Name = "frmHeartBeat";
			Text = "Heart Beat - by Sample Author";
			splitContainer1.Panel1.ResumeLayout(false);
			splitContainer1.Panel1.PerformLayout();
			splitContainer1.Panel2.ResumeLayout(false);
			splitContainer1.Panel2.PerformLayout();
			splitContainer1.ResumeLayout(false);
			ResumeLayout(false);
		}
		#endregion

		#region Constructor

		public frmHeartBeat() {
			InitializeComponent();
			// Shrinks the form by the pane's height before collapsing it, so the form opens
			// showing only the input panel.
			Height -= splitContainer1.Panel2.Height;
			splitContainer1.Panel2Collapsed = true;
			Text = "Heart Beat - by Sample Author";
			PositionForm();
			// Hooking up events on the form and its controls - a little clumsy, but more efficient.
			Load += new EventHandler(frmHeartBeat_Load);
			FormClosing += new FormClosingEventHandler(frmHeartBeat_Unload);
            Resize += new EventHandler(frmHeartBeat_Resize);
			notifyIcon1.DoubleClick += new EventHandler(notifyIcon1_DoubleClick);
			timer1.Tick += new EventHandler(timer1_Tick);
			splitContainer1.Paint += new PaintEventHandler(OnPaint);
			// AddLine raises LineAdded directly, so this subscription has to come before the first
			// AddLine call below, which happens in Deserialize.
			Log.Instance.LineAdded += Log_LineAdded;
			// Initializing variables
			BuildContextMenu();
			Icon = Icons.App;
			notifyIcon1.Visible = false;
			notifyIcon1.ContextMenu = contextMenu1;
			// Must run before the AutoStart check, which reads _heartbeat.
			Deserialize();
			if(_heartbeat.AutoStart) {
				Log.Instance.AddLine("Autostarting");
				Start();
			}
		}

		#endregion

		#region Private utility functions

		/// <summary>
		/// Adding items to the context menu
		/// </summary>
		private void BuildContextMenu() {
			// Toggle enables these items by index, with 1 as Stop and 2 as Start, so reordering
			// these adds needs the same change there.
			contextMenu1.MenuItems.Add("&Restore", new EventHandler(notifyIcon1_DoubleClick));
			contextMenu1.MenuItems.Add("S&top", new EventHandler(btnStop_Click));
			contextMenu1.MenuItems.Add("&Start", new EventHandler(btnStart_Click));
			contextMenu1.MenuItems.Add("-");
			contextMenu1.MenuItems.Add("E&xit", new EventHandler(btnExit_Click));
			// Stop starts disabled because nothing is running yet.
			contextMenu1.MenuItems[1].Enabled = false;
		}

		/// <summary>
		/// Reads the serialized settings file
		/// </summary>
		private void Deserialize() {
			try {
				Log.Instance.AddLine("Loading Settings");
				// Program.Deserialize throws on a missing or unreadable file; the catch logs it
				// and the finally supplies default settings, leaving the controls as the designer
				// set them.
				_heartbeat = Program.Deserialize();
				if(_heartbeat != null) {
					DoDataExchange( true );
				}
			} catch(Exception ex) {
				Log.Instance.AddLine("Starting with no settings: " + ex.Message);
			} finally {
				if(_heartbeat == null) {
					_heartbeat = new Heartbeat();
				}
			}
		}

		/// <summary>
		/// Positions the form in the right side of the screen above the taskbar (assuming taskbar is on the bottom)
		/// </summary>
		private void PositionForm() {
			// Uses only the working area's width and height, so the form lands at its bottom-right
			// corner when that area starts at 0,0; for a 1920x1040 area and a 330x200 form the
			// location is (1590, 840).
			int w, h;
			Rectangle workingRectangle = Screen.GetWorkingArea( this );
			w = workingRectangle.Width;
			h = Screen.GetWorkingArea( this ).Height;
			Location = new Point( w - Width, h - Height );
		}

		/// <summary>
		/// Starts the clock and disables the different controls
		/// </summary>
		private void Start() {
			int minutes = 0;
			try {
				// An empty or non-numeric field throws FormatException and leaves minutes at 0,
				// which the range check below then rejects, so Start returns without running.
				minutes = int.Parse( txtTime.Text );
			} catch(FormatException ex) {
				Log.Instance.AddLine("Format exception in Minutes field: " + ex.Message);
				MessageBox.Show( "Minutes must be a number between 1 and 999" );
			}
			if(txtAddress.Text.Length == 0) {
				MessageBox.Show( "Target Address/IP missing" );
				return;
			}
			if(txtApp.Text.Length == 0) {
				MessageBox.Show( "Target Application missing" );
				return;
			}
			if(minutes < 1 || minutes > 999) {
				MessageBox.Show("Minutes must be a number between 1 and 999");
				return;
			}
			// Reached only with validated input, so the int.Parse inside DoDataExchange cannot
			// fail here.
			DoDataExchange( false );
			// Converts minutes to milliseconds: 5 gives 300000, and the maximum 999 gives
			// 59940000, well inside int range.
			timer1.Interval = minutes * 60 * 1000;
			timer1.Enabled = true;
			Toggle( true );
			if(_heartbeat.StartMinimized) {
				Log.Instance.AddLine("Starting in minimized mode");
				WindowState = FormWindowState.Minimized;
			}
		}

		/// <summary>
		/// Stops the clock and disables the different controls
		/// </summary>
		private void Stop() {
			timer1.Enabled = false;
			Toggle(false);
		}

		/// <summary>
		/// Toggles the availability of the different controls and sets the starting mode.
		/// </summary>
		/// <param name="start">if set to <c>true</c> then start ping work; if <c>false</c> put Heart Beat in a stopped state</param>
		private void Toggle(bool start) {
			// While running, every input-panel control is disabled except the minimize, exit and
			// stop buttons; stopping unlocks them again and disables Stop.
			foreach(Control c in splitContainer1.Panel1.Controls) {
				switch(c.Name) {
					case "btnMinimize":
						c.Enabled = true;
						break;
					case "btnExit":
						c.Enabled = true;
						break;
					case "btnStop":
						c.Enabled = start;
						break;
					case "checkBoxMinimized":
						// The start-minimized box is editable only while stopped and with
						// autostart checked, matching checkBoxAutostart_CheckedChanged.
						c.Enabled = !start && checkBoxAutostart.Checked;
						break;
					default:
						c.Enabled = !start;
						break;
				}
			}
			contextMenu1.MenuItems[1].Enabled = start;
			contextMenu1.MenuItems[2].Enabled = !start;
			Icon = start ? Icons.Start : Icons.Stop;
			Text = start ? "Pinging " + _heartbeat.Address : "Heart Beat - by Sample Author";
			// The tray icon copies the form's icon and title, so the tray tooltip shows the
			// address being pinged. A tooltip holds at most 63 characters, so a longer title is cut.
			notifyIcon1.Icon = Icon;
			notifyIcon1.Text = Text.Length > 63 ? Text.Substring(0, 63) : Text;
		}

		/// <summary>
		/// A little DataExchange function to do the data transfer between the form and the Heartbeat class.
		/// </summary>
		/// <param name="toForm">if true then transfers from class to form, else form to class.</param>
		private void DoDataExchange(bool toForm) {
			if(toForm) {
				txtAddress.Text = _heartbeat.Address;
				txtTime.Text = _heartbeat.Minutes.ToString();
				txtApp.Text = _heartbeat.AppToExecute;
				checkBoxAutostart.Checked = _heartbeat.AutoStart;
				checkBoxMinimized.Checked = _heartbeat.StartMinimized;
			} else {
				_heartbeat.Address = txtAddress.Text;
				// Throws FormatException on an empty or non-numeric minutes field; Start validates
				// first, while the closing handler relies on its catch.
				_heartbeat.Minutes = int.Parse(txtTime.Text);
				_heartbeat.AppToExecute = txtApp.Text;
                _heartbeat.AutoStart = checkBoxAutostart.Checked;
                _heartbeat.StartMinimized = checkBoxMinimized.Checked;
			}
		}

		/// <summary>
		/// Exit the application
		/// </summary>
		private void Exit() {
			Close();
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Paints a vertical gradient over the split container
		/// </summary>
		private void OnPaint(object sender, PaintEventArgs e) {
			Rectangle bounds = splitContainer1.ClientRectangle;
			// Skips painting when the container has no height, since a gradient brush needs a
			// non-empty rectangle.
			if(bounds.Height != 0) {
				Graphics g = e.Graphics;
				using(LinearGradientBrush brush = new LinearGradientBrush(bounds, Color.Aqua, Color.DarkBlue, LinearGradientMode.Vertical)) {
					g.FillRectangle(brush, bounds);
				}
			}
		}

		/// <summary>
		/// Pings the target, and if failed, executes the provided application
		/// </summary>
		private void timer1_Tick(object sender, EventArgs e) {
			// The form timer ticks on the UI thread and Ping waits up to 30 seconds for a reply,
			// so the window does not respond during a slow ping.
			_heartbeat.Ping();
		}

		/// <summary>
		/// Starts the ping process.
		/// </summary>
		private void btnStart_Click(object sender, EventArgs e) {
			Log.Instance.AddLine("Start selected");
			Start();
		}

		/// <summary>
		/// Stops the ping process
		/// </summary>
		private void btnStop_Click(object sender, EventArgs e) {
			Log.Instance.AddLine("Stop selected");
			Stop();
		}

		/// <summary>
		/// Exit the application
		/// </summary>
		private void btnExit_Click(object sender, EventArgs e) {
			Log.Instance.AddLine("Exit selected");
			Exit();
		}

		/// <summary>
		/// Let the user choose the application to execute
		/// </summary>
		private void btnBrowse_Click(object sender, System.EventArgs e) {
			openFileDialog1.InitialDirectory = @"c:\";
			openFileDialog1.Multiselect = false;
			openFileDialog1.Filter = "Executables (*.exe; *.bat; *.cmd)|*.exe;*.bat;*.cmd";
			openFileDialog1.RestoreDirectory = true ;
			openFileDialog1.FileName = "";
			if(openFileDialog1.ShowDialog() == DialogResult.OK) {
				txtApp.Text = openFileDialog1.FileName;
			} else {
				// Cancelling the dialog clears the application path rather than keeping the
				// previous one.
				txtApp.Text = "";
			}
		}

		/// <summary>
		/// Restore from systray
		/// </summary>
		private void notifyIcon1_DoubleClick(object sender, EventArgs e) {
            Show();
            WindowState = FormWindowState.Normal;
			notifyIcon1.Visible = false;
		}

		/// <summary>
		/// Adds a new line to the textbox
		/// </summary>
		private void Log_LineAdded() {
			// Replaces the whole text with the log's current buffer of at most 100 lines instead
			// of appending.
			txtStatistics.Lines = Log.Instance.GetLines();
		}

		/// <summary>
		/// Shows statistics
		/// </summary>
		private void btnMinimize_Click(object sender, EventArgs e) {
			if (statisticsVisible) {
				// When collapsing, the form shrinks by the pane's height while it is still
				// measured and only then collapses it; expanding uses the reverse order so the
				// height is known before it is added.
				Height -= splitContainer1.Panel2.Height;
				splitContainer1.Panel2Collapsed = true;
				btnMinimize.Text = "5";
			} else {
				splitContainer1.Panel2Collapsed = false;
				Height += splitContainer1.Panel2.Height;
				btnMinimize.Text = "6";
				// Puts the caret at the end so the newest log lines are in view.
				txtStatistics.Select(txtStatistics.TextLength-1, 0);
				txtStatistics.ScrollToCaret();
			}
			// Recomputes the position so the form's bottom edge stays on the working area after
			// its height changed.
			PositionForm();
			statisticsVisible = !statisticsVisible;
		}

		/// <summary>
		/// Handles resizing the window and minimizing to systray
		/// </summary>
		private void frmHeartBeat_Resize(object sender, EventArgs e) {
			// Minimizing hides the form from the taskbar and shows the tray icon;
			// notifyIcon1_DoubleClick or the Restore menu item reverses this.
			if (WindowState == FormWindowState.Minimized) {
				Hide();
				notifyIcon1.Text = Text.Length > 63 ? Text.Substring(0, 63) : Text;
                notifyIcon1.Icon = Icon;
				notifyIcon1.Visible = true;
			}
		}

		/// <summary>
		/// Adds the starting line to the Log.
		/// </summary>
		private void frmHeartBeat_Load(object sender, System.EventArgs e) {
			Log.Instance.AddLine("Heartbeat started");
		}

		/// <summary>
		/// Saves settings to disk
		/// </summary>
		private void frmHeartBeat_Unload(object sender, EventArgs e) {
			try {
				Log.Instance.AddLine("Saving Settings");
				// An invalid minutes field throws here, and the catch then skips saving, so the
				// previous settings file stays as it was.
				DoDataExchange( false );
				Program.Serialize(_heartbeat);
			} catch (Exception ex) {
				Log.Instance.AddLine("Could not save settings: " + ex.Message);
			} finally {
				Log.Instance.AddLine("Heartbeat ended");
			}
		}

		/// <summary>
		/// If user sets autostart then allow to set start minimized, otherwise set both to false
		/// </summary>
		private void checkBoxAutostart_CheckedChanged(object sender, EventArgs e) {
			if(checkBoxAutostart.Checked) {
				checkBoxMinimized.Enabled = true;
			} else {
				// Unchecking autostart also clears start-minimized, so a start-minimized choice
				// made here is dropped whenever autostart is turned off.
				checkBoxMinimized.Enabled = checkBoxMinimized.Checked = false;
			}
		}

		#endregion

	}
}
