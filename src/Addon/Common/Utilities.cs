/*
 * Holds the helpers the add-on's steps share. ChoiceMessage names why a step gave no value, and
 * OptionToChoice turns an F# option into a two-case choice with such a message on the failure
 * side. ParseISO8601 reads stored UTC times, and GetTranslation reads a text out of the assembly's
 * embedded Translations.json by composing PropertyLookup and TextOfJson through OptionModule.Bind
 * and Map, so a missing language or key falls through as None to the failure case. ParameterMsgs,
 * ParameterLoop and ParameterHandler make up a mailbox that keeps the latest loaded parameters:
 * Load replaces the value and GetAdapters gets it back through a reply channel. No mutable field
 * is shared; the state passes from one handler object to the next.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using FSharp.Data;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Addon.Common
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Utilities
    {
        /// <summary>
        /// The enum has a single member, the only action name a ChoiceMessage.Action can carry.
        /// </summary>
        public enum AddonActionStrings
        {
            SetAppstateValue
        }

        /// <summary>
        /// Why a step did not produce its value: a reason not to trigger, an action taken, or an
        /// exception with its context.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class ChoiceMessage
        {
            /// <summary>
            /// Only code in this assembly can derive, so elsewhere a ChoiceMessage is always one of
            /// the three nested cases.
            /// </summary>
            internal ChoiceMessage()
            {
            }

            /// <summary>
            /// This is the only public factory shown; Action and Except have internal constructors,
            /// so only this assembly builds them.
            /// </summary>
            public static ChoiceMessage NewDoNotTrigger(Tuple<string, FSharpOption<string>> item)
            {
                return new DoNotTrigger(item);
            }

            /// <summary>
            /// A type test that is true only for the DoNotTrigger case.
            /// </summary>
            public bool IsDoNotTrigger
            {
                get { return this is DoNotTrigger; }
            }

            public sealed class DoNotTrigger : ChoiceMessage
            {
                /// <summary>
                /// A reason key and an optional detail. GetTranslation fills it as
                /// ("failure_missing_resource", Some "Translations.json") or, for language "de" and
                /// key "Title", as ("failure_missing_translation", Some "de_Title").
                /// </summary>
                public Tuple<string, FSharpOption<string>> Item { get; }

                internal DoNotTrigger(Tuple<string, FSharpOption<string>> item)
                {
                    this.Item = item;
                }
            }

            public sealed class Action : ChoiceMessage
            {
                /// <summary>
                /// The action taken and an optional value that goes with it.
                /// </summary>
                public Tuple<AddonActionStrings, FSharpOption<string>> Item { get; }

                internal Action(Tuple<AddonActionStrings, FSharpOption<string>> item)
                {
                    this.Item = item;
                }
            }

            public sealed class Except : ChoiceMessage
            {
                public Tuple<Exception, string> Item { get; }

                internal Except(Tuple<Exception, string> item)
                {
                    this.Item = item;
                }
            }
        }

        /// <summary>
        /// F# represents None as null at run time, so the null test detects None. Some 5 with
        /// failure f gives Choice1Of2 5, and None gives Choice2Of2 f. The caller builds the failure
        /// value even when the option is Some.
        /// </summary>
        public static FSharpChoice<T, TFailure> OptionToChoice<TFailure, T>(TFailure failure, FSharpOption<T> option)
        {
            if (option == null)
                return FSharpChoice<T, TFailure>.NewChoice2Of2(failure);
            return FSharpChoice<T, TFailure>.NewChoice1Of2(option.Value);
        }

        /// <summary>
        /// Reads a "yyyy-MM-ddTHH:mm:ss.FFFFFFFZ" text, with or without the fraction, back as a UTC
        /// time, whatever the local time zone.
        /// </summary>
        public static Tuple<bool, DateTime> ParseISO8601(string text)
        {
            // On failure TryParseExact leaves this as DateTime.MinValue, so callers must check the
            // bool first.
            DateTime value;
            // T and Z are literal characters in this pattern. AssumeUniversal reads the digits as
            // UTC, and AdjustToUniversal keeps the result as a UTC value rather than converting it
            // to local time. Seven F digits reach the 100 ns tick, so a time written with this
            // same pattern reads back equal.
            bool parsed = DateTime.TryParseExact(text, "yyyy-MM-ddTHH:mm:ss.FFFFFFFZ", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out value);
            return new Tuple<bool, DateTime>(parsed, value);
        }

        /// <summary>
        /// Looks the key up for the language in the Translations.json resource of the assembly. A
        /// language or key that is not there gives DoNotTrigger, which callers take as missing.
        /// </summary>
        public static FSharpChoice<string, ChoiceMessage> GetTranslation(string key, string language, Assembly assembly)
        {
            // Array.Find takes the first resource name that ends with Translations.json, whatever
            // prefix it carries, and gives null when there is none.
            string resourceName = Array.Find(assembly.GetManifestResourceNames(), name => name.EndsWith("Translations.json", StringComparison.Ordinal));
            if (resourceName == null)
                return FSharpChoice<string, ChoiceMessage>.NewChoice2Of2(ChoiceMessage.NewDoNotTrigger(new Tuple<string, FSharpOption<string>>("failure_missing_resource", FSharpOption<string>.Some("Translations.json"))));
            // The resource is opened and parsed again on every call, and text that is not valid
            // JSON makes JsonValue.Parse throw instead of giving a choice.
            JsonValue translations;
            using (StreamReader reader = new StreamReader(assembly.GetManifestResourceStream(resourceName)))
                translations = JsonValue.Parse(reader.ReadToEnd());
            // The JSON is read as an object of languages, each an object of keys, so "de" then
            // "Title" finds translations.de.Title. A missing level at either step gives None.
            FSharpOption<JsonValue> text = OptionModule.Bind(new PropertyLookup(key), JsonExtensions.TryGetProperty(translations, language));
            // None becomes DoNotTrigger with language and key joined by an underscore; a found
            // value becomes Choice1Of2 with its text.
            return OptionToChoice(
                ChoiceMessage.NewDoNotTrigger(new Tuple<string, FSharpOption<string>>("failure_missing_translation", FSharpOption<string>.Some(language + "_" + key))),
                OptionModule.Map(new TextOfJson(), text));
        }

        /// <summary>
        /// The F# function value passed to OptionModule.Bind. It captures the key at construction
        /// and looks it up inside one language's object.
        /// </summary>
        [Serializable]
        internal sealed class PropertyLookup : FSharpFunc<JsonValue, FSharpOption<JsonValue>>
        {
            public string key;

            internal PropertyLookup(string key)
            {
                this.key = key;
            }

            public override FSharpOption<JsonValue> Invoke(JsonValue texts)
            {
                return JsonExtensions.TryGetProperty(texts, key);
            }
        }

        /// <summary>
        /// The function value passed to OptionModule.Map that turns the found JSON value into a
        /// string.
        /// </summary>
        [Serializable]
        internal sealed class TextOfJson : FSharpFunc<JsonValue, string>
        {
            public override string Invoke(JsonValue text)
            {
                return JsonExtensions.AsString(text, null);
            }
        }

        /// <summary>
        /// A message to a parameter state: Load keeps its parameters as the latest, GetAdapters
        /// asks for the latest through its reply channel.
        /// </summary>
        [Serializable]
        public abstract class ParameterMsgs<TMsg, T> where TMsg : ParameterMsgs<TMsg, T>, new()
        {
            /// <summary>
            /// Exactly one of these two fields is set by each factory. The handler tells the cases
            /// apart only by replyChannel, so a message made with new TMsg() and neither factory
            /// acts as a Load of None and clears the state.
            /// </summary>
            internal FSharpOption<T> loaded;
            internal FSharpAsyncReplyChannel<FSharpOption<T>> replyChannel;

            public static TMsg NewLoad(T item)
            {
                TMsg msg = new TMsg();
                msg.loaded = FSharpOption<T>.Some(item);
                return msg;
            }

            /// <summary>
            /// The channel comes from the mailbox's PostAndReply or PostAndAsyncReply, which hand
            /// it to a message builder such as this and wait for the Reply.
            /// </summary>
            public static TMsg NewGetAdapters(FSharpAsyncReplyChannel<FSharpOption<T>> item)
            {
                TMsg msg = new TMsg();
                msg.replyChannel = item;
                return msg;
            }
        }

        /// <summary>
        /// The body of a parameter state mailbox: it starts with None and replies with the latest
        /// loaded parameters.
        /// </summary>
        [Serializable]
        public class ParameterLoop<TMsg, T> : FSharpFunc<FSharpMailboxProcessor<TMsg>, FSharpAsync<Unit>> where TMsg : ParameterMsgs<TMsg, T>, new()
        {
            /// <summary>
            /// Starts the mailbox loop with no parameters loaded. Passing null as the Receive
            /// timeout means None, so it waits with no time limit.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(FSharpMailboxProcessor<TMsg> inbox)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(inbox.Receive(null), new ParameterHandler<TMsg, T>(inbox, null));
            }
        }

        [Serializable]
        internal sealed class ParameterHandler<TMsg, T> : FSharpFunc<TMsg, FSharpAsync<Unit>> where TMsg : ParameterMsgs<TMsg, T>, new()
        {
            /// <summary>
            /// The mailbox this handler keeps receiving from; each new handler gets the same one.
            /// </summary>
            public FSharpMailboxProcessor<TMsg> inbox;
            /// <summary>
            /// The state of the loop; it is never changed in place, and each message creates a new
            /// handler carrying the next value.
            /// </summary>
            public FSharpOption<T> latest;

            internal ParameterHandler(FSharpMailboxProcessor<TMsg> inbox, FSharpOption<T> latest)
            {
                this.inbox = inbox;
                this.latest = latest;
            }

            /// <summary>
            /// Given GetAdapters, Load a, GetAdapters, Load b, the replies are None, then Some a,
            /// and the state ends as Some b. A reply always carries the value from before the
            /// message, and it never changes the state.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(TMsg msg)
            {
                FSharpOption<T> next = latest;
                if (msg.replyChannel == null)
                    next = msg.loaded;
                else
                    msg.replyChannel.Reply(latest);
                // Binding the next Receive continues the loop, so messages are handled one at a
                // time in the order they arrive and no lock is needed.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(inbox.Receive(null), new ParameterHandler<TMsg, T>(inbox, next));
            }
        }
    }
}
