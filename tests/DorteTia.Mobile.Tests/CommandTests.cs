/*
 * Tests command dispatch through ApplicationManager, where CLR subscribers are added and removed
 * by delegate or by argument type and script hooks are registered through Evaluate. They also
 * cover the navigation menu's selection path and App's orientation reports. Each constructor calls
 * Device.Start, so the static Device setup has run before any test. ApplicationManager and App are
 * static and shared across tests, so every test removes the subscribers it added.
 */
using System;
using System.Collections.Generic;
using DorteTia.Mobile.Model;
using DorteTia.Mobile.Views;
using Xamarin.Forms;
using Xunit;

namespace DorteTia.Mobile.Tests
{
    public class CommandTests
    {
        public CommandTests()
        {
            Device.Start();
        }

        [Fact]
        public void ShowMenuAndShowLoginNotifyInOrder()
        {
            var order = new List<string>();
            ApplicationManager.Evaluate("var order = [];");
            ApplicationManager.Evaluate(@"
                onMenuShowing(function () { order.push('menu showing'); });
                onMenuShowed(function () { order.push('menu showed'); });
                onLoginShowing(function () { order.push('login showing'); });
                onLoginShowed(function () { order.push('login showed'); });");
            Action<object, ShowMenuCommandArgs> menu = (s, e) => ApplicationManager.Evaluate("order.push('menu " + e.Commands.Count + "')");
            Action login = () => ApplicationManager.Evaluate("order.push('login')");
            ApplicationManager.Subscribe(menu);
            ApplicationManager.Subscribe(typeof(LoginCommandArgs), login);
            // The same delegate is subscribed twice, but the expected string has one 'login' and
            // nothing after the single Unsubscribe. So a repeated subscription is delivered once
            // and one Unsubscribe removes it.
            ApplicationManager.Subscribe(typeof(LoginCommandArgs), login);

            App.ApplicationManager.ShowMenu(new[] { new UICommand(), new UICommand() });
            App.ApplicationManager.ShowLogin();
            ApplicationManager.Unsubscribe(menu);
            ApplicationManager.Unsubscribe(typeof(LoginCommandArgs), login);
            // After unsubscribing, this call still runs the script hooks ('login showing', 'login
            // showed') but no longer reaches the CLR delegate.
            App.ApplicationManager.ShowLogin();

            // For each command the expected order is the script's showing hook, then the CLR
            // subscribers, then the showed hook.
            Assert.Equal("menu showing|menu 2|menu showed|login showing|login|login showed|login showing|login showed",
                ApplicationManager.Evaluate<object>("order.join('|')").ToString());
        }

        [Fact]
        public void MenuViewRunsTheSelectedCommandAndClearsTheSelection()
        {
            CommandArgs received = null;
            var command = new UICommand { Title = "Home", OnExecute = (s, e) => received = e };
            var menu = new NavigationMenuView(new ContentPage(), new List<UICommand> { command });
            var list = ((MenuPanel)menu.Master).MenuListView;

            // Setting the selection is enough to run the command's OnExecute with
            // UIMenuCommandArgs that carry that command.
            list.SelectedItem = command;

            Assert.Same(command, ((UIMenuCommandArgs)received).Command);
            // The view resets the selection afterwards, so picking the same entry again is a real
            // change that raises selection once more.
            Assert.Null(list.SelectedItem);
        }

        [Fact]
        public void AppReportsWhenItsPageTurns()
        {
            var page = new ContentPage();
            var seen = new List<StackOrientation>();
            App.OrientationChangedHandler turned = (orientation, e) => seen.Add(orientation);
            App.OnOrientationChanged += turned;

            App.SetMainPage(page);
            // 800x400 is wider than tall, so it is reported as Horizontal. It is the first layout
            // after SetMainPage and is still reported.
            page.Layout(new Rectangle(0, 0, 800, 400));
            // 900x300 is still wider than tall, so no report is expected; only changes of
            // orientation reach the handler.
            page.Layout(new Rectangle(0, 0, 900, 300));
            // 400x800 is taller than wide, so the turn is reported as Vertical.
            page.Layout(new Rectangle(0, 0, 400, 800));
            App.OnOrientationChanged -= turned;

            Assert.Equal(new[] { StackOrientation.Horizontal, StackOrientation.Vertical }, seen);
        }
    }
}
