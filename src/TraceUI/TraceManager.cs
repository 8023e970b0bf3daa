using System;
using System.Diagnostics;

namespace Scribbles.TraceUI
{
    /// <summary>
    /// This class manages the way and where Traces
    /// are printed out.
    /// </summary>
    public class TraceManager : TraceListener
    {
        /// <summary>
        /// This field is static, so every TraceManager instance shares the same Enabled state.
        /// </summary>
        private static bool _isEnabled;

        /// <summary>
        /// Create a new trace manager and add 
        /// a trace listener
        /// </summary>
        public TraceManager()
        {
            // Registers with the global Trace listeners, so every Trace.Write call in the process
            // reaches this instance.
            Trace.Listeners.Add(this);

            // Goes through the setter so the "Trace Enabled" notice is written.
            Enabled = true;

        }

        /// <summary>
        /// Enable or Disable the Tracing of all the code that 
        /// performs Trace.WriteLine or Trace.Write
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled
        {
            get { return _isEnabled; }
            set
            {
                if (value)
                {
                    // The notice is written before the flag changes, so the disable message still
                    // appears. ForceWrite ignores the flag.
                    ForceWrite("Trace Enabled" + Environment.NewLine);
                }
                else
                {
                    ForceWrite("Trace Disabled" + Environment.NewLine);
                }
                _isEnabled = value;
            }
        }

        /// <summary>
        /// Writes a message to the trace console even when tracing is disabled
        /// </summary>
        /// <param name="msg"></param>
        public void ForceWrite(String msg)
        {
            // Output is silently dropped until a shared TraceConsole exists.
            if (TraceConsole.SharedInstance != null)
            {
                TraceConsole.SharedInstance.WriteOutput(msg);
            }
        }


        /// <summary>
        /// Sends a message to the TraceConsole when tracing is enabled.
        /// You must have an enclosed line ending in the message for it
        /// to end the line.
        /// 
        /// Example: WriteLine(msg + newLine) where newLine is Enviroment.NewLine
        /// </summary>
        /// <param name="msg">The MSG.</param>
        public override void Write(string msg)
        {
            // send output to the trace console
            try
            {
                if (Enabled && TraceConsole.SharedInstance != null)
                {
                    TraceConsole.SharedInstance.WriteOutput(msg);
                }
            }
            catch (Exception)
            {
                // Written to the error stream: through the registered listeners it would come
                // back into this Write while the console keeps throwing.
                Console.Error.WriteLine("Unable to output to Trace Console");
            }
        }

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        public override void WriteLine(string msg)
        {
            Write(msg + Environment.NewLine);
        }


    }
}
