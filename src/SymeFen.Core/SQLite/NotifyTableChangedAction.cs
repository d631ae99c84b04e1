/*
 * Names the kind of row change made to a table.
 */
namespace SQLite
{ 
    public enum NotifyTableChangedAction
    {
        Insert,
        Update,
        Delete,
    }
}
