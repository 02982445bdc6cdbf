/*
 * Shows pages in a master-detail layout whose master is a menu of commands and whose detail is a
 * navigation page. Picking a menu item runs its command, NavigateAsync and PopToPageAsync change
 * the detail stack, and NavigateAsync then hides the menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using DorteTia.Mobile.Model;
namespace DorteTia.Mobile.Views
{
	public class NavigationMenuView : MasterDetailPage
	{
		MenuPanel _menuPanel;
		public NavigationMenuView(Page page, List<UICommand> commands, ListView listViewTemplate = null)
        {
            _menuPanel = new MenuPanel(commands, listViewTemplate);
            _menuPanel.MenuListView.ItemSelected += MenuListView_ItemSelected;
            Master = _menuPanel;
			Detail = new MyNavigationPage(page);
		}

		void MenuListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing the selection below raises ItemSelected again with no item; this check
			// stops that second event from running a command.
			if (_menuPanel.MenuListView.SelectedItem == null) return;
			var command = (UICommand)e.SelectedItem;
			_menuPanel.MenuListView.SelectedItem = null;
			command.Execute(sender, new UIMenuCommandArgs { Command = command });
		}

		public override bool ShouldShowToolbarButton()
		{
			 return true; 
		}
		public async void NavigateAsync(Page page, bool doPush = true, bool doOverride = false, string backButtonTitle = null)
		{
			try
			{
				if (doPush)
				{
					// With doOverride the current top page is popped first, so the new page
					// replaces it instead of stacking on it.
					if (doOverride)
						await (Detail as NavigationPage).PopAsync();

					// Pushing a page that is already in the stack does nothing, so it is moved to the top.
					if ((Detail as NavigationPage).CurrentPage != page && (Detail as NavigationPage).Navigation.NavigationStack.Contains(page))
						(Detail as NavigationPage).Navigation.RemovePage(page);
					await (Detail as NavigationPage).PushAsync(page);
				}
				else
					Detail = page is NavigationPage ? page : new MyNavigationPage(page);
				if (backButtonTitle != null)
					NavigationPage.SetBackButtonTitle(page, backButtonTitle);
			}
			catch (Exception ex)
			{
				// For this error a new instance of the page's type is built with its parameterless
				// constructor and pushed; any other exception is swallowed.
				if (ex.Message == "Element is already the child of another element.")
				{
                    var x = Activator.CreateInstance(page.GetType());
					await (Detail as NavigationPage).PushAsync(x as Page);
				}
			}
			finally
			{
				// Runs after success and failure alike, so the menu always closes and loses its
				// highlight.
				_menuPanel.MenuListView.SelectedItem = null;
				IsPresented = false;
			}
		}

		public async void PopToPageAsync(Page page)
		{
			var nav = this.Detail as NavigationPage;
			await nav.PopToRootAsync();
			await nav.PushAsync(page);
		}

		public void SetIsPresented(bool value)
		{
			IsPresented = value;
		}

		class MyNavigationPage : NavigationPage
		{
			public MyNavigationPage(Page root) : base(root) { }

			protected override bool OnBackButtonPressed()
			{
				return base.OnBackButtonPressed();
			}
		}
	}
}
