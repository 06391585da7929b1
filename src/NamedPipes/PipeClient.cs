/*
 * Connects to a named pipe on the local machine and exchanges JSON messages over it. The first
 * message after connecting is the message type string, which PipeServer.WaitForConnection reads
 * into MessageType, so WaitForConnectionAsync must run before any other send or receive.
 */
using Newtonsoft.Json;
using System;
using System.IO.Pipes;
using System.Threading.Tasks;

namespace Utilities.NamedPipes
{
    public class PipeClient : PipeBase
    {
        private readonly NamedPipeClientStream _client;

        public PipeClient(string pipeName)
        {
            _client = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
        }

        public async Task WaitForConnectionAsync(string messageType)
        {
            // ConnectAsync throws TimeoutException if no server accepts within Timeout, 10000 ms.
            await _client.ConnectAsync(Timeout);
            _client.ReadMode = PipeTransmissionMode.Message;
            await SendMessageAsync(messageType);
        }

        public async Task<T> RecieveMessageAsync<T>()
        {
            var bytes = await Task.Run(() => ReadBytes(_client));
            return ToObject<T>(bytes);
        }

        public async Task SendMessageAsync<T>(T message)
        {
            await Task.Run(() =>
            {
                var bytes = ToBytes(message);
                _client.Write(bytes, 0, bytes.Length);
            });
        }

        public void Close()
        {
            DisposePipe(_client);
        }
    }
}
