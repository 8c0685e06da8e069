/*
 * Drives the SSLApi server through real TLS handshakes with openssl s_client on a loopback socket.
 * A class fixture makes a CA once, with a server and a client certificate signed by it. Each test
 * builds its own SSLServer. Run wires the server's callbacks to record into an Exchange, then
 * feeds bytes from the accepted socket into DecryptData until the server answers the client's
 * close. The last two tests need no client: they check Initialize's error messages and the plain
 * pass-through of a control channel.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using SSLApi;
using SSLApi.Common.Exceptions;
using SSLApi.Common.Misc;
using Xunit;

// A CA, a server and a client certificate; the server's key also encrypted.
public class TlsFiles : OpensslFiles
{
	public TlsFiles()
	{
		// The CA is self-signed with an unencrypted key, so the signing commands below need no
		// passphrase.
		Openssl.Run("req -x509 -newkey rsa:2048 -nodes -keyout ca.key -out ca.crt -days 2 -subj /CN=TestCA", Dir);
		foreach (string name in new[] { "server", "client" })
		{
			Openssl.Run("req -newkey rsa:2048 -nodes -keyout " + name + ".key -out " + name + ".csr -subj /CN=" + name, Dir);
			// -CAcreateserial creates the CA's serial-number file if it does not exist yet.
			Openssl.Run("x509 -req -in " + name + ".csr -CA ca.crt -CAkey ca.key -CAcreateserial -days 2 -out " + name + ".crt", Dir);
		}
		// An AES-256-encrypted copy of the server key, for loading with a passphrase.
		Openssl.Run("pkey -in server.key -aes256 -passout pass:secret -out server.enc.key", Dir);
		// The client certificate in DER form, the bytes a reported certificate's CertData is
		// compared with.
		Openssl.Run("x509 -in client.crt -outform DER -out client.der", Dir);
	}
}

public class TlsTests : IClassFixture<TlsFiles>
{
	readonly TlsFiles m_Files;

	public TlsTests(TlsFiles files)
	{
		m_Files = files;
	}

	/// <summary>
	/// CloseBytes stays null until the server has answered the close, and that ends the receive
	/// loop in Run.
	/// </summary>
	class Exchange
	{
		public StringBuilder Plain = new StringBuilder();
		public int HandShakes;
		public string Version, Cipher;
		public int VersionNumber;
		public byte[] CloseBytes;
		public List<CeriticateInfo> ClientCerts = new List<CeriticateInfo>();
	}

	// The host's part: accept one connection from `openssl s_client`, which
	// sends `input` and then its close_notify.
	Exchange Run(SSLServer server, string clientArgs, string input)
	{
		Exchange x = new Exchange();
		// Bytes the server has to send, such as its handshake answers, go straight back over the
		// same socket.
		server.DoWrite = (data, client) => { client.Socket.Send(data); return true; };
		server.DoPlainData = (data, client) => x.Plain.Append(Encoding.ASCII.GetString(data));
		server.DoHandShakeSuccess = client =>
		{
			x.HandShakes++;
			x.Version = client.NegotiatedVersion;
			x.Cipher = client.NegotiatedCipherName;
			x.VersionNumber = client.NegotiatedVersionNumber;
		};
		server.DoShutDown = (data, client) => { x.CloseBytes = data; client.Socket.Send(data); };
		server.DoClientCertVerify = info => x.ClientCerts.Add(info);

		// Port 0 lets the system pick a free port, which is read back before the client starts.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		// -no_ign_eof overrides the -ign_eof that -quiet implies, so s_client ends the session
		// when its input runs out.
		using (Process p = Openssl.Start("s_client -connect 127.0.0.1:" + port + " -quiet -no_ign_eof " + clientArgs, m_Files.Dir))
		{
			p.StandardInput.Write(input);
			p.StandardInput.Close();

			using (Socket socket = listener.AcceptSocket())
			using (SSLClient client = server.GetSSLClient(socket, socket, false))
			{
				// A stalled peer makes Receive throw after 20 seconds instead of hanging the test.
				socket.ReceiveTimeout = 20000;
				byte[] buf = new byte[65536];
				int n;
				// The loop ends once DoShutDown has run or the peer closes. An exception from
				// DecryptData, such as a refused client certificate, leaves Run and reaches the
				// test.
				while (x.CloseBytes == null && (n = socket.Receive(buf)) > 0)
					server.DecryptData(buf, n, client);
			}
			p.WaitForExit(20000);
		}
		listener.Stop();
		return x;
	}

	[Fact]
	public void HandshakeDeliversPlaintextAndAnswersTheClose()
	{
		using (SSLServer server = new SSLServer())
		{
			server.Initialize(m_Files["server.crt"], m_Files["server.enc.key"], "secret", null, SecurityProviderProtocol.PROT_SSL3);

			// more than a record, and more than the BIOs' first buffers
			string input = "USER anonymous\r\nSITE " + new string('x', 40000) + "\r\n";
			// The input is 16 + 5 + 40000 + 2 = 40023 bytes, more than two TLS records of at most
			// 16384 plaintext bytes, so the pieces must be rejoined in order.
			Exchange x = Run(server, "", input);

			Assert.Equal(1, x.HandShakes);
			Assert.Equal("TLSv1.3", x.Version);
			// 0x0304 is the wire version number of TLS 1.3.
			Assert.Equal(0x0304, x.VersionNumber);
			Assert.StartsWith("TLS_", x.Cipher);
			Assert.Equal(input, x.Plain.ToString());
			// our close_notify: one encrypted alert record
			Assert.NotNull(x.CloseBytes);
			// TLS 1.3 encrypted records carry the outer content type application_data, 0x17,
			// whatever they hold.
			Assert.Equal(0x17, x.CloseBytes[0]);
			Assert.Empty(x.ClientCerts);
		}
	}

	[Fact]
	public void ClientCertificateIsReportedWhenAsked()
	{
		using (SSLServer server = new SSLServer())
		{
			server.Initialize(m_Files["server.crt"], m_Files["server.key"], null, m_Files["ca.crt"], SecurityProviderProtocol.PROT_SSL3);
			// With the CA file given to Initialize, the client certificate signed by that CA is
			// expected to come back with CERT_OK.
			server.AskClientForAuth = true;

			Exchange x = Run(server, "-cert client.crt -key client.key", "PBSZ 0\r\n");

			Assert.Single(x.ClientCerts);
			Assert.Equal(ServerCertChainPolicyStatus.CERT_OK, x.ClientCerts[0].PolStatus);
			Assert.Equal(File.ReadAllBytes(m_Files["client.der"]), x.ClientCerts[0].CertData);
			Assert.Equal("PBSZ 0\r\n", x.Plain.ToString());
		}
	}

	[Fact]
	public void ClientWithoutCertificateIsRefusedWhenAsked()
	{
		using (SSLServer server = new SSLServer())
		{
			server.Initialize(m_Files["server.crt"], m_Files["server.key"], null, m_Files["ca.crt"], SecurityProviderProtocol.PROT_SSL3);
			server.AskClientForAuth = true;

			// Without -cert the client sends no certificate, and the refusal surfaces as an
			// SSLException out of Run.
			SSLException e = Assert.Throws<SSLException>(() => Run(server, "", "PBSZ 0\r\n"));
			Assert.Contains("peer did not return a certificate", e.Message);
		}
	}

	[Fact]
	public void InitializeThrowsOpenSSLsReason()
	{
		using (SSLServer server = new SSLServer())
		{
			SSLException e = Assert.Throws<SSLException>(() =>
				server.Initialize(m_Files["server.crt"], m_Files["server.enc.key"], "wrong", null, SecurityProviderProtocol.PROT_SSL3));
			Assert.Contains("bad decrypt", e.Message);
		}
		using (SSLServer server = new SSLServer())
		{
			SSLException e = Assert.Throws<SSLException>(() =>
				server.Initialize(m_Files["missing.crt"], m_Files["server.key"], null, null, SecurityProviderProtocol.PROT_SSL3));
			// The indexer only builds a path, so missing.crt names a file that was never made.
			Assert.Contains("missing.crt", e.Message);
		}
	}

	[Fact]
	public void ClearControlChannelPassesBytesThrough()
	{
		using (SSLServer server = new SSLServer())
		using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
		{
			server.Initialize(m_Files["server.crt"], m_Files["server.key"], null, null, SecurityProviderProtocol.PROT_SSL3);
			byte[] got = null;
			server.DoPlainData = (data, c) => got = data;

			// The socket is never connected. With ClearControlChannel set, the bytes are expected
			// to reach DoPlainData unchanged.
			using (SSLClient client = server.GetSSLClient(socket, socket, false))
			{
				client.ClearControlChannel = true;
				byte[] buf = Encoding.ASCII.GetBytes("AUTH TLS\r\n....");
				// Only the first 10 bytes are passed, so the trailing dots show that the count,
				// not the array length, bounds the data.
				server.DecryptData(buf, 10, client);
			}
			Assert.Equal("AUTH TLS\r\n", Encoding.ASCII.GetString(got));
		}
	}
}
