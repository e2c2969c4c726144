/*
 * Holds the promotion page's five tabs and the currently selected one. The selection is stored as
 * the tab's display name, not its id, and defaults to the first tab. A property-changed event is
 * raised only when the selection actually changes.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using ALNERIO.Achievo.Models;
using static ALNERIO.Achievo.Models.PromotionsModel;

namespace ALNERIO.Achievo.ViewModels
{
    public class PromotionsPageViewModel : INotifyPropertyChanged
    {
        private string _selectedWidget;
        public string SelectedWidget
        {
            get => _selectedWidget;
            set
            {
                // Strings are compared by value, so setting the same name again raises no event.
                if (_selectedWidget != value)
                {
                    _selectedWidget = value;
                    OnPropertyChanged(nameof(SelectedWidget));
                }
            }
        }
        /// <summary>
        /// Replacing this collection raises no PropertyChanged event. Only changes made inside the
        /// existing collection reach bindings.
        /// </summary>
        public ObservableCollection<Widget> Widgets { get; set; }

        public PromotionsPageViewModel()
        {
            Widgets = new ObservableCollection<Widget>
            {
                new Widget
                {
                    // Ids run from 1 to 5 in list order. The display names "Charts" and "Chart"
                    // must stay distinct because selection is matched by name.
                    id = 1,
                    tabDisplayName = "Progress Dashboard"
                },
                new Widget
                {
                    id = 2,
                    tabDisplayName = "Game"
                },
                new Widget
                {
                    id = 3,
                    tabDisplayName = "About Promotion"
                },
                new Widget
                {
                    id = 4,
                    tabDisplayName = "Charts"
                },
                 new Widget
                {
                    id = 5,
                    tabDisplayName = "Chart"
                }
            };

            // The count guard only matters for an empty list; here it starts the selection at
            // "Progress Dashboard". This runs before any handler can subscribe, so the event it
            // raises reaches no one.
            SelectedWidget = Widgets.Count > 0 ? Widgets[0].tabDisplayName : null;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// When called from a property setter with no argument, CallerMemberName fills in the
        /// setter's property name. SelectedWidget passes nameof explicitly instead.
        /// </summary>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
