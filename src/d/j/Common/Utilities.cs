/*
 * Keeps one shared EitherBuilder instance, hidden from debugger variable views.
 */
using System.Diagnostics;
using static FSharpx.Choice;

namespace d.j.Common
{
  internal static class Utilities
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly EitherBuilder Either = new EitherBuilder();
  }
}
