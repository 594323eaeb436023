// Part of the stand-ins for a time-stamping authority (stubs/Tsa) and an OCSP responder (stubs/Ocsp), the
// servers that part 006's signatures ask for time-stamp tokens and certificate status. This is their HTTP side
// (RFC 3161 section 3.4, RFC 6960 appendix A.1): a listener on 127.0.0.1 that takes one POST a connection,
// hands its body to the service and sends the service's answer back with the service's content type; and their
// program, which takes the port from its command line.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace CalleFen.Stubs
{
	public abstract class HttpStandIn : IDisposable
	{
		private readonly TcpListener listener;
		private readonly string contentType;

		/// <summary>
		/// Starts answering on 127.0.0.1 at the port (0 takes a free one) with answers of the content type.
		/// </summary>
		protected HttpStandIn(int port, string contentType)
		{
			this.listener = new TcpListener(IPAddress.Loopback, port);
			this.contentType = contentType;
			listener.Start();
			new Thread(AcceptConnections) { IsBackground = true }.Start();
		}

		public string Url
		{
			get { return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/"; }
		}

		public void Dispose()
		{
			listener.Stop();
		}

		/// <summary>
		/// Turns a request body into the answer's body; an exception answers 400.
		/// </summary>
		protected abstract byte[] Answer(byte[] request);

		/// <summary>
		/// The program: serves at the port of the command line until it is stopped.
		/// </summary>
		internal static int Run(string[] args, string program, Func<int, HttpStandIn> start)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: {0} <port>", program);
				return 1;
			}
			using (HttpStandIn server = start(Int32.Parse(args[0])))
			{
				Console.WriteLine("{0} at {1}", server.GetType().Name, server.Url);
				Thread.Sleep(Timeout.Infinite);
			}
			return 0;
		}

		private void AcceptConnections()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				new Thread(() => Serve(client)) { IsBackground = true }.Start();
			}
		}

		private void Serve(TcpClient client)
		{
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				try
				{
					string[] header = ReadHeader(stream).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
					int length = 0;
					foreach (string line in header)
					{
						if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
							length = Int32.Parse(line.Substring(15).Trim());
						else if (line.StartsWith("Expect:", StringComparison.OrdinalIgnoreCase) && line.IndexOf("100-continue", StringComparison.OrdinalIgnoreCase) >= 0)
							Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
					}
					if (header.Length == 0 || !header[0].StartsWith("POST ", StringComparison.Ordinal))
					{
						Reply(stream, "405 Method Not Allowed", "text/plain", Encoding.UTF8.GetBytes("POST only"));
						return;
					}
					byte[] body = new byte[length];
					for (int read = 0; read < length; )
					{
						int count = stream.Read(body, read, length - read);
						if (count == 0)
							throw new EndOfStreamException();
						read += count;
					}
					byte[] reply;
					try
					{
						reply = Answer(body);
					}
					catch (Exception e)
					{
						Reply(stream, "400 Bad Request", "text/plain", Encoding.UTF8.GetBytes(e.Message));
						return;
					}
					Reply(stream, "200 OK", contentType, reply);
				}
				catch (IOException)
				{
				}
			}
		}

		private static string ReadHeader(Stream stream)
		{
			var header = new StringBuilder();
			while (!header.ToString().EndsWith("\r\n\r\n", StringComparison.Ordinal))
			{
				int b = stream.ReadByte();
				if (b < 0)
					throw new EndOfStreamException();
				header.Append((char)b);
			}
			return header.ToString();
		}

		private static void Reply(Stream stream, string status, string type, byte[] body)
		{
			Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
			Write(stream, body);
		}

		private static void Write(Stream stream, byte[] bytes)
		{
			stream.Write(bytes, 0, bytes.Length);
			stream.Flush();
		}
	}
}
