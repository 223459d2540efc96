/*
 * Lets a text box drive keyboard selection in a separate Selector: Up and Down move the selected
 * index by one, and Enter confirms. TextBox_PreviewKeyDown does nothing until Selector is set. On
 * Enter, when a command is set and an item is selected, it raises ItemSelected and then calls
 * ExecuteIfEnabled on Command with CommandParameter.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using de.BrileTia.Core;

namespace de.BrileTia.UI
{

    public class NavigationInfo : Freezable
    {
        public event LSEventHandler<NavigationInfo> ItemSelected;

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(Object), typeof(NavigationInfo), new PropertyMetadata());
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(NavigationInfo), new PropertyMetadata());
        public static readonly DependencyProperty SelectorProperty = DependencyProperty.Register("Selector", typeof(Selector), typeof(NavigationInfo), new PropertyMetadata());


        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        public Object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
        public Selector Selector
        {
            get { return (Selector)GetValue(SelectorProperty); }
            set { SetValue(SelectorProperty, value); }
        }


        internal void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Selector selector = this.Selector;
            if (selector == null)
                return;

            if (e.Key == Key.Return)
            {
                if ((Command != null) && (selector.SelectedItem != null))
                {
                    // ItemSelected fires before the command runs, and neither happens when no
                    // command is set.
                    ItemSelected?.Invoke(this, EventArgs.Empty);
                    Command.ExecuteIfEnabled(CommandParameter);
                }
                // Enter is marked handled even when nothing was selected, so the text box never
                // receives it as a KeyDown.
                e.Handled = true;
            }
            else if (e.Key == Key.Up)
            {
                ChangeIndex(selector, -1);
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                ChangeIndex(selector, 1);
                e.Handled = true;
            }
        }
        /// <summary>
        /// Freezable cloning starts from this blank instance and then copies the property values
        /// into it.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new NavigationInfo();
        }

        /// <summary>
        /// The index is clamped instead of wrapped. With 5 items at index 4, Down stays at 4. With
        /// no selection (index -1), Up gives -2, which is clamped to 0, and Down gives 0.
        /// </summary>
        private static void ChangeIndex(Selector selector, int offset)
        {
            // An empty selector keeps its index unchanged.
            if (selector.Items.Count == 0)
                return;
            int newIndex = selector.SelectedIndex + offset;
            if (newIndex < 0)
                newIndex = 0;
            else if (newIndex >= selector.Items.Count)
                newIndex = selector.Items.Count - 1;

            selector.SelectedIndex = newIndex;
        }
    }
}
