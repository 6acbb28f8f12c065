using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Pelrira.Reports.Design")]
[assembly: InternalsVisibleTo("Pelrira.Reports.Preview")]
[assembly: InternalsVisibleTo("Pelrira.Reports.Tests")]
[assembly: InternalsVisibleTo("Pelrira.Reports.Kinds.Tests")]
[assembly: InternalsVisibleTo("Pelrira.Reports.Preview.Tests")]
[assembly: InternalsVisibleTo("Pelrira.Reports.Design.Tests")]
