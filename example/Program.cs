using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SSLApi;
using SSLApi.Common.Misc;

// The host's part of TLS for FTP: listens on 127.0.0.1, runs SSLServer and an
// SSLClient for each connection and prints what arrives.
//   Example.exe PORT CERTFILE KEYFILE [PASSWORD]
class Program
{
	static void Main(string[] args)
	{
		SSLServer server = new SSLServer();
		// The password is null when only three arguments are given, and no trusted authority file
		// is loaded. Any protocol other than PROT_TLS1 makes Initialize use the SSLv23 server
		// method.
		server.Initialize(args[1], args[2], args.Length > 3 ? args[3] : null, null, SecurityProviderProtocol.PROT_SSL3);

		server.DoWrite = (data, client) => { client.Socket.Send(data); return true; };
		server.DoHandShakeSuccess = client =>
			Console.WriteLine("handshake: {0} {1}", client.NegotiatedVersion, client.NegotiatedCipherName);
		server.DoPlainData = (data, client) => Console.Write(Encoding.UTF8.GetString(data));
		server.DoShutDown = (data, client) =>
		{
			// The data is the server's own close_notify, which goes back before the message is
			// printed.
			client.Socket.Send(data);
			Console.WriteLine("closed by the client");
		};

		TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
		listener.Start();
		Console.WriteLine("listening on 127.0.0.1:{0}", args[0]);

		for (;;)
		{
			Socket socket = listener.AcceptSocket();
			// Each accepted socket gets its own thread, and the loop never ends.
			new Thread(() => Serve(server, socket)).Start();
		}
	}

	static void Serve(SSLServer server, Socket socket)
	{
		using (SSLClient client = server.GetSSLClient(socket, socket, false))
		{
			byte[] buf = new byte[16384];
			int n;

			try
			{
				// Receive returns 0 when the peer closes, which ends the loop. Exceptions from
				// DecryptData are printed.
				while ((n = socket.Receive(buf)) > 0)
					server.DecryptData(buf, n, client);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
			socket.Close();
		}
	}
}
