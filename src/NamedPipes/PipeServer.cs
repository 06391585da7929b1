/*
 * Hosts one end of a named pipe in message mode and talks to a PipeClient synchronously.
 * WaitForConnection blocks until a client connects and takes its first message as MessageType, and
 * then ReceiveMessage and SendMessage exchange JSON objects until Close.
 */
using System.IO;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Utilities.NamedPipes
{
    public class PipeServer : PipeBase
    {
        private readonly NamedPipeServerStream _server;

        public string MessageType { get; private set; }

        public PipeServer(string pipeName)
        {
            // Authenticated users may read, write and synchronize on the pipe, while the account
            // running the server gets full control.
            var pipeSecurity = new PipeSecurity();
            var id = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null);
            pipeSecurity.AddAccessRule(new PipeAccessRule(id, PipeAccessRights.ReadWrite | PipeAccessRights.Synchronize, AccessControlType.Allow));
            using (var currentUser = WindowsIdentity.GetCurrent())
            {
                pipeSecurity.AddAccessRule(new PipeAccessRule(currentUser.User, PipeAccessRights.FullControl, AccessControlType.Allow));
            }
            // -1 lifts the limit on server instances sharing this name. Message mode lets
            // PipeBase.ReadBytes rely on message boundaries.
            _server = new NamedPipeServerStream(pipeName, PipeDirection.InOut, -1, PipeTransmissionMode.Message, PipeOptions.Asynchronous, 0, 0, pipeSecurity, HandleInheritability.Inheritable);
        }

        public void WaitForConnection()
        {
            _server.WaitForConnection();
            MessageType = ReceiveMessage<string>();
        }

        public T ReceiveMessage<T>()
        {
            var bytes = ReadBytes(_server);
            return ToObject<T>(bytes);
        }

        public void SendMessage<T>(T message)
        {
            var bytes = ToBytes(message);
            _server.Write(bytes, 0, bytes.Length);
        }

        public void Close()
        {
            DisposePipe(_server);
        }
    }
}
