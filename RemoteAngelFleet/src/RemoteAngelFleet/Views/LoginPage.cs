/*
 * Drives the login screen, an HTML page in a web view whose "login" callback hands back an
 * InputUser. A login hashes the password with SHA1, checks connectivity and calls
 * RemoteAngel.LoginAsync. It accepts only an authenticated profile whose customer type id is 0 or
 * 2. On success it stores the profile locally if RememberMe is set, refreshes the navigation menu
 * and opens the home page. Each failure ends with an alert. DoLogout deletes every stored
 * UserProfile, and the page is translated to the UI culture once LoginView.html has loaded.
 */
using System;
using DorteTia.Mobile.Application;
using DorteTia.Mobile.DataAccess;
using Alrifen.InfoSmartCity.Common.Model.Integration;
using RemoteAngelFleet.Resources;
using RemoteAngelFleet.Services.Business;
using Xamarin.Forms;
using XLabs.Forms.Controls;
using Plugin.Connectivity;
using System.Globalization;

using DorteTia.Mobile.Crypto;
using Alrifen.Mobile;

namespace RemoteAngelFleet.Views
{
	public class LoginPage : WebViewPage
	{
		private static string userLanguage;

		public LoginPage() : base()
		{
			this.Title = AppResources.LoginBarTitle;

		}

		/// <summary>
		/// There are three failure paths: offline shows the connection alert, a null profile shows
		/// the failed-login alert, and a returned but rejected profile clears the form and shows
		/// the failed-login alert.
		/// </summary>
		private async void Login_Clicked(InputUser user)
		{
			LoginRequestModel model = GetLoginRequestModel(user);
			bool retVal = false;
			UserProfile profile = null;
			if (CrossConnectivity.Current.IsConnected)
			{
				this.ShowBusyIndicator();
				if (model != null)
				{
					profile = await RemoteAngel.LoginAsync(model);
					if(profile != null)
					{
						// For example, a profile with CustomerTypeId 1 and IsAuthenticated true
						// leaves retVal false, so it takes the clearLogin branch below.
						if((profile.CustomerTypeId == 0) || (profile.CustomerTypeId == 2))
						{
							retVal = profile.IsAuthenticated;
						}
					}
					else
					{
						this.HideBusyIndicator();
						Device.BeginInvokeOnMainThread(() => AlertHelper.FailedLoginAlert(this));
					}
				}
			}
			else
			{
				this.HideBusyIndicator();
				Device.BeginInvokeOnMainThread(() => AlertHelper.ConnectionErrorAlert(this));

			}
			if (retVal == true)
			{
				if (user.RememberMe)
				{
					// The profile is persisted only with RememberMe, and DoLogout removes it
					// again.
					DataAccess<UserProfile> userProfile = new DataAccess<UserProfile>();
					if(profile != null)
					{
						userProfile.PostItem(profile);
					}
				}
				this.HideBusyIndicator();
				// The menu is rebuilt before navigating so the home page sees the logged-in state.
				App.NavigationController.RefreshNavigationMenu(false);
				BaseNavigationController.NavigateTo(NavigationController.HOMEPAGE);
			}
			else if (profile != null && (retVal == false))
			{
				this.HideBusyIndicator();
				Device.BeginInvokeOnMainThread(() =>
				{
					WebView.CallJsFunction("clearLogin");
					AlertHelper.FailedLoginAlert(this);
				});
			}
		}

		private static LoginRequestModel GetLoginRequestModel(InputUser user)
		{
			// Only the SHA1 hash of the password, computed on the device, goes into the request.
			return new LoginRequestModel()
			{
				Username = user.Username,
				Password = (new SHA1()).CalculateHash(user.Password),
				DeviceType = "",
				RegistrationId = "",
			};
		}

		public void DoLogout()
		{
			var userProfileDataAccess = new DataAccess<UserProfile>();
			if (userProfileDataAccess != null)
			{
				userProfileDataAccess.DeleteAll<UserProfile>();
			}
		}

	    protected override void OnInitializeWebViewAsync(ExtendedWebView webView)
	    {
		    // The culture captured here is sent by SetLanguage after the login HTML finishes
		    // navigating.
		    userLanguage = System.Globalization.CultureInfo.CurrentUICulture.ToString();
		    WebView.LoadHTMLFromFile("LoginView.html", "Content");
		    WebView.RegisterCallback<InputUser>("login", Login_Clicked);
		    WebView.Navigated += WebView_Navigated;
	    }

        private void SetLanguage()
        {
            WebView.CallJsFunction("translate", userLanguage);
        }

        private void WebView_Navigated(object sender, CookieNavigatedEventArgs args)
        {
            if (args.Url.EndsWith("LoginView.html"))
            {
                SetLanguage();
            }
        }
	}

    /// <summary>
    /// The object the "login" JavaScript callback delivers to Login_Clicked.
    /// </summary>
    public class InputUser
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public bool RememberMe { get; set; }
        public InputUser(string username, string password, bool rememberMe)
        {
            this.Username = username;
            this.Password = password;
            this.RememberMe = rememberMe;
        }
    }
}
