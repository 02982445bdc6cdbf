using System;

namespace DorteTia.Mobile.Model
{
    /// <summary>
    /// A menu entry; scripts build it and set OnExecute through onUICommandExecute.
    /// </summary>
    public class UICommand
    {
        public string Key { get; set; }
        public string Title { get; set; }
        public string Icon { get; set; }
        public string HomePageIcon { get; set; }
        /// <summary>
        /// Service codes that show the command; null shows it to everybody.
        /// </summary>
        public string[] Roles { get; set; }
        public Action<object, CommandArgs> OnExecute { get; set; }

        public void Execute(object sender, CommandArgs args)
        {
            OnExecute?.Invoke(sender, args);
        }
    }
}
