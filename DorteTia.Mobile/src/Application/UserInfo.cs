/*
 * Exposes one static cookie container shared by the whole application.
 */
using System.Net;

namespace DorteTia.Mobile.Application
{
 public class UserInfo
 {
  public UserInfo()
  {
  }

  public static CookieContainer CookieContainer = new CookieContainer();
 }
}
