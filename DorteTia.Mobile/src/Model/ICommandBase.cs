using System;

namespace DorteTia.Mobile.Model
{
    /// <summary>
    /// A command handler, known by its Id; ICommand&lt;T&gt; adds the typed Execute.
    /// </summary>
    public interface ICommand
    {
        Guid Id { get; set; }
    }
}
