/*
 * A display row pairing an icon, its color and a message with an arbitrary Tag.
 */
using Xamarin.Forms;

namespace AlreVia.Items
{
    public class NewsItems
    {
        public string Icon { get; set; }
        public string Message { get; set; }
        public Color IconColor { get; set; }
        /// <summary>
        /// Only the four-argument constructor sets Tag; the parameterless one leaves it null.
        /// </summary>
        public object Tag { get; private set; }

        public NewsItems()
        {

        }

        public NewsItems(string message, string icon, Color iconColor,object tag)
        {
            this.Message = message;
            this.Icon = icon;
            this.IconColor = iconColor;
            this.Tag = tag;
        }
    }
}
