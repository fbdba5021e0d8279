using Addon.Interfaces.V3;
using Microsoft.FSharp.Core;

namespace Addon.Common
{
    /// <summary>
    /// Mirrors UtilitiesV3; only d.j.Common.UtilitiesV5 starts a mailbox with it.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class UtilitiesV5
    {
        public sealed class LoadParameterMsgsV5 : Utilities.ParameterMsgs<LoadParameterMsgsV5, LoadParametersV3>
        {
        }

        public sealed class MailboxLoop : Utilities.ParameterLoop<LoadParameterMsgsV5, LoadParametersV3>
        {
        }
    }
}
