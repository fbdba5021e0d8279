using Addon.Interfaces.V3;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Addon.Common
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class UtilitiesV3
    {
        public sealed class LoadParameterMsgsV3 : Utilities.ParameterMsgs<LoadParameterMsgsV3, LoadParametersV3>
        {
        }

        /// <summary>
        /// Keeps the latest LoadParametersV3 for the whole process and replies None until one is loaded.
        /// </summary>
        public static FSharpMailboxProcessor<LoadParameterMsgsV3> ParameterStateV3 { get; } =
            FSharpMailboxProcessor<LoadParameterMsgsV3>.Start(new Utilities.ParameterLoop<LoadParameterMsgsV3, LoadParametersV3>(), null);
    }
}
