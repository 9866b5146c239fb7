// Stand-in for Xceed.Wpf.Toolkit.IntegerUpDown (Extended.Wpf.Toolkit), which no package registry here
// serves. Only what QuaneTia uses: an int? Value that binds two-way, and ValueChanged, raised whenever
// Value changes: typed into the box, stepped with the up/down buttons or arrow keys, or set by a binding.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class IntegerUpDown : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(int?), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(ValueChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(IntegerUpDown));

        private readonly TextBox _text = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
        private bool _typing;

        public IntegerUpDown()
        {
            var up = new RepeatButton { Content = "▲", FontSize = 7 };
            var down = new RepeatButton { Content = "▼", FontSize = 7 };
            up.Click += (s, e) => Step(1);
            down.Click += (s, e) => Step(-1);
            _text.TextChanged += (s, e) => OnTextChanged();
            _text.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Up) Step(1);
                else if (e.Key == Key.Down) Step(-1);
                else return;
                e.Handled = true;
            };
            var buttons = new UniformGrid { Columns = 1 };
            buttons.Children.Add(up);
            buttons.Children.Add(down);
            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Right);
            panel.Children.Add(buttons);
            panel.Children.Add(_text);
            Content = panel;
        }

        public int? Value
        {
            get => (int?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add => AddHandler(ValueChangedEvent, value);
            remove => RemoveHandler(ValueChangedEvent, value);
        }

        private void Step(int by)
        {
            // Stepping here has no Minimum or Maximum bound, unlike Xceed's IntegerUpDown, which
            // clamps Value to Minimum and Maximum (by default the int range).
            Value = (Value ?? 0) + by;
        }

        // A text that is no integer leaves Value as it is; an empty box makes it null.
        private void OnTextChanged()
        {
            _typing = true;
            if (string.IsNullOrWhiteSpace(_text.Text))
                Value = null;
            else if (int.TryParse(_text.Text, out int typed))
                Value = typed;
            _typing = false;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (IntegerUpDown)d;
            if (!box._typing)
                box._text.Text = e.NewValue?.ToString() ?? "";
            box.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }
    }
}
