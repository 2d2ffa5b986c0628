// Stand-in for Rg.Plugins.Popup: a popup page, its scale animation and a navigation keeping a real stack.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Animations
{
    public enum MoveAnimationOptions { Center, Left, Right, Top, Bottom }

    public class ScaleAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
        public uint DurationIn { get; set; }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);
        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(Animations.ScaleAnimation), typeof(PopupPage));

        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }

        public Animations.ScaleAnimation Animation
        {
            get => (Animations.ScaleAnimation)GetValue(AnimationProperty);
            set => SetValue(AnimationProperty, value);
        }

        // A popup closes on the back button unless the page answers true.
        protected override bool OnBackButtonPressed() => false;
    }
}

namespace Rg.Plugins.Popup.Services
{
    using Rg.Plugins.Popup.Pages;

    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();
        readonly List<PopupPage> _stack = new List<PopupPage>();
        public IReadOnlyList<PopupPage> PopupStack => _stack;

        /// <summary>Raised after a page was pushed (true) or popped (false), so a host can send its lifecycle.</summary>
        public event Action<PopupPage, bool> Changed;

        /// <summary>
        /// The animate flag is ignored and no platform view is shown. The page only joins the list
        /// and gets the application as parent, and the returned task is already complete. The
        /// Changed event exists only in this stub.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            lock (_stack) _stack.Add(page);
            page.Parent = Application.Current;
            Changed?.Invoke(page, true);
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            PopupPage page;
            lock (_stack)
            {
                if (_stack.Count == 0) throw new IndexOutOfRangeException("No Page in PopupStack");
                page = _stack[_stack.Count - 1];
                _stack.RemoveAt(_stack.Count - 1);
            }
            Changed?.Invoke(page, false);
            return Task.CompletedTask;
        }

        public async Task PopAllAsync(bool animate = true)
        {
            while (_stack.Count > 0) await PopAsync(animate);
        }
    }
}
