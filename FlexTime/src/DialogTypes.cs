/*
 * Enum with two values, New and Edit, naming a dialog's kind.
 */
namespace FlexTime {

    public enum DialogTypes {
        New,
        Edit
    }
}
