using System.Runtime.CompilerServices;

// The example shows FormOffline with this machine's offline code (common, clsHDDInfo); the tests reach
// the licence handler's rules and the client.
[assembly: InternalsVisibleTo("LicenseExample")]
[assembly: InternalsVisibleTo("Pelrira.Tests")]
