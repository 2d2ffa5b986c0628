/*
 * Routes an opened notification to a screen. When a default profile is stored locally, the
 * notification's type is examined; when none is stored, the app is sent to onboarding.
 * App.OnNotificationSelected builds the Notification model that arrives here.
 */
using CalveLix.Shared.Forms.Interfaces;
using CalveLix.Shared.Forms.Common;
using CalveLix.Shared.Forms.Common.Theme;
using Xamarin.Forms;
using CalveLix.Shared.Forms.Components.Accounts.Services;
using CalveLix.Shared.Forms.Components.Accounts.Models;
using CalveLix.Shared.Forms.Components.Accounts.Dtos;

using CalveLix.Shared.Models.Manager;
using CalveLix.Shared.Data;
using Manager.Views.Onboarding;

namespace Manager.CommonClass
{
    public static class NotificationNavigation
    {
        public static void OnNotificationSelected(Notification data)
        {
            if (AccountData.GetLocalDefaultProfile() != null)
            {
                switch (data.NotificationTypeId)
                {
                }
                
            }
            else
            {
                // Assigning MainPage replaces the whole root page, so the current navigation stack
                // is dropped and onboarding has no back path.
                Application.Current.MainPage = new OnboardingPage();
            }
        }

    }
}
