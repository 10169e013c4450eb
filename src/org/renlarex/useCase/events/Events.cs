/*
 * Relays map mouse-down events and menu item clicks to any number of subscribers. Handled is
 * passed by reference, so each handler sees, and can change, the flag left by earlier handlers.
 */
namespace org.renlarex.useCase.events
{
    public delegate void MapMouseDownEventHandler(int Button, int Shift, int x, int y, ref bool Handled);
    public delegate void ItemClickedEventHandler(string ItemName, ref bool Handled);

    /// <summary>
    /// Passes MapWindow's map clicks and menu clicks on to the forms that listen.
    /// </summary>
    public class Events
    {
        public event MapMouseDownEventHandler MapMouseDownEvent;
        public event ItemClickedEventHandler ItemClickedEvent;

        public void FireMapMouseDownEvent(int Button, int Shift, int x, int y, ref bool Handled)
        {
            // With no subscribers, firing does nothing and Handled keeps the caller's value.
            if (this.MapMouseDownEvent != null)
                this.MapMouseDownEvent(Button, Shift, x, y, ref Handled);
        }

        public void FireItemClickedEvent(string ItemName, ref bool Handled)
        {
            if (this.ItemClickedEvent != null)
                this.ItemClickedEvent(ItemName, ref Handled);
        }
    }
}
