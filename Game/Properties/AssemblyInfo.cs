// The Player builds the scenes from the Config's internal level list; the tests reach internal state.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Player")]
[assembly: InternalsVisibleTo("Tests")]
