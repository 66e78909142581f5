/*
 * Colors an attached Entry's text white while the whole text parses as an int and red otherwise,
 * checking again on every text change.
 */
namespace RalriVio.Helpers
{
    public class IntValidationBehavior : Behavior<Entry>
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
            // Empty text, decimals and values outside the int range all fail TryParse, so they
            // turn red.
            bool isValid = int.TryParse(args.NewTextValue, out _);
            ((Entry)sender).TextColor = isValid ? Colors.White : Colors.Red;
        }
    }
}
