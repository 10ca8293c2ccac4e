/*
 * Carries line-based text messages between processes over a named pipe. In server mode the
 * constructor starts a background thread that creates a pipe server under the given name, waits
 * for one client, and passes each line it reads to the overridable ProcessCommand. Any non-null
 * reply is written back. Send acts as a client of the same name: it connects, writes its lines and
 * closes, which ends the server's read loop. Disposing sets the shared stop flag and, in server
 * mode, sends a line to its own pipe so the blocked listener wakes and exits.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;

namespace Perception.Core.Helpers
{
    public class IpcPipe : IDisposable
    {
        /// <summary>
        /// Stop flag shared between Dispose on the caller's thread and the listener thread; it is
        /// checked before each read and before waiting for a new client.
        /// </summary>
        bool _disposedValue = false;
        private string _name;
        private Thread _thread;
        
        /// <summary>
        /// Protected so only subclasses choose the pipe name and role; with server false no thread
        /// is created and the instance can only Send.
        /// </summary>
        protected IpcPipe(string name, bool server = true)
        {
            _name = name;
            if (server)
            {
                ThreadStart starter = new ThreadStart(Listener);
                _thread = new Thread(starter);
                _thread.Name = "Ipc" + name;
                _thread.Priority = ThreadPriority.BelowNormal;
                // Background, so a listener still blocked in WaitForConnection does not keep the
                // process alive at exit.
                _thread.IsBackground = true;
                _thread.Start();
            }
        }

        private void Listener()
        {
            while (!_disposedValue)
            {
                NamedPipeServerStream server = new NamedPipeServerStream(_name, PipeDirection.InOut);
                server.WaitForConnection();
                StreamReader reader = new StreamReader(server);
                StreamWriter writer = new StreamWriter(server);
                // ReadLine returns null once the client closes its end, and IsConnected then turns
                // false; a null line is skipped rather than passed on.
                while (server.IsConnected)
                {
                    if (_disposedValue)
                        break;
                    string message = reader.ReadLine();
                    if (message != null)
                    {
                        string reply = ProcessCommand(message);
                        if (reply != null)
                        {
                            writer.WriteLine(reply);
                            writer.Flush();
                        }
                    }
                }
                server.Close();
            }
        }

        /// <summary>
        /// Called on the listener thread once per received line; return a reply line, or null for
        /// no reply.
        /// </summary>
        protected virtual string ProcessCommand(string command)
        {
            return null;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                // The flag must be set before the self-addressed Send, or the listener would
                // accept the wake-up connection and keep looping.
                _disposedValue = true;
                if (disposing)
                {
                    // Only a server instance has a listener to wake; the line it sends reaches
                    // ProcessCommand like any other message.
                    if (_thread != null)
                        Send("Bye");
                }
            }
        }

        /// <summary>
        /// Each call opens its own client connection; Connect without a timeout waits until a
        /// server instance is available, and the using block closes the pipe afterwards.
        /// </summary>
        public void Send(params string[] command)
        {
            using (NamedPipeClientStream client = new NamedPipeClientStream(_name))
            {
                client.Connect();
                StreamWriter writer = new StreamWriter(client);
                foreach (string line in command)
                {
                    writer.WriteLine(line);
                    writer.Flush();
                }
                writer.Flush();
                writer.Close();
            }
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

}
