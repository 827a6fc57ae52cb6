// Stand-in for GuerrillaNtp's NtpClient and NtpPacket: the answer is this machine's clock; nothing is sent
// over the network.
using System;
using System.Net;

namespace GuerrillaNtp
{
    public class NtpClient : IDisposable
    {
        public NtpClient(IPAddress host, int port)
        {
            Host = host;
            Port = port;
        }

        public IPAddress Host { get; }

        public int Port { get; }

        public NtpPacket Query()
        {
            return new NtpPacket { TransmitTimestamp = DateTime.UtcNow };
        }

        public void Dispose()
        {
        }
    }

    public class NtpPacket
    {
        /// <summary>When the server sent its answer (UTC).</summary>
        public DateTime? TransmitTimestamp { get; set; }
    }
}
