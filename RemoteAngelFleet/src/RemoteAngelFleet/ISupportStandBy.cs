/*
 * Contract for switching stand-by on or off with one boolean flag.
 */
namespace RemoteAngelFleet {
    public interface ISupportStandBy {
        void EnableStandBy(bool enabled);
    }
}
