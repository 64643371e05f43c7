/*
 * A marker attribute with no behaviour of its own. It is placed on the API holder class and its
 * nested implementation, and only carries two flags.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace TeltaLorRefitInternalGenerated
{
    [AttributeUsage (AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Delegate |
                     AttributeTargets.Enum | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Property)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ExcludeFromCodeCoverage]
    internal sealed class PreserveAttribute : Attribute
    {
        public PreserveAttribute ()
        {
        }

        /// <summary>
        /// These are public fields rather than properties, so they can still be set by named
        /// argument where the attribute is applied.
        /// </summary>
        public bool AllMembers;
        public bool Conditional;
    }
}
