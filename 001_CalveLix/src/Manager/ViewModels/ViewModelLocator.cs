/*
 * Exposes one property per view model so pages can bind to this locator and receive their view
 * model from the shared service locator. Every property asks ServiceLocator.Current on each read,
 * so whether a page gets a new or a shared instance depends on how BootStrap registered that type.
 */
using CommonServiceLocator;
using CalveLix.Shared.Forms.ViewModels;
using Manager.Helpers;

namespace Manager.ViewModels
{
    public class ViewModelLocator
    {
        /// <summary>
        /// Runs once, before the first use of the class, so the container is set up before any
        /// property resolves a view model.
        /// </summary>
        static ViewModelLocator()
        {
            BootStrap.Initialize();
        }
        public LoginPageViewModel LoginPageViewModel => ServiceLocator.Current.GetInstance<LoginPageViewModel>();
        public ForgotPasswordPageViewModel ForgotPasswordPageViewModel => ServiceLocator.Current.GetInstance<ForgotPasswordPageViewModel>();
        public MainMasterDetailPageViewModel MainMasterDetailPageViewModel => ServiceLocator.Current.GetInstance<MainMasterDetailPageViewModel>();
        public NotificationAlertPopupViewModel NotificationAlertPopupViewModel => ServiceLocator.Current.GetInstance<NotificationAlertPopupViewModel>();
        public NotificationPageViewModel NotificationPageViewModel => ServiceLocator.Current.GetInstance<NotificationPageViewModel>();
        public TrainingDetailsPageViewModel TrainingDetailsPageViewModel => ServiceLocator.Current.GetInstance<TrainingDetailsPageViewModel>();
        public TrainingPageViewModel TrainingPageViewModel => ServiceLocator.Current.GetInstance<TrainingPageViewModel>();
        public AlertPopupViewModel AlertPopupViewModel => ServiceLocator.Current.GetInstance<AlertPopupViewModel>();
        public SignaturePopupViewModel SignaturePopupViewModel => ServiceLocator.Current.GetInstance<SignaturePopupViewModel>();
        public WebViewPageViewModel WebViewPageViewModel => ServiceLocator.Current.GetInstance<WebViewPageViewModel>();
    }
}
