/*
 * Extends the standard command interface with an Execute that takes a sender and typed
 * CommandArgs.
 */
using Xamarin.Forms;
using System.Windows.Input;
using Xamarin.Forms.Maps;

namespace DorteTia.Mobile.Model
{
      public interface ICommand<T> : ICommand where T: CommandArgs
    {
        void Execute(object sender, T args);   
    }
}
