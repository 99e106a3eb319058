using Xamarin.Forms;

namespace DraroRen.CustomRenderer
{
    /// <summary>
    /// A separate type, so platform renderers can target it without changing plain Entry.
    /// </summary>
    public class RoundedBorderEntry : Entry
    {
        public RoundedBorderEntry()
        {
        }
    }
}
