using AddOn.Interfaces.V1;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Addon.Common
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class UtilitiesV1
    {
        public sealed class LoadParameterMsgs : Utilities.ParameterMsgs<LoadParameterMsgs, LoadParametersV1>
        {
        }

        /// <summary>
        /// Keeps the latest LoadParametersV1 for the whole process and replies None until one is loaded.
        /// </summary>
        public static FSharpMailboxProcessor<LoadParameterMsgs> ParameterStateV1 { get; } =
            FSharpMailboxProcessor<LoadParameterMsgs>.Start(new Utilities.ParameterLoop<LoadParameterMsgs, LoadParametersV1>(), null);
    }
}
