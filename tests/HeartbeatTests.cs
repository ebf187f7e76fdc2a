using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DravoNor.Heartbeat.Tests {
	/// <summary>
	/// The ping and the log, as the form uses them. Only 127.0.0.1 (answers) and
	/// 255.255.255.255 (refused by the kernel at once) are pinged.
	/// </summary>
	public class HeartbeatTests : IDisposable {
		private readonly LineAddedHandler handler = delegate { };

		public HeartbeatTests() {
			// AddLine raises LineAdded directly, so a handler is attached before anything logs, as the form does.
			Log.Instance.LineAdded += handler;
		}

		public void Dispose() {
			Log.Instance.LineAdded -= handler;
		}

		/// <summary>
		/// Writes an executable shell script that leaves a marker file beside itself when it runs
		/// </summary>
		internal static string MarkerScript() {
			string script = Path.Combine(Path.GetTempPath(), "heartbeat-" + Guid.NewGuid().ToString("N") + ".sh");
			File.WriteAllText(script, "#!/bin/sh\ntouch \"$0.ran\"\n");
			Process.Start("chmod", "+x " + script).WaitForExit();
			return script;
		}

		/// <summary>
		/// Waits up to ten seconds for the marker script to have run
		/// </summary>
		internal static bool Ran(string script) {
			for(int i = 0; i < 100 && !File.Exists(script + ".ran"); i++) {
				Thread.Sleep(100);
			}
			return File.Exists(script + ".ran");
		}

		[Fact]
		public void PingThatAnswersRunsNothing() {
			string script = MarkerScript();
			Heartbeat heartbeat = new Heartbeat();
			heartbeat.Address = "http://127.0.0.1";
			heartbeat.AppToExecute = script;
			heartbeat.Ping();
			string[] lines = Log.Instance.GetLines();
			Assert.EndsWith("--> Pinging 127.0.0.1", lines[lines.Length - 2]);
			Assert.Contains("--> Ping reply: Success (duration: ", lines[lines.Length - 1]);
			Thread.Sleep(500);
			Assert.False(File.Exists(script + ".ran"));
		}

		[Fact]
		public void ProgramThatCannotStartIsLogged() {
			Heartbeat heartbeat = new Heartbeat();
			heartbeat.Address = "255.255.255.255";
			heartbeat.AppToExecute = "/nonexistent/heartbeat-program";
			heartbeat.Ping();
			Assert.Contains("--> Execution failed: ", Log.Instance.GetLines().Last());
		}

		[Fact]
		public void LogKeepsNewestHundredLinesAndWritesFile() {
			int raised = 0;
			LineAddedHandler count = delegate { raised++; };
			Log.Instance.LineAdded += count;
			string tag = Guid.NewGuid().ToString("N");
			for(int i = 0; i <= 100; i++) {
				Log.Instance.AddLine(tag + " " + i);
			}
			Log.Instance.LineAdded -= count;
			string[] lines = Log.Instance.GetLines();
			Assert.Equal(101, raised);
			Assert.Equal(100, lines.Length);
			Assert.EndsWith(tag + " 1", lines[0]);
			Assert.EndsWith(tag + " 100", lines[99]);
			using(StreamReader reader = new StreamReader(new FileStream("Heartbeat.log", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))) {
				Assert.Contains("Heartbeat " + lines[99], reader.ReadToEnd());
			}
		}
	}
}
