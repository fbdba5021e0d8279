/*
 * Keeps one shared ConditionBuilder internally and returns that same instance from the public
 * lowercase condition property on every read.
 */
using System.Diagnostics;

namespace d.j.Common
{
  internal static class Condition
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly Addon.Common.Condition.ConditionBuilder Builder = new Addon.Common.Condition.ConditionBuilder();
  }
}

namespace Addon.Common
{
  public static partial class Condition
  {
    public static ConditionBuilder condition
    {
      // The global:: prefix is needed because Condition here would resolve to this enclosing
      // class.
      get { return global::d.j.Common.Condition.Builder; }
    }
  }
}
