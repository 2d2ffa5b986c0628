/*
 * Shows the user's training courses as a list that can be filtered by status, searched by text and
 * sorted by any of several columns. LoadData syncs course completion with the server, then reads
 * the rows from local storage. Each change then flows down one chain: AllItems, filtered by the
 * checked statuses into FilterItems, narrowed by the search text into SearchFilteredItems, ordered
 * into SortItems, and finally copied into TrainingList, which is what the page displays. The chain
 * relies on LoadData having filled StatusList, MenuItemsCopy and the item lists before the filter,
 * search or sort commands run.
 */
using CalveLix.Shared;
using CalveLix.Shared.Api;
using CalveLix.Shared.Data;
using CalveLix.Shared.Forms.Interfaces;
using CalveLix.Shared.Forms.ViewModels;
using CalveLix.Shared.Models;
using CalveLix.Shared.Models.Manager;
using Manager.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Manager.ViewModels
{
    /// <summary>
    /// Holds the state behind the training page and turns its commands into changes to the visible
    /// list, the sort menu and the filter panel.
    /// </summary>
    public class TrainingPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts true so the empty-state text, set to "Loading..." by LoadData, shows before any
        /// data arrives.
        /// </summary>
        private bool _isNoDataVisible = true;
        private bool _isDataVisible;
        private bool _filterVisible;
        private bool _menuVisible;
        private string _searchText;
        private string _noData;
        private Color _filterColor;
        private Training _training;
        private Status _selectedValue;
        private ToolbarItemModel _menuItem;

        /// <summary>
        /// The list the page binds to; every filter, search and sort replaces it with a fresh
        /// collection instead of editing it in place.
        /// </summary>
        private ObservableCollection<Training> _trainingList;
        /// <summary>
        /// The unfiltered set read from local storage by LoadData; status filtering always restarts
        /// from here.
        /// </summary>
        private ObservableCollection<Training> _allItems;
        private ObservableCollection<Status> _statusList;

        private ObservableCollection<ToolbarItemModel> _menuItems;
        private ObservableCollection<ToolbarItemModel> _menuItemsCopy;

        /// <summary>
        /// Intermediate stages of the pipeline: FilterItems is AllItems narrowed by status,
        /// SearchFilteredItems is FilterItems narrowed by text, and SortItems is
        /// SearchFilteredItems in the chosen order.
        /// </summary>
        private List<Training> _filterItems;
        private List<Training> _sortItems;
        private List<Training> _searchFilteredItems;

        public bool IsNoDataVisible
        {
            get => _isNoDataVisible;
            set
            {
                if (_isNoDataVisible != value)
                {
                    _isNoDataVisible = value;
                    OnPropertyChanged(nameof(IsNoDataVisible));
                }
            }
        }
        public bool IsDataVisible
        {
            get => _isDataVisible;
            set
            {
                if (_isDataVisible != value)
                {
                    _isDataVisible = value;
                    OnPropertyChanged(nameof(IsDataVisible));
                }
            }
        }
        public Color FilterColor
        {
            get => _filterColor;
            set
            {
                if (_filterColor != value)
                {
                    _filterColor = value;
                    OnPropertyChanged(nameof(FilterColor));
                }
            }
        }
        public bool FilterVisible
        {
            get => _filterVisible;
            set
            {
                if (_filterVisible != value)
                {
                    _filterVisible = value;
                    OnPropertyChanged(nameof(FilterVisible));
                }
            }
        }
        public bool MenuVisible
        {
            get => _menuVisible;
            set
            {
                if (_menuVisible != value)
                {
                    _menuVisible = value;
                    OnPropertyChanged(nameof(MenuVisible));
                }
            }
        }
        public string NoData
        {
            get { return _noData; }
            set
            {
                if (_noData != value)
                {
                    _noData = value;
                    OnPropertyChanged(nameof(NoData));
                }
            }
        }
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if (_searchText != value)
                {
                    _searchText = value;
                    OnPropertyChanged(nameof(SearchText));
                }
            }
        }
        public Status SelectedValue
        {
            get => _selectedValue;
            set
            {
                if (_selectedValue != value)
                {
                    _selectedValue = null;
                    OnPropertyChanged(nameof(SelectedValue));
                }
            }
        }
        public Training Training
        {
            get => _training;
            set
            {
                if (_training != value)
                {
                    _training = null;
                    OnPropertyChanged(nameof(Training));
                }
            }
        }
        public ToolbarItemModel MenuItem
        {
            get { return _menuItem; }
            set
            {
                _menuItem = value;
                OnPropertyChanged(nameof(MenuItem));
            }
        }

        public ObservableCollection<Status> StatusList
        {
            get { return _statusList; }
            set
            {
                _statusList = value;
                OnPropertyChanged(nameof(StatusList));
            }
        }
        public ObservableCollection<Training> TrainingList
        {
            get => _trainingList;
            set
            {
                if (_trainingList != value)
                {
                    _trainingList = value;
                    OnPropertyChanged(nameof(TrainingList));
                }
            }
        }
        public ObservableCollection<Training> AllItems
        {
            get { return _allItems; }
            set
            {
                if (_allItems != value)
                {
                    _allItems = value;
                    OnPropertyChanged(nameof(AllItems));
                }
            }
        }

        public List<Training> FilterItems
        {
            get { return _filterItems; }
            set
            {
                if (_filterItems != value)
                {
                    _filterItems = value;
                    OnPropertyChanged(nameof(FilterItems));
                }
            }
        }
        public List<Training> SortItems
        {
            get { return _sortItems; }
            set
            {
                if (_sortItems != value)
                {
                    _sortItems = value;
                    OnPropertyChanged(nameof(SortItems));
                }
            }
        }
        public List<Training> SearchFilteredItems
        {
            get { return _searchFilteredItems; }
            set
            {
                if (_searchFilteredItems != value)
                {
                    _searchFilteredItems = value;
                    OnPropertyChanged(nameof(SearchFilteredItems));
                }
            }
        }

        public ObservableCollection<ToolbarItemModel> MenuItems
        {
            get { return _menuItems; }
            set
            {
                _menuItems = value;
                OnPropertyChanged(nameof(MenuItems));
            }
        }
        public ObservableCollection<ToolbarItemModel> MenuItemsCopy
        {
            get => _menuItemsCopy;
            set
            {
                if (_menuItemsCopy != value)
                {
                    _menuItemsCopy = value;
                    OnPropertyChanged(nameof(MenuItemsCopy));
                }
            }
        }
        /// <summary>
        /// Static, so other pages can reload this list without a reference to the instance.
        /// </summary>
        public static Action LoadDataAction { get; set; }
        /// <summary>
        /// Static slot for the course id chosen in OnCourseSelected, written just before
        /// TrainingDetailsPage is pushed.
        /// </summary>
        public static int CourseId { get; set; }

        /// <summary>
        /// The key selector used by the last applied sort; SortBy compares it with the tapped
        /// item's selector to decide whether to flip direction.
        /// </summary>
        public Func<Training, object> Order { get; set; }

        public ICommand MainGridCommand { get; set; }
        public ICommand GridCommand { get; set; }
        public ICommand MenuCommand { get; set; }
        public ICommand MenuItemCommand { get; set; }
        public ICommand FilterCommand { get; set; }
        public ICommand ShowFilterCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public TrainingPageViewModel()
        {
            MenuCommand = new Command(OnMenuClick);
            MenuItemCommand = new Command(OnMenuItemClick);
            MainGridCommand = new Command(OnMainGridClick);
            GridCommand = new Command(OnCourseSelected);
            ShowFilterCommand = new Command(OnShowFilter);
            FilterCommand = new Command(OnStatusFilter);
            SearchCommand = new Command(OnSearch);
            // Clearing the action first means only the most recently constructed instance's
            // LoadData is subscribed, so invoking it reloads one view model, not every earlier
            // one.
            if (LoadDataAction != null)
                LoadDataAction = null;
            LoadDataAction += LoadData;
        }
        private void OnMainGridClick(object obj)
        {
            try
            {
                MenuVisiblity();
            }
            catch (Exception e)
            {
                DependencyService.Get<ILoggerException>().LogErrors(nameof(TrainingPageViewModel), nameof(OnMainGridClick), e.Message, e, e.StackTrace);
            }
        }
        /// <summary>
        /// Only ever closes the menu; it never opens it.
        /// </summary>
        private void MenuVisiblity()
        {
            if (MenuVisible) MenuVisible = !MenuVisible;
        }
        /// <summary>
        /// Only closes the filter panel, restoring its white tint; it never opens it.
        /// </summary>
        private void FilterVisiblity()
        {
            if (FilterVisible)
            {
                FilterVisible = !FilterVisible;
                FilterColor = Color.White;
            }
        }
        private void OnMenuClick(object obj)
        {
            try
            {
                MenuVisible = !MenuVisible;
            }
            catch (Exception e)
            {
                DependencyService.Get<ILoggerException>().LogErrors(nameof(TrainingPageViewModel), nameof(OnMenuClick), e.Message, e, e.StackTrace);
            }
        }
        /// <summary>
        /// The tapped row's Grid carries the ToolbarItemModel as its BindingContext; the menu
        /// closes and SortBy runs in toggle mode.
        /// </summary>
        private void OnMenuItemClick(object obj)
        {
            try
            {
                MenuItem = (obj as Grid).BindingContext as ToolbarItemModel;
                MenuVisible = !MenuVisible;
                SortBy(MenuItem);
            }
            catch (Exception e)
            {
                DependencyService.Get<ILoggerException>().LogErrors(nameof(TrainingPageViewModel), nameof(OnMenuItemClick), e.Message, e, e.StackTrace);
            }
        }
        /// <summary>
        /// Closes both panels, reads the Training bound to the tapped Grid, and records its
        /// CourseId before pushing the details page.
        /// </summary>
        private void OnCourseSelected(object obj)
        {
            try
            {
                FilterVisiblity();
                MenuVisiblity();
                CourseId = ((obj as Grid).BindingContext as Training).CourseId;
                MainMasterDetailPage.PushPageAction?.Invoke(new TrainingDetailsPage());
            }
            catch (Exception e)
            {
                DependencyService.Get<ILoggerException>().LogErrors(nameof(TrainingPageViewModel), nameof(OnCourseSelected), e.Message, e, e.StackTrace);
            }
        }
        /// <summary>
        /// Opening the filter panel also closes the sort menu; the filter button is tinted while
        /// the panel is open and turns white again when it closes.
        /// </summary>
        private void OnShowFilter(object obj)
        {
            try
            {
                MenuVisiblity();
                FilterVisible = !FilterVisible;
                if (FilterVisible)
                {
                    FilterColor = Color.FromHex("#F8F0ED");
                }
                else
                {
                    FilterColor = Color.White;
                }
            }
            catch (Exception e)
            {
                DependencyService.Get<ILoggerException>().LogErrors(nameof(TrainingPageViewModel), nameof(OnShowFilter), e.Message, e, e.StackTrace);
            }
        }
        private void OnStatusFilter(object obj)
        {
            try
            {
                Status status = (obj as Grid).BindingContext as Status;
                FilterChange(status);
            }
            catch (Exception e)
            {
                DependencyService.Get<ILoggerException>().LogErrors(nameof(TrainingPageViewModel), nameof(OnStatusFilter), e.Message, e, e.StackTrace);
            }
        }
        /// <summary>
        /// The text is lowercased here once, so SearchChange can compare against lowercased fields
        /// without lowering the query again.
        /// </summary>
        private void OnSearch(object obj)
        {
            try
            {
                SearchText = obj?.ToString().ToLower();
                SearchChange(SearchText);
                MenuVisiblity();
            }
            catch (Exception e)
            {
                DependencyService.Get<ILoggerException>().LogErrors(nameof(TrainingPageViewModel), nameof(OnSearch), e.Message, e, e.StackTrace);
            }
        }
        /// <summary>
        /// Matches the stored SearchText, not the argument, against course title, renewal date and
        /// result; a row needs only one substring hit. Rows with no renewal date can still match on
        /// title or result.
        /// </summary>
        public void SearchChange(string searchText)
        {
            // Null, empty or whitespace-only text restores the full status-filtered list.
            if (!String.IsNullOrWhiteSpace(SearchText))
            {
                SearchFilteredItems = FilterItems
                    ?.Where(x =>
                        x.CourseTitle.ToLower().Contains(SearchText) ||
                        x.RenewalDate?.ToLower().Contains(SearchText) == true ||
                        x.Result.ToLower().Contains(SearchText))
                        ?.ToList();
            }
            else
            {
                SearchFilteredItems = FilterItems;
            }
            // Shows the searched rows at once, then reapplies the last sort without flipping its
            // direction.
            TrainingList = new ObservableCollection<Training>(SearchFilteredItems);
            SortBy(MenuItem,true);
        }
        /// <summary>
        /// Toggles the checkbox whose Key equals the tapped status, then rebuilds FilterItems from
        /// AllItems using every checked status, before the search and the sort are reapplied.
        /// </summary>
        public void FilterChange(Status status)
        {
            ObservableCollection<Status> statusList = StatusList;

            FilterItems = new List<Training>();
            foreach (Status item in statusList)
            {
                // Example: the three boxes start checked; tapping "Completed" sets its Value to
                // false, so only "Not Started" and "In Progress" rows are collected.
                if (item.Key.Equals(status.Key))
                    item.Value = !item.Value;
                if (item.Value)
                {
                    item.Image = "checkedBox.png";
                    // Result is compared with the key ignoring case, and rows are appended in
                    // StatusList order, so a row whose Result matches no key is dropped by any
                    // filter change.
                    FilterItems.AddRange(AllItems?.Where(x => x.Result.ToLower() == item.Key.ToLower())?.ToList() ?? new List<Training>());
                }
                else
                    item.Image = "uncheckedBox.png";
            }

            TrainingList = new ObservableCollection<Training>(FilterItems);
            // A new collection is assigned so the bound checkbox images refresh after their Image
            // values change.
            StatusList = new ObservableCollection<Status>(statusList);
            SearchChange(SearchText);
            SortBy(MenuItem, true);
        }
        /// <summary>
        /// With stayLastSort false a tap toggles: the same column tapped again flips between
        /// ascending and descending, and a different column starts ascending. With stayLastSort
        /// true the column's current direction is reapplied unchanged. Nothing is sorted until a
        /// menu item has been chosen and both MenuItemsCopy and SearchFilteredItems exist.
        /// </summary>
        public void SortBy(ToolbarItemModel menuItem, bool stayLastSort = false)
        {
            if (menuItem != null && MenuItemsCopy != null && SearchFilteredItems != null)
            {
                // Clears every column's arrow so only the active column shows one.
                foreach (var item in MenuItemsCopy)
                {
                    item.ImagePath = string.Empty;
                }

                if (!stayLastSort)
                {
                    // Example: the first tap on "Course Title" finds Order still null, so
                    // IsVisible becomes true and rows sort A to Z with arrow_up; a second tap
                    // finds the same selector, flips IsVisible to false and sorts Z to A with
                    // arrow_down.
                    if (Order == menuItem.Order)
                    {
                        menuItem.IsVisible = !menuItem.IsVisible;
                    }
                    else
                    {
                        menuItem.IsVisible = true;
                    }
                }

                // IsVisible serves as the sort direction flag: true is ascending, false is
                // descending.
                if (menuItem.IsVisible)
                {
                    MenuItemsCopy.FirstOrDefault(x => x.MenuText == menuItem.MenuText).ImagePath = "arrow_up.png";
                    SortItems = SearchFilteredItems.OrderBy(menuItem.Order).ToList();
                }
                else
                {
                    MenuItemsCopy.FirstOrDefault(x => x.MenuText == menuItem.MenuText).ImagePath = "arrow_down.png";
                    SortItems = SearchFilteredItems.OrderByDescending(menuItem.Order).ToList();
                }

                // A new collection is assigned so the arrow image changes made on the shared items
                // are rebound.
                MenuItems = new ObservableCollection<ToolbarItemModel>(MenuItemsCopy);
                TrainingList = new ObservableCollection<Training>(SortItems);
                // Remembered so that the next tap on the same column flips the direction.
                Order = menuItem.Order;
            }
            // Passed as filtered, so an empty result reads "No record found." instead of the
            // no-data wording.
            LoadNoDataText(TrainingList, true);
        }
        /// <summary>
        /// Async void, so callers cannot await it; every failure is caught and logged here. The
        /// order matters: the status checkboxes and sort menu are reset, server records are merged
        /// into local storage, pending completions are settled, and only then are the list stages
        /// loaded.
        /// </summary>
        public async void LoadData()
        {
            try
            {
                NoData = "Loading...";

                MenuVisiblity();
                FilterVisiblity();

                // All statuses start checked, so the first view is unfiltered.
                StatusList = new ObservableCollection<Status>();
                StatusList.Add(new Status { Key = "Not Started", Value = true, Image = "checkedBox.png" });
                StatusList.Add(new Status { Key = "In Progress", Value = true, Image = "checkedBox.png" });
                StatusList.Add(new Status { Key = "Completed", Value = true, Image = "checkedBox.png" });

                // Date columns parse "dd/MM/yyyy" with the invariant culture (completion dates
                // also accept a time part); a missing date maps to DateTime.MinValue, so such rows
                // sort first ascending and last descending. "Due Date" starts with arrow_down to
                // match the initial descending due-date order, but Order is still null, so the
                // first tap on it sorts ascending.
                List<ToolbarItemModel> menuItems = new List<ToolbarItemModel>
                            {
                                new ToolbarItemModel{ImagePath= string.Empty, MenuText="Course Title", Order= x => x.CourseTitle},
                                new ToolbarItemModel{ImagePath= string.Empty, MenuText="Course Type", Order= x => x.CourseTypeName},
                                new ToolbarItemModel{ImagePath="arrow_down.png", MenuText="Due Date", Order= x => !string.IsNullOrEmpty(x.RenewalDate) ? DateTime.ParseExact(x.RenewalDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture) : DateTime.MinValue},
                                new ToolbarItemModel{ImagePath= string.Empty, MenuText="Completion Date", Order= x => !string.IsNullOrEmpty(x.CompletionDate) ? DateTime.ParseExact(x.CompletionDate, new[] { "dd/MM/yyyy", "dd/MM/yyyy HH:mm" }, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None) : DateTime.MinValue},
                                new ToolbarItemModel{ImagePath= string.Empty, MenuText="Status", Order= x => x.Result }
                            };
                MenuItems = new ObservableCollection<ToolbarItemModel>(menuItems);
                // Both names point at the same collection until SortBy replaces MenuItems with a
                // copy.
                MenuItemsCopy = MenuItems;

                // On failure the locally stored rows are still shown.
                ServiceResponse<IEnumerable<TrainingTable>> getMyTrainingResponse = await ManagerService.GetMyTrainingAsync();
                if (getMyTrainingResponse.Success)
                {
                    TrainingData.InsertTraining(getMyTrainingResponse.Result);
                    var itemsSaved = TrainingData.GetCourseIds();
                    if (itemsSaved != null && getMyTrainingResponse.Result != null)
                    {
                        // Course ids held locally but absent from the server's list; each one's
                        // upload items are removed once the server reports the course complete.
                        var courseIdsToClear = itemsSaved.Select(x => x.PropInt).Except(getMyTrainingResponse.Result.Select(x => x.CourseId));
                        foreach (var courseId in courseIdsToClear)
                        {
                            var isCompleteResponse = await ManagerService.GetIsCourseComplete(courseId);
                            if (isCompleteResponse.Success && isCompleteResponse.Result == true)
                            {
                                TrainingData.DeleteUploadItems(null, courseId);
                            }
                        }
                    }
                }

                // Locally passed or failed courses are either cleared, when the server confirms
                // completion, or re-sent using their stored trace.
                var statuses = new[] { UserCourseStatus.Passed, UserCourseStatus.Failed };
                List<int> items = TrainingData.GetCourseIds(statuses);
                if (items.Count > 0)
                {
                    foreach (int courseId in items)
                    {
                        var isCompleteResponse = await ManagerService.GetIsCourseComplete(courseId);
                        if (isCompleteResponse.Success && isCompleteResponse.Result == true)
                        {
                            TrainingData.DeleteUploadItems(null, courseId);
                        }
                        else
                        {
                            // With no stored trace there is nothing to resend, and the course is
                            // left as it is.
                            CourseUserLog scormTrace = TrainingData.GetScormTrace(courseId);
                            if (scormTrace != null)
                            {
                                await ManagerService.SendCompletedCourseAsync(scormTrace.AuthorizationToken, courseId, scormTrace.Tag);
                            }
                        }
                    }
                }

                // The initial display is ordered by due date, latest first, while AllItems keeps
                // the storage order.
                TrainingList = new ObservableCollection<Training>(TrainingData.GetTrainings().OrderByDescending(x => !string.IsNullOrEmpty(x.RenewalDate) ? DateTime.ParseExact(x.RenewalDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture) : DateTime.MinValue));
                AllItems = new ObservableCollection<Training>(TrainingData.GetTrainings());
                // Both later stages start as full copies, so search and sort work before any
                // filter is touched.
                FilterItems = AllItems.ToList();
                SearchFilteredItems = AllItems.ToList();
                LoadNoDataText(TrainingList);
            }
            catch (Exception e)
            {
                DependencyService.Get<ILoggerException>().LogErrors(nameof(TrainingPageViewModel), nameof(LoadData), e.Message, e, e.StackTrace);
            }
        }
        /// <summary>
        /// Decides between the list and one of two empty-state messages: an empty filtered result
        /// reads "No record found.", an empty unfiltered list reads "No information to display.",
        /// and a non-empty list shows the data.
        /// </summary>
        public void LoadNoDataText(ObservableCollection<Training> trainings, bool isFiltered = false)
        {
            if ((trainings == null || trainings.Count == 0) & isFiltered)
            {
                NoData = "No record found.";
                IsNoDataVisible = true;
                IsDataVisible = false;
                return;
            }
            if (trainings == null || trainings.Count == 0)
            {
                NoData = "No information to display.";
                IsNoDataVisible = true;
                IsDataVisible = false;
                return;
            }
            IsDataVisible = true;
            IsNoDataVisible = false;
        }
    }

    /// <summary>
    /// One status checkbox: Key is matched against Training.Result ignoring case, Value is whether
    /// it is checked, and Image is the checkbox picture.
    /// </summary>
    public class Status
    {
        public string Key { get; set; }
        public bool Value { get; set; }
        public string Image { get; set; }
    }
    /// <summary>
    /// One sort menu entry; Order selects the sort key and ImagePath shows the direction arrow.
    /// </summary>
    public class ToolbarItemModel
    {
        public string MenuText { get; set; }
        public string ImagePath { get; set; }
        /// <summary>
        /// Used as the sort direction flag, true for ascending, rather than for visibility.
        /// </summary>
        public bool IsVisible { get; set; }
        public Func<Training, object> Order { get; set; }
    }
}
