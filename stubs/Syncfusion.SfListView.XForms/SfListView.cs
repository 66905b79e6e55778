// Stand-in for Syncfusion.SfListView.XForms (a paid package that no registry here serves):
// the members that MainNS's XAML and view models use, built on Xamarin.Forms.
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum AutoFitMode { None, Height }

    /// <summary>A list of ItemsSource, each item drawn by ItemTemplate; a tap runs TapCommand with ItemTappedEventArgs.</summary>
    public class SfListView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView));

        public static readonly BindableProperty TapCommandProperty =
            BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(SfListView));

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public ICommand TapCommand
        {
            get => (ICommand)GetValue(TapCommandProperty);
            set => SetValue(TapCommandProperty, value);
        }

        public DataTemplate ItemTemplate { get; set; }
        public AutoFitMode AutoFitMode { get; set; }
        public bool IsScrollBarVisible { get; set; }
        public Thickness ItemSpacing { get; set; }
        public Color SelectionBackgroundColor { get; set; }
    }

    public class ItemTappedEventArgs
    {
        public object ItemData { get; set; }
    }
}
