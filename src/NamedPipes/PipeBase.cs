/*
 * Shared plumbing for the named pipe client and server: objects travel as UTF-8 JSON text, one
 * object per pipe message, and reads gather a whole message before it is deserialized.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.IO.Pipes;
using System.Text;

namespace Utilities.NamedPipes
{
    public abstract class PipeBase
    {
        public const int Timeout = 10000;
        protected const int Buffer = 1024;

        protected byte[] ReadBytes(PipeStream pipe)
        {
            var buffer = new byte[Buffer];
            using (var stream = new MemoryStream())
            {
                // Reads 1024-byte chunks until the pipe reports the message complete, so a
                // 2500-byte message takes three reads. This depends on the pipe being in message
                // read mode.
                do
                {
                    var size = pipe.Read(buffer, 0, buffer.Length);
                    stream.Write(buffer, 0, size);
                }
                while (!pipe.IsMessageComplete);
                return stream.ToArray();
            }
        }

        protected byte[] ToBytes<T>(T obj)
        {
            var str = JsonConvert.SerializeObject(obj);
            return Encoding.UTF8.GetBytes(str);
        }

        protected T ToObject<T>(byte[] bytes)
        {
            var str = Encoding.UTF8.GetString(bytes);
            return JsonConvert.DeserializeObject<T>(str);
        }

        protected void DisposePipe(PipeStream pipe)
        {
            pipe.Close();
            pipe.Dispose();
        }
    }
}
