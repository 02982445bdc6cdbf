/*
 * Contract for integration models that carry a readable, settable cookie string.
 */
namespace Alrifen.InfoSmartCity.Common.Model.Integration
{
    public interface ICookieEntity
    {
        string Cookie { get; set; }
    }
}
