// The program's art is missing: Icons/App.ico, Start.ico and Stop.ico are blank 16x16
// placeholders, embedded in the assembly and loaded from there.
using System.Drawing;

namespace DravoNor.Heartbeat {
	/// <summary>
	/// The icons of the form and the tray: App while stopped at start, Start while pinging, Stop after stopping.
	/// </summary>
	static class Icons {
		public static readonly Icon App = Load("App.ico");
		public static readonly Icon Start = Load("Start.ico");
		public static readonly Icon Stop = Load("Stop.ico");

		/// <summary>
		/// Loads an icon from the assembly's embedded resources
		/// </summary>
		/// <param name="name">The resource name, the icon's file name</param>
		private static Icon Load(string name) {
			return new Icon(typeof(Icons).Assembly.GetManifestResourceStream(name));
		}
	}
}
