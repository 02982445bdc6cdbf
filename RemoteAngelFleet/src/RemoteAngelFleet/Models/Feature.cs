/*
 * Plain model of a feature entry holding a name, an icon and a click command, all strings. The
 * empty constructor leaves all three null, and the other sets all three.
 */
using Xamarin.Forms;
using Newtonsoft.Json;
using Alrifen.InfoSmartCity.Common.Model.Integration;

namespace RemoteAngelFleet.Models
{
    public class Feature
    {
        public string Name { get; set; }
        public string Icon { get; set; }
        public string ClickCommand { get; set; }

        public Feature()
        {
        }

        public Feature(string name, string icon, string clickCommand)
        {
            this.Name = name;
            this.Icon = icon;
            this.ClickCommand = clickCommand;
        }
    }
}
