// Stand-in for Unity: the host (and its tests) read the scene's inner lists to print it.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Host")]
[assembly: InternalsVisibleTo("STEPS.Tests")]
