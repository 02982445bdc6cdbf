namespace DorteTia.Mobile.Threading
{
    // Define a delegate type to match the desired method signature.
    public delegate void TimerCallback(object state);
}
