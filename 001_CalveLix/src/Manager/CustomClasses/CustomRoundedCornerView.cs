/*
 * Adds three bindable appearance values to a ContentView: border colour (default Color.Default),
 * and border width and corner radius (both default 0.0). The class only holds these values and has
 * no drawing code of its own.
 */
using Xamarin.Forms;

namespace Manager.CustomClasses
{
    public class CustomRoundedCornerView : ContentView
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CustomRoundedCornerView), Color.Default);

        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(CustomRoundedCornerView), 0.0);

        public static readonly BindableProperty RoundedCornerRadiusProperty =
            BindableProperty.Create(nameof(RoundedCornerRadius), typeof(double), typeof(CustomRoundedCornerView), 0.0);

        /// <summary>
        /// Each wrapper reads and writes through GetValue and SetValue, so XAML setters, styles and
        /// bindings all share one value.
        /// </summary>
        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public double BorderWidth
        {
            get => (double)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }

        public double RoundedCornerRadius
        {
            get => (double)GetValue(RoundedCornerRadiusProperty);
            set => SetValue(RoundedCornerRadiusProperty, value);
        }
    }
}
