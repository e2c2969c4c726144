/*
 * Wraps one menu item for binding, exposing its name, URL and the item itself by reading through
 * to it on every access.
 */
namespace ALNERIO.Achievo.Models
{
    public class SubMenuViewModel
    {
        MenuModel.MenuItem _room;
        public SubMenuViewModel(MenuModel.MenuItem room)
        {
            _room = room;
        }

        public string MenuName { get { return _room.Name; } }

        public string url { get => _room.Url; }
        public MenuModel.MenuItem Room { get => _room; }
    }
}
