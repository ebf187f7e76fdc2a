using System;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace DravoNor.Heartbeat {
	/// <summary>
	/// The settings are saved and loaded as this object by Program.Serialize and
	/// Program.Deserialize.
	/// </summary>
	[Serializable]
	class Heartbeat {
		private string _address;
		private string _appToExecute;
		private int _minutes;
        private bool _autoStart;
        private bool _startMinimized;
		public bool AutoStart {
			get {
				return _autoStart;
			}
			set {
				_autoStart = value;
			}
		}
		/// <summary>
		/// The server address/IP to ping for heartbeat test. Also removes http:// if accidentally supplied.
		/// </summary>
		public string Address {
			get { 
				return _address; 
			}
			set {
				if(value.StartsWith("http://")) {
					_address = value.Substring(7);
				} else {
					_address = value;
				}
			}
		}

		/// <summary>
		/// The application to execute if pinging fails
		/// </summary>
		public string AppToExecute {
			get { 
				return _appToExecute; 
			}
			set {
				_appToExecute = value;
			}
		}

		/// <summary>
		/// The frequency for attempting to ping the server
		/// </summary>
		public int Minutes {
			get { 
				return _minutes; 
			}
			set {
				_minutes = value;
			}
		}

        /// <summary>
        /// Start the application minimized
        /// </summary>
        public bool StartMinimized {
            get {
                return _startMinimized;
            }
            set {
                _startMinimized = value;
            }
        }

		public Heartbeat() { }

		/// <summary>
		/// Performs the actual ping to the target. If ping succeeds then do nothing, otherwise execute supplied application.
		/// </summary>
		public void Ping() {
			try {
				using(Ping ping = new Ping()) {
					Log.Instance.AddLine("Pinging " + _address); 
					// The timeout is 30 * 1000 = 30000 ms. This is a blocking call on the timer's UI
					// thread, so the form does not respond while it waits.
					PingReply reply = ping.Send(_address, 30*1000);
					Log.Instance.AddLine(string.Format("Ping reply: {0} (duration: {1}ms)", reply.Status.ToString(), reply.RoundtripTime.ToString()));
					// Any status other than Success, such as a timeout, runs the program. So does
					// either exception caught below.
					if(reply.Status != IPStatus.Success) {
						Execute();
					}
				}
			} catch(PingException pinge) {
				Log.Instance.AddLine("Ping exception: " + pinge.Message);
				Execute();
			} catch (SocketException se) {
				Log.Instance.AddLine("Socket exception: " + se.Message);
				Execute();
			}
		}

		/// <summary>
		/// Executes the provided application
		/// </summary>
		private void Execute() {
			try {
				Log.Instance.AddLine("Executing: " + _appToExecute);
				ProcessStartInfo psi = new ProcessStartInfo(_appToExecute);
				// The program is started minimized. A failure to start it is only logged.
				psi.WindowStyle = ProcessWindowStyle.Minimized;
				Process.Start(psi);
			} catch (Exception e) {
				Log.Instance.AddLine("Execution failed: " + e.Message);
			}
		}
	}
}
