/*
 * Pairs a display string with an optional integer Value and an arbitrary Tag object, so code that
 * shows objects by calling ToString sees only Text.
 */
namespace FlexTime {
    public class ListItem {
        public int Value;
        public object Tag;
        public string Text = "";
        public ListItem(string text) {
            this.Text = text;
        }
        public ListItem(string text, int value) {
            this.Text = text;
            this.Value = value;
        }
        public ListItem(string text, object tag) {
            this.Text = text;
            this.Tag = tag;
        }
        public ListItem(string text, int value, object tag) {
            this.Text = text;
            this.Value = value;
            this.Tag = tag;
        }
        /// <summary>
        /// Returning Text shows the label instead of the type name.
        /// </summary>
        public override string ToString() {
            return Text;
        }
    }
}
