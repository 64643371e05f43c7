/*
 * Attaches to an Entry and rewrites typed text in upper case, leaving deletions and blank text
 * alone.
 */
using System;
using Xamarin.Forms;

namespace TeltaLor.Behaviors
{
    public class EntryUppercaseMask : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry entry)
        {
            // Subscribing on attach and unsubscribing on detach ties the handler to the Entry only
            // while the behavior is attached.
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            if (String.IsNullOrWhiteSpace(args.NewTextValue))
            {
                return;
            }
            // Shorter text means the user deleted, so it is left as typed; example: "abc" to "ab"
            // stays "ab", while "ab" to "abc" becomes "ABC".
            if ((args.OldTextValue != null) && args.NewTextValue.Length < args.OldTextValue.Length)
            {
                return;
            }

            ((Entry) sender).Text = args.NewTextValue.ToUpperInvariant();
        }
    }
}
