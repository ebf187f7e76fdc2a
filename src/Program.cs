using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Soap;

namespace DravoNor.Heartbeat {
    /// <summary>
    /// The handler takes no arguments, so subscribers fetch the current lines through Log.GetLines.
    /// </summary>
    public delegate void LineAddedHandler();
}
