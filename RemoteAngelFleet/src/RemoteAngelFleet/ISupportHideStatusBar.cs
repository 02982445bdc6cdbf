/*
 * Contract for an object that can hide the status bar on request.
 */
namespace RemoteAngelFleet {
    public interface ISupportHideStatusBar {
        void HideStatusBar();
    }
}
