/*
 * Keeps one F# mailbox agent for parameter-load messages, started by the static constructor on
 * first use of the class, so callers share a single running agent.
 */
using System.Threading;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;

namespace d.j.Common
{
    #region UtilitiesV5Module

    internal static class UtilitiesV5
    {
        internal static readonly Microsoft.FSharp.Control.FSharpMailboxProcessor<Addon.Common.UtilitiesV5.LoadParameterMsgsV5> ParameterMailbox;

        internal static int MessageCount;

        static UtilitiesV5()
        {
            // Passing None gives the agent no cancellation token to stop it.
            d.j.Common.UtilitiesV5.ParameterMailbox = FSharpMailboxProcessor<Addon.Common.UtilitiesV5.LoadParameterMsgsV5>.Start(
                new Addon.Common.UtilitiesV5.MailboxLoop(),
                FSharpOption<CancellationToken>.None);
        }
    }
    #endregion
}
