/*
 * Contract for a component that supplies a connection string on request.
 */
namespace DorteTia.Mobile
{
    public interface IGetConnectionString
    {
        string GetConnectionString();
    }
}
