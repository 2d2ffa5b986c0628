/*
 * Builds an Autofac container of view models and installs it as the global CommonServiceLocator
 * provider, so lookups through ServiceLocator resolve from this container.
 */
using Autofac;
using Autofac.Extras.CommonServiceLocator;
using CalveLix.Shared.Forms.ViewModels;
using CommonServiceLocator;
using Manager.ViewModels;

namespace Manager.Helpers
{
    public class BootStrap
    {
        public static void Initialize()
        {
            var builder = new ContainerBuilder();

            // AsSelf registers each view model under its own concrete type with Autofac's default
            // per-dependency lifetime, so every resolve creates a new instance.
            builder.RegisterType<LoginPageViewModel>().AsSelf();
            builder.RegisterType<ForgotPasswordPageViewModel>().AsSelf();
            builder.RegisterType<MainMasterDetailPageViewModel>().AsSelf();
            builder.RegisterType<NotificationAlertPopupViewModel>().AsSelf();
            builder.RegisterType<NotificationPageViewModel>().AsSelf();
            builder.RegisterType<TrainingDetailsPageViewModel>().AsSelf();
            builder.RegisterType<TrainingPageViewModel>().AsSelf();
            builder.RegisterType<AlertPopupViewModel>().AsSelf();
            builder.RegisterType<SignaturePopupViewModel>().AsSelf();
            builder.RegisterType<WebViewPageViewModel>().AsSelf();

            var container = builder.Build();

            var serviceLocator = new AutofacServiceLocator(container);

            // Initialize must run before any ServiceLocator lookup; calling it again swaps in a
            // newly built container.
            ServiceLocator.SetLocatorProvider(() => serviceLocator);
        }
    }
}
