/*
 * Declares an exception type that adds no members to Exception.
 */
using System;

namespace DorteTia.Mobile.Networking
{
    public class NotConnectedException : Exception
    {
    }
}
