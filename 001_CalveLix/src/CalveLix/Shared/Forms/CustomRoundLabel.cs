/*
 * Label drawn on a rounded background of its own colour and corner radius.
 */
using Xamarin.Forms;

namespace CalveLix.Shared.Forms
{
    /// <summary>
    /// Only stores the two values as bindable properties and has no drawing code, so they take
    /// effect only where something reads them.
    /// </summary>
    public class CustomRoundLabel : Label
    {
        /// <summary>
        /// Defaults to Color.Default; because it is bindable, it can be set from XAML, styles or
        /// bindings.
        /// </summary>
        public static readonly BindableProperty CurvedBackgroundColorProperty =
            BindableProperty.Create(nameof(CurvedBackgroundColor), typeof(Color), typeof(CustomRoundLabel), Color.Default);

        public static readonly BindableProperty CurvedCornerRadiusProperty =
            BindableProperty.Create(nameof(CurvedCornerRadius), typeof(double), typeof(CustomRoundLabel), 0.0);

        /// <summary>
        /// Both wrappers keep no state of their own: reads and writes go through GetValue and
        /// SetValue, so bindings and change notifications see the same value.
        /// </summary>
        public Color CurvedBackgroundColor
        {
            get => (Color)GetValue(CurvedBackgroundColorProperty);
            set => SetValue(CurvedBackgroundColorProperty, value);
        }

        public double CurvedCornerRadius
        {
            get => (double)GetValue(CurvedCornerRadiusProperty);
            set => SetValue(CurvedCornerRadiusProperty, value);
        }
    }
}
