/*
 * A menu group that is itself an observable collection of SubMenuViewModel, acting as an
 * expandable section. The constructor builds every submenu from a Mainmenu's MenuItems into the
 * private menus store, while the visible collection stays empty. Setting Expanded to true copies
 * menus into it in one range add, and setting it to false clears it. Property setters raise change
 * events through the collection's own OnPropertyChanged, so a bound view sees icon, count and
 * state updates.
 */
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ALNERIO.Achievo;
using ALNERIO.Achievo.Models;
using SkiaSharp;

namespace ALNERIO.Achievo.Models
{
    public class MenuViewModel : ObservableRangeCollection<SubMenuViewModel>, INotifyPropertyChanged
    {

        public MenuViewModel(Mainmenu mainMenu, string menuICon, bool expanded = false, bool notif = false)
        {
            this.menuName = mainMenu.Name;
            // Always starts collapsed. The expanded argument sets isExpandMenu, not Expanded, so
            // no submenus are visible until Expanded is set.
            this._expanded = false;
            this.NotificationIcon = notif;
            this.MenuICon = menuICon;
            this.isExpandMenu = expanded;
            this.NotificationCount = mainMenu.NotificationCount;

            SubMenuViewModel socialMessage;

            // menus is already created by its field initializer when this loop runs, and a null
            // MenuItems throws here. An entry is added only if menus holds no element equal to it.
            foreach (MenuModel.MenuItem current in mainMenu.MenuItems)
            {
                socialMessage = new SubMenuViewModel(current);

                if (this.menus.IndexOf(socialMessage) < 0)
                {
                    this.menus.Add(socialMessage);
                }
            }
        }

        /// <summary>
        /// Leaves menuName null and menus empty, so expanding shows nothing.
        /// </summary>
        public MenuViewModel()
        {

        }

        public string menuName;
        private string _menuIcon { get; set; }
        public string MenuICon
        {
            get => _menuIcon;
            set
            {
                _menuIcon = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(MenuICon)));
            }
        }
        /// <summary>
        /// Plain auto-property; unlike the properties around it, it raises no change event.
        /// </summary>
        public bool isExpanded { get; set; }
        private bool notificationIcon;
        private string notificationCount;
        private bool _expanded;
        private bool _isExpandMenu { get; set; }
        public bool isExpandMenu
        {
            get => _isExpandMenu;
            set
            {
                _isExpandMenu = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(isExpandMenu)));
            }
        }

        public bool NotificationIcon
        {
            get => notificationIcon;
            set
            {
                notificationIcon = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(NotificationIcon)));
            }
        }

        public string NotificationCount
        {
            get => notificationCount;
            set
            {
                notificationCount = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(NotificationCount)));
            }
        }

        public bool Expanded
        {
            get => _expanded;
            set
            {
                // Equal values are ignored, so setting true again does not add the submenus twice.
                if (_expanded != value)
                {
                    _expanded = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Expanded)));
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(StateIcon)));

                    if (_expanded)
                    {
                        this.AddRange(this.menus, NotifyCollectionChangedAction.Add);
                    }
                    else
                    {
                        // Clears only the visible collection; menus keeps its items, so the next
                        // expand restores them.
                        this.Clear();
                    }

                }
            }
        }

        private ObservableRangeCollection<SubMenuViewModel> menus = new ObservableRangeCollection<SubMenuViewModel>();

        public string StateIcon
        {
            get
            {
                return Expanded ? "ic_up.png" : "ic_down.png";
            }
        }

        public string Name => menuName;

    }
}
