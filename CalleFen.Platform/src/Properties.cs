using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("CalleFen.Platform.Tests")]
