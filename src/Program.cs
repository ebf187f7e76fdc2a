using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Soap;

namespace DravoNor.Heartbeat {
    /// <summary>
    /// The handler takes no arguments, so subscribers fetch the current lines through Log.GetLines.
    /// </summary>
    public delegate void LineAddedHandler();

	/// <summary>
	/// Starts the program, and saves and loads its settings with the SOAP formatter.
	/// </summary>
	static class Program {
		private static readonly string settingsFileName = "Heartbeat.xml";

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() {
			Application.Run(new frmHeartBeat());
		}

		/// <summary>
		/// Writes the settings to the settings file in the working directory
		/// </summary>
		/// <param name="heartbeat">The settings to save</param>
		public static void Serialize(Heartbeat heartbeat) {
			using(FileStream stream = File.Create(settingsFileName)) {
				new SoapFormatter().Serialize(stream, heartbeat);
			}
		}

		/// <summary>
		/// Reads the settings back from the settings file. A missing or broken file throws.
		/// </summary>
		/// <returns>the saved settings</returns>
		public static Heartbeat Deserialize() {
			using(FileStream stream = File.OpenRead(settingsFileName)) {
				return (Heartbeat)new SoapFormatter().Deserialize(stream);
			}
		}
	}
}
