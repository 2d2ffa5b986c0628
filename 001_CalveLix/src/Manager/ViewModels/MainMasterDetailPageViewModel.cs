/*
 * Backs the side menu: it builds two fixed lists of menu entries, turns a tapped row into page
 * navigation, and tracks which entry is highlighted. Both tap commands read the tapped Grid's
 * BindingContext as a menu entry and hand it to a single switch on its Id. Navigation goes through
 * static delegates on MainMasterDetailPage, so a tap does nothing until that page has assigned
 * them, and ClearActions drops them again. Sign-out also unregisters push notifications and logs
 * the user off.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using CalveLix.Shared;
using CalveLix.Shared.Data;
using CalveLix.Shared.Forms.Components.Accounts;
using CalveLix.Shared.Forms.ViewModels;
using Manager.Views;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;

namespace Manager.ViewModels
{
    public class MainMasterDetailPageViewModel : BaseViewModel
    {
        ObservableCollection<MainMasterMenuItems> _mainMenuItems;
        ObservableCollection<MainMasterMenuItems> _subMenuItems;
        /// <summary>
        /// Remembers the entry highlighted last, so the ItemSelected setter can clear its flag
        /// before flagging the new one.
        /// </summary>
        MainMasterMenuItems LastItemSelected = null;
        MainMasterMenuItems itemSelected = null;
        Color _selectedBackgroundColor;

        public MainMasterDetailPageViewModel()
        {
            // LoadData runs before the commands are created, so both menu lists exist as soon as
            // the view model is bound.
            LoadData();
            MainMenuCommand = new Command(OnMainMenuTapped);
            SubMenuCommand = new Command(OnSubMenuTapped);
        }
        public ObservableCollection<MainMasterMenuItems> MainMenuItems
        {
            get { return _mainMenuItems; }
            set
            {
                if (_mainMenuItems != value)
                {
                    _mainMenuItems = value;
                    OnPropertyChanged(nameof(MainMenuItems));
                }
            }
        }

        public ObservableCollection<MainMasterMenuItems> SubMenuItems
        {
            get { return _subMenuItems; }
            set
            {
                if (_subMenuItems != value)
                {
                    _subMenuItems = value;
                    OnPropertyChanged(nameof(SubMenuItems));
                }
            }
        }

        /// <summary>
        /// Name, Version and Email read AppSettings on every get and raise no change events, so a
        /// binding only sees new values when it reads them again.
        /// </summary>
        public string Name { get { return AppSettings.LocalUser.FullName; } }

        public string Version { get { return $"Version {AppSettings.AppSpecificConfig.AppVersion}"; } }

        public string Email { get { return AppSettings.LocalUser.Username; } }

        public Color SelectedBackgroundColor
        {
            get { return _selectedBackgroundColor; }
            set
            {
                if (_selectedBackgroundColor != value)
                {
                    _selectedBackgroundColor = value;
                    OnPropertyChanged(nameof(SelectedBackgroundColor));
                }
            }
        }

        public ICommand MainMenuCommand { get; set; }
        public ICommand SubMenuCommand { get; set; }

        public MainMasterMenuItems ItemSelected
        {
            get
            {
                return itemSelected;
            }
            set
            {
                // Unflags the previous entry first. Setting null therefore clears the highlight
                // while LastItemSelected still points at the old entry, and unflagging it again on
                // the next set changes nothing.
                if (LastItemSelected != null)
                    LastItemSelected.IsSelected = false;
                itemSelected = value;
                // Only a non-null entry becomes the new LastItemSelected; for example, selecting
                // entry 1 and then entry 2 leaves only entry 2 flagged.
                if (itemSelected != null)
                {
                    itemSelected.IsSelected = true;
                    LastItemSelected = itemSelected;
                }
                OnPropertyChanged(nameof(ItemSelected));
            }
        }
        /// <summary>
        /// The command parameter must be the row's Grid, whose BindingContext is a
        /// MainMasterMenuItems. OnMainMenuTapped does the same, so a row from either list reaches
        /// Menuclicked.
        /// </summary>
        void OnSubMenuTapped(object obj)
        {
            Grid gridTab = (obj as Grid);
            MainMasterMenuItems mainMasterMenu = gridTab.BindingContext as MainMasterMenuItems;
            Menuclicked(mainMasterMenu);
        }

        void OnMainMenuTapped(object obj)
        {
            Grid gridTab = (obj as Grid);
            MainMasterMenuItems mainMasterMenu = gridTab.BindingContext as MainMasterMenuItems;
            Menuclicked(mainMasterMenu);
        }

        /// <summary>
        /// Ids 1 to 4 match the entries built in LoadData: 1 and 2 come from the main list, and 3
        /// and 4 from the sub list.
        /// </summary>
        void Menuclicked(MainMasterMenuItems mainMasterMenu)
        {
            switch (mainMasterMenu.Id)
            {
                case 1:
                    OnTrainingTapped();
                    break;
                case 2:
                    OnNotificationTapped();
                    break;
                case 3:
                    OnSettingTapped();
                    break;
                case 4:
                    OnSignOutTapped();
                    break;
                // Any other Id falls back to the training page.
                default:
                    OnTrainingTapped();
                    break;
            }
        }

        /// <summary>
        /// Every entry starts transparent and unselected. A new entry needs an Id and a matching
        /// case in Menuclicked, or a tap on it opens the training page.
        /// </summary>
        void LoadData()
        {
            MainMenuItems = new ObservableCollection<MainMasterMenuItems>
            {
                new MainMasterMenuItems
                {
                    Id = 1,
                    Image = "training.png",
                    MenuName = "My Training",
                    BackgroundColor=Color.Transparent,
                    IsSelected = false,
                },
                  new MainMasterMenuItems
                {
                    Id = 2,
                    Image = "notification.png",
                    MenuName = "Notification",
                    BackgroundColor=Color.Transparent,
                    IsSelected = false,
                },

            };

            SubMenuItems = new ObservableCollection<MainMasterMenuItems>
            {
                new MainMasterMenuItems
                {
                    Id = 3,
                    Image = "menu_settings.png",
                    MenuName = "Settings",
                    BackgroundColor=Color.Transparent,
                    IsSelected = false,

                },
                 new MainMasterMenuItems
                {
                    Id = 4,
                    Image = "sign_out.png",
                    MenuName ="Sign Out",
                    BackgroundColor=Color.Transparent,
                    IsSelected = false,
                },
            };
        }

       
        /// <summary>
        /// Each page action creates a fresh page and passes it to PushPageAction; if that delegate
        /// is null, the tap does nothing.
        /// </summary>
        void OnSettingTapped()
        {
            MainMasterDetailPage.PushPageAction?.Invoke(new SettingPage());
        }

        void OnNotificationTapped()
        {
            MainMasterDetailPage.PushPageAction?.Invoke(new NotificationPage());
        }

        private void OnTrainingTapped()
        {
            MainMasterDetailPage.PushPageAction?.Invoke(new TrainingPage());
        }        
        
        void OnSignOutTapped()
        {
            // Runs the page's present delegate first, then stops push notification registration,
            // then calls SignOut.LogOff with true.
            MainMasterDetailPage.PresentAction?.Invoke();

            CrossFirebasePushNotification.Current.UnregisterForPushNotifications();
            SignOut.LogOff(true);
        }

        /// <summary>
        /// With the default true, it nulls all three static navigation delegates, so later taps do
        /// nothing until MainMasterDetailPage assigns them again; false leaves them as they are.
        /// </summary>
        public static void ClearActions(bool _isClearNavigation = true)
        {
            if (_isClearNavigation)
            {
                MainMasterDetailPage.PushPageAction = null;
                MainMasterDetailPage.PresentAction = null;
                MainMasterDetailPage.PopPageAction = null;
            }            
        }
    }
}
