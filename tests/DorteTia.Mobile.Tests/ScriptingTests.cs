/*
 * Tests the scripting bridge in ApplicationManager.Evaluate. Script functions registered with
 * onMap... hooks are called by map events. A script can build and return CLR objects and store
 * values that C# reads back. Script command handlers can navigate through the same dispatch C#
 * subscribers use. Script globals persist in the shared engine between Evaluate calls, which is
 * why 'seen' can be read back later.
 */
using System;
using System.Collections.Generic;
using DorteTia.Mobile.Model;
using Xunit;

namespace DorteTia.Mobile.Tests
{
    public class ScriptingTests
    {
        public ScriptingTests()
        {
            Device.Start();
        }

        [Fact]
        public void ScriptObserversAreReachedFromMapEvents()
        {
            ApplicationManager.Evaluate(@"
                var seen = [];
                onMapPinAdded(function () { seen.push('pins'); });
                onMapShapeAdded(function (shape) { seen.push('shape ' + shape.Points.Count); });
                onMapClicked(function (lat, lon) { seen.push('click ' + lat + ',' + lon); });");

            App.Map.AddPins(new List<PinPoint> { new PinPoint { Id = "1" } });
            // The shape passed to the script exposes Points, whose Count is 2 here.
            App.Map.AddShape((Shape)new[] { new Point(1, 1), new Point(2, 2) });
            // Latitude and longitude arrive as script numbers, so 41.5 prints as "41.5" in the
            // joined text.
            App.Map.OnMapClicked(41.5, 12.25);

            Assert.Equal("pins|shape 2|click 41.5,12.25", ApplicationManager.Evaluate<object>("seen.join('|')").ToString());
            // Clearing the shared map leaves it empty for later tests that count pins and
            // refreshes.
            App.Map.Clear();
        }

        [Fact]
        public void EvaluateReturnsClrObjectsAndScriptsShareTheStore()
        {
            // The script uses host types to construct a generic CLR List and a UICommand. A script
            // array assigned to Roles comes back as a string array, and the script's final
            // expression 'list' becomes the return value.
            var commands = ApplicationManager.Evaluate<List<UICommand>>(@"
                var list = new (System.Collections.Generic.List(Model.UICommand))();
                var c = new Model.UICommand(); c.Key = 'K'; c.Roles = ['A', 'B'];
                list.Add(c);
                Application.Set('answer', 42);
                list");

            Assert.Equal("K", Assert.Single(commands).Key);
            Assert.Equal(new[] { "A", "B" }, commands[0].Roles);
            // Application.Set writes to the same store Get reads. The script number 42 comes back
            // as the double 42.0, and an unknown key reads as null.
            Assert.Equal(42.0, App.ApplicationManager.Get("answer"));
            Assert.Null(App.ApplicationManager.Get("missing"));
        }

        [Fact]
        public void ScriptCommandNavigatesThroughDispatch()
        {
            var targets = new List<string>();
            Action<object, NavigateCommandArgs> subscriber = (s, e) => targets.Add(e.Target);
            ApplicationManager.Subscribe(subscriber);
            // onUICommandExecute attaches the script function to the command. navigateTo
            // dispatches NavigateCommandArgs whose Target is 'HOME'.
            var command = ApplicationManager.Evaluate<UICommand>(@"
                var cmd = new Model.UICommand();
                onUICommandExecute(cmd, function (sender, args) { navigateTo('HOME'); });
                cmd");

            command.Execute(this, new UIMenuCommandArgs { Command = command });
            ApplicationManager.Unsubscribe(subscriber);
            // After unsubscribing, the second execution adds nothing, so exactly one target is
            // recorded.
            command.Execute(this, new UIMenuCommandArgs { Command = command });

            Assert.Equal(new[] { "HOME" }, targets);
        }
    }
}
