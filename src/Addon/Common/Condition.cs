namespace Addon.Common
{
    public static partial class Condition
    {
        /// <summary>
        /// The builder behind Condition.condition; no job of the add-on builds a condition with it.
        /// </summary>
        public sealed class ConditionBuilder
        {
        }
    }
}
