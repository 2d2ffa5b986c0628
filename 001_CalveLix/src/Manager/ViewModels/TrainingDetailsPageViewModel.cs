/*
 * Shows one training course's details and starts or resumes the course in a web view. Loaddata,
 * reached through the static LoadDataAction, reads the course whose id
 * TrainingPageViewModel.CourseId holds, then fills the detail rows and the button state from its
 * Result text. The course command updates the stored status of a course that has not started and
 * builds the e-learning URL. It then opens that URL through MainMasterDetailPage's push delegate
 * and WebViewPageViewModel's load delegate.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using CalveLix.Shared;
using CalveLix.Shared.Data;
using CalveLix.Shared.Forms.Components.WebView;
using CalveLix.Shared.Forms.Interfaces;
using CalveLix.Shared.Forms.ViewModels;
using CalveLix.Shared.Models.Manager;
using Manager.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Manager.ViewModels
{
    public class TrainingDetailsPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Result and status texts are matched against these exact strings: Loaddata compares them
        /// case-sensitively, while OnCourseClick ignores case.
        /// </summary>
        const string NOTSTARTED = "Not Started";
        const string INPROGRESS = "In Progress";
        const string COMPLETED = "Completed";
        #region Fields
        string _courseBtnText;
        Training _training;
        Dictionary<string, string> _trainingDetails;
        bool _isTakeCourseBtnVisible;
        #endregion

        #region Properties
        public bool IsTakeCourseBtnVisible
        {
            set
            {
                if (_isTakeCourseBtnVisible != value)
                {
                    _isTakeCourseBtnVisible = value;
                    OnPropertyChanged(nameof(IsTakeCourseBtnVisible));
                }
            }
            get { return _isTakeCourseBtnVisible; }
        }
        public Dictionary<string, string> TrainingDetails
        {
            set
            {
                if (_trainingDetails != value)
                {
                    _trainingDetails = value;
                    OnPropertyChanged(nameof(TrainingDetails));
                }
            }
            get { return _trainingDetails; }
        }
        public string CourseBtnText
        {
            set
            {
                if (_courseBtnText != value)
                {
                    _courseBtnText = value;
                    OnPropertyChanged(nameof(CourseBtnText));
                }
            }
            get { return _courseBtnText; }
        }

        public Training Training
        {
            set
            {
                if (_training != value)
                {
                    _training = value;
                    OnPropertyChanged(nameof(Training));
                }
            }
            get { return _training; }
        }

        public ICommand CourseCommand { get; set; }
        public static Action LoadDataAction { get; set; }
        #endregion

        #region Constructor
        public TrainingDetailsPageViewModel()
        {
            // Only the newest instance's Loaddata stays registered, so invoking the action fills
            // the latest details page.
            if (LoadDataAction != null)
                LoadDataAction = null;

            LoadDataAction += Loaddata;
            CourseCommand = new Command(OnCourseClick);
        }
        #endregion

        #region Methods
        private void OnCourseClick(object obj)
        {
            try
            {
                // Compares lower-cased text, so "not started" and "Not Started" both count; a null
                // status skips the update.
                var status=TrainingData.TrainingStatus(Training.CourseId);
                if (status?.ToLower()==NOTSTARTED.ToLower())
                {
                    TrainingData.UpdateTrainingStatus(Training.CourseId);
                }

                // Builds the base URL plus this path. For example, CourseId 42 and user name "a b"
                // give "courseID=42&userEmail=a%20b&isFromMobile=true" in the query; only the user
                // name is escaped.
                string url = string.Format(AppSettings.ElearningViewerUrl + "Account/TakeCourseByUserID/?courseID={0}&userEmail={1}&isFromMobile=true", Training.CourseId, Uri.EscapeDataString(AppSettings.LocalUser.Username));
                // The loading flag is set and the page pushed before WebDataLoadAction is called
                // with the course title and URL.
                WebViewPage.IsShowLoading = true;
                MainMasterDetailPage.PushPageAction?.Invoke(new WebViewPage());

                WebViewPageViewModel.WebDataLoadAction(Training.CourseTitle, url);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILoggerException>().LogErrors(nameof(TrainingDetailsPageViewModel), nameof(OnCourseClick), ex.Message, ex, ex.StackTrace);
            }
        }

        public void Loaddata()
        {
            try
            {
                // Reset to visible on every load, so a previously completed course does not keep
                // the button hidden.
                IsTakeCourseBtnVisible = true;
                Training = TrainingData.TrainingDetail(TrainingPageViewModel.CourseId);

                // When no course is found, only the button flag changes and the previous rows
                // remain.
                if (Training != null)
                {
                    // Completed hides the button and leaves CourseBtnText unchanged; "In Progress"
                    // gives "Continue"; any other Result, "Not Started" or null included, gives
                    // "Take Course".
                    if (Training.Result == COMPLETED)
                    {
                        IsTakeCourseBtnVisible = false;
                    }
                    else
                    {
                        CourseBtnText = Training.Result == INPROGRESS ? "Continue" : "Take Course";
                    }
                    // Seven fixed rows in this order, holding the course's fields as they are,
                    // null included.
                    TrainingDetails = new Dictionary<string, string>
                    {
                        { "Course Title",Training.CourseTitle},
                        { "Assigned By",Training.AssignedBy},
                        { "Renewal Period",Training.RenewalPeriodName},
                        { "Course Type",Training.CourseTypeName},
                        { "Due Date",Training.RenewalDate},
                        { "Completion Date",Training.CompletionDate},
                        { "Status",Training.Result},
                    };
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILoggerException>().LogErrors(nameof(TrainingDetailsPageViewModel), nameof(Loaddata), ex.Message, ex, ex.StackTrace);
            }
        }
        #endregion
    }
}
