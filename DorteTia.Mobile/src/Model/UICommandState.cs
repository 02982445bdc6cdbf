using Xamarin.Forms;

namespace DorteTia.Mobile.Model
{
    /// <summary>
    /// Defines the state of command, which can be set by the application to a command.
    /// </summary>
	public enum UICommandState
    {
        /// <summary>
        /// The command is in normal default state.
        /// </summary>
        None = 0,

        /// <summary>
        /// The command is selected.
        /// </summary>
        Selected = 1,

        /// <summary>
        /// The command is unselected.
        /// </summary>
        Unselected = 2,

        /// <summary>
        /// The command has undefined state, e.g. todefine that editing of a property is disallowed.
        /// </summary>
        Undefined = 3
    }
}
