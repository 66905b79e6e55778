/*
 * Builds a grid of three auto-sized columns whose middle column holds a label, and copies the
 * bindable Title property into that label each time it changes.
 */
using Xamarin.Forms;

namespace MainNS.Controls
{
    /// <summary>A page's title bar: a grid of three columns with the title in the middle one.</summary>
    public class TitleView : Grid
    {
        /// <summary>
        /// The change callback is the only path that writes the label's text, so setting Title,
        /// whether directly or through a binding, updates what is shown.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(TitleView),
            propertyChanged: (bindable, oldValue, newValue) => ((TitleView)bindable).titleLabel.Text = (string)newValue);

        readonly Label titleLabel = new Label { VerticalTextAlignment = TextAlignment.Center, Margin = 10 };

        public TitleView()
        {
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // Column 1, row 0 is the middle of the three columns.
            Children.Add(titleLabel, 1, 0);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }
    }
}
