/*
 * Starts the openssl command-line tool with every standard stream redirected, and gives each user
 * a fresh scratch folder whose files are reached by name through an indexer.
 */
using System;
using System.Diagnostics;
using System.IO;

// Runs the openssl command line: keys, certificates and TLS clients for the tests.
static class Openssl
{
	public static Process Start(string args, string dir)
	{
		ProcessStartInfo psi = new ProcessStartInfo("openssl", args)
		{
			WorkingDirectory = dir,
			UseShellExecute = false,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		};
		Process p = Process.Start(psi);
		// Both output streams are read asynchronously into empty handlers, so openssl never blocks
		// on a full pipe while its output is thrown away.
		p.OutputDataReceived += (s, e) => { };
		p.ErrorDataReceived += (s, e) => { };
		p.BeginOutputReadLine();
		p.BeginErrorReadLine();
		return p;
	}

	public static void Run(string args, string dir)
	{
		using (Process p = Start(args, dir))
		{
			p.StandardInput.Close();
			if (!p.WaitForExit(60000) || p.ExitCode != 0)
				throw new Exception("openssl " + args + " failed");
		}
	}

}

// A temporary folder of files made by openssl.
public class OpensslFiles
{
	public readonly string Dir = Path.Combine(Path.GetTempPath(), "security-tests-" + Guid.NewGuid().ToString("N"));

	public OpensslFiles()
	{
		Directory.CreateDirectory(Dir);
	}

	public string this[string name] => Path.Combine(Dir, name);
}
