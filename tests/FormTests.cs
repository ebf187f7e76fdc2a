/*
 * Drives the heartbeat window through its private controls, reached by reflection, and checks its
 * timer, title, tray icon and the shared log. Each test gets a fresh form from the constructor
 * after Heartbeat.xml in the working directory is deleted, so the form starts with no saved
 * settings unless a test writes them. Dispose removes the file again. Start fills in the address,
 * five minutes and the program, then clicks Start, which most tests need before they check
 * anything. Log.Instance is shared by every test, so the tests read only its newest lines, and
 * test parallelization is turned off for the assembly.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace DravoNor.Heartbeat.Tests {
	/// <summary>
	/// The window's jobs, driven through its own controls under Xvfb. The paths that show a
	/// MessageBox block the run and are tried by hand.
	/// </summary>
	public class FormTests : IDisposable {
		private readonly frmHeartBeat form;

		public FormTests() {
			File.Delete("Heartbeat.xml");
			form = new frmHeartBeat();
		}

		public void Dispose() {
			form.Dispose();
			File.Delete("Heartbeat.xml");
		}

		/// <summary>
		/// Reads one of the form's private fields
		/// </summary>
		private static T Field<T>(frmHeartBeat target, string name) {
			// Only non-public instance fields are found. A wrong name makes GetField return null,
			// so the call throws NullReferenceException, and a wrong T throws
			// InvalidCastException.
			return (T)typeof(frmHeartBeat).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
		}

		/// <summary>
		/// Fills the three fields and clicks Start
		/// </summary>
		private void Start(string address, string program) {
			Field<TextBox>(form, "txtAddress").Text = address;
			// The minutes go in as the masked box's text. Five becomes a timer interval of 5 *
			// 60000 = 300000 ms, as StartLocksFieldsAndStopUnlocksThem checks.
			Field<MaskedTextBox>(form, "txtTime").Text = "5";
			Field<TextBox>(form, "txtApp").Text = program;
			Field<Button>(form, "btnStart").PerformClick();
		}

		[Fact]
		public void StartsWithNoSettings() {
			form.Show();
			string[] lines = Log.Instance.GetLines();
			// Show alone logs these three lines in this order, because the constructor removed any
			// saved settings.
			Assert.EndsWith("--> Loading Settings", lines[lines.Length - 3]);
			Assert.Contains("--> Starting with no settings: ", lines[lines.Length - 2]);
			Assert.EndsWith("--> Heartbeat started", lines[lines.Length - 1]);
		}

		[Fact]
		public void StartLocksFieldsAndStopUnlocksThem() {
			form.Show();
			Start("http://127.0.0.1", "/bin/true");
			Timer timer = Field<Timer>(form, "timer1");
			Assert.True(timer.Enabled);
			Assert.Equal(5 * 60000, timer.Interval);
			Assert.Equal("Pinging 127.0.0.1", form.Text);
			Assert.False(Field<TextBox>(form, "txtAddress").Enabled);
			Assert.True(Field<Button>(form, "btnStop").Enabled);
			Field<Button>(form, "btnStop").PerformClick();
			Assert.False(timer.Enabled);
			Assert.Equal("Heart Beat - by Sample Author", form.Text);
			Assert.True(Field<TextBox>(form, "txtAddress").Enabled);
			Assert.False(Field<Button>(form, "btnStop").Enabled);
		}

		[Fact]
		public void LongAddressStartsAndHidesToTray() {
			// Never pinged: the test ends long before the first tick.
			string address = new string('x', 60) + ".localhost";
			Field<TextBox>(form, "txtAddress").Text = address;
			Field<MaskedTextBox>(form, "txtTime").Text = "5";
			Field<TextBox>(form, "txtApp").Text = "/bin/true";
			Field<CheckBox>(form, "checkBoxAutostart").Checked = true;
			Field<CheckBox>(form, "checkBoxMinimized").Checked = true;
			// Start minimized sets the state before the form is shown, as Xvfb has no window manager,
			// and a button on a form not yet shown takes no PerformClick.
			typeof(frmHeartBeat).GetMethod("btnStart_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
			// The form is shown after Start, so it opens already pinging and hidden, with the tray
			// icon visible in its place.
			form.Show();
			Assert.True(Field<Timer>(form, "timer1").Enabled);
			Assert.Equal("Pinging " + address, form.Text);
			Assert.True(Field<NotifyIcon>(form, "notifyIcon1").Visible);
		}

		[Fact]
		public void FailedTickRunsProgram() {
			string script = HeartbeatTests.MarkerScript();
			form.Show();
			Start("255.255.255.255", script);
			typeof(frmHeartBeat).GetMethod("timer1_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
			Assert.True(HeartbeatTests.Ran(script));
			Assert.Contains(Log.Instance.GetLines(), line => line.EndsWith("--> Pinging 255.255.255.255"));
			Assert.EndsWith("--> Executing: " + script, Log.Instance.GetLines().Last());
		}

		[Fact]
		public void StatisticsPaneShowsLogAndHides() {
			form.Show();
			SplitContainer split = Field<SplitContainer>(form, "splitContainer1");
			// btnMinimize toggles the statistics pane: the first click opens it and the second
			// collapses it.
			Field<Button>(form, "btnMinimize").PerformClick();
			Assert.False(split.Panel2Collapsed);
			Log.Instance.AddLine("Newest line");
			// A line logged while the pane is open shows up in txtStatistics, which then matches
			// the whole log.
			Assert.Equal(Log.Instance.GetLines(), Field<TextBox>(form, "txtStatistics").Lines);
			Field<Button>(form, "btnMinimize").PerformClick();
			Assert.True(split.Panel2Collapsed);
		}

		[Fact]
		public void MinimizeHidesToTrayAndRestoreBringsBack() {
			NotifyIcon tray = Field<NotifyIcon>(form, "notifyIcon1");
			// Xvfb has no window manager to minimize a shown window, so the form is shown minimized.
			form.WindowState = FormWindowState.Minimized;
			form.Show();
			Assert.False(form.Visible);
			Assert.True(tray.Visible);
			// The first tray menu item restores the window and hides the tray icon.
			Field<ContextMenu>(form, "contextMenu1").MenuItems[0].PerformClick();
			Assert.True(form.Visible);
			Assert.False(tray.Visible);
		}

		[Fact]
		public void ClosingSavesFields() {
			form.Show();
			Field<TextBox>(form, "txtAddress").Text = "127.0.0.1";
			Field<MaskedTextBox>(form, "txtTime").Text = "7";
			Field<TextBox>(form, "txtApp").Text = "/bin/true";
			form.Close();
			Heartbeat saved = Program.Deserialize();
			// The text 7 from the masked box comes back as the integer 7.
			Assert.Equal(new object[] { "127.0.0.1", 7, "/bin/true" }, new object[] { saved.Address, saved.Minutes, saved.AppToExecute });
		}

		[Fact]
		public void UnparsableMinutesAreNotSaved() {
			form.Show();
			form.Close();
			// A fresh form leaves the minutes box empty, so saving fails. The failure is logged on
			// the second to last line and no file is written.
			Assert.Contains("--> Could not save settings: ", Log.Instance.GetLines()[Log.Instance.GetLines().Length - 2]);
			Assert.False(File.Exists("Heartbeat.xml"));
		}

		[Fact]
		public void SavedAutostartStartsPingingInTray() {
			Heartbeat saved = new Heartbeat();
			saved.Address = "127.0.0.1";
			saved.Minutes = 3;
			saved.AppToExecute = "/bin/true";
			saved.AutoStart = true;
			saved.StartMinimized = true;
			// The settings are written before the second form is built, so when it loads it finds
			// autostart and start minimized both set.
			Program.Serialize(saved);
			using(frmHeartBeat autostarted = new frmHeartBeat()) {
				// Application.Run shows the form, which then hides to the tray.
				autostarted.Show();
				Assert.Contains(Log.Instance.GetLines(), line => line.EndsWith("--> Autostarting"));
				Assert.True(Field<Timer>(autostarted, "timer1").Enabled);
				Assert.Equal("Pinging 127.0.0.1", autostarted.Text);
				Assert.False(autostarted.Visible);
			}
		}

		[Fact]
		public void ExitLogsEndAndCloses() {
			form.Show();
			Field<Button>(form, "btnExit").PerformClick();
			Assert.EndsWith("--> Heartbeat ended", Log.Instance.GetLines().Last());
			// Exit closes the form and so disposes it, and the class's Dispose disposes it a
			// second time.
			Assert.True(form.IsDisposed);
		}
	}
}
