// The setup program's part of the installation: after the files are copied into the install
// folder, it runs the Install custom action (initialsetup) with that folder, as the Windows
// Installer would. Mono's installutil does not load it, so this does.
//   mcs -r:bin/install_itpsetup.dll -r:System.Configuration.Install install_itpsetup/example/setup.cs -out:bin/setup.exe
//   mono bin/setup.exe <install folder>
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;

class setup
{
	[STAThread]
	static void Main(string[] args)
	{
		string dir = Path.GetFullPath(args.Length > 0 ? args[0] : ".");
		install_itpsetup.initialsetup step = new install_itpsetup.initialsetup();
		step.Context = new InstallContext();
		step.Context.Parameters["assemblypath"] = Path.Combine(dir, "almelix.exe");	// Mono lower-cases values given as arguments
		step.Install(new Hashtable());
	}
}
