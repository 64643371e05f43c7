/*
 * Attaches to an Entry and strips trailing whitespace as text grows, so a space typed at the end
 * is removed at once.
 */
using System;
using Xamarin.Forms;

namespace TeltaLor.Behaviors
{
    public class NoSpacesMask : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry entry)
        {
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
            // Blank or whitespace-only text returns early, so a lone space is kept.
            if (String.IsNullOrWhiteSpace(args.NewTextValue))
            {
                return;
            }

            // Holds when there is no previous text or the new text is not shorter; example: "ab"
            // to "ab " becomes "ab", while deletions and spaces inside the text are left alone.
            if ((args.OldTextValue != null) == false ||
                (args.NewTextValue.Length < args.OldTextValue.Length) == false)
                ((Entry) sender).Text = args.NewTextValue.TrimEnd();
        }
    }
}
