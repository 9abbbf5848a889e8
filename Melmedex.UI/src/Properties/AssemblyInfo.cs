using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Melmedex.Tests")]
