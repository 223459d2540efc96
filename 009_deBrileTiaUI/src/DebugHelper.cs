/*
 * Writes a trace line whenever the attached Output property changes on any element, so a bound
 * value can be watched by binding it to Output. The change callback names the element by its Name,
 * or by its runtime type when it is unnamed or not a FrameworkElement. It then appends the new
 * value with its type and sends the line through Trace. Defining TRACE keeps those Trace calls
 * compiled in.
 */
#define TRACE

using System;
using System.Diagnostics;
using System.Text;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;

namespace de.BrileTia.UI
{

    public static class DebugHelper
    {
        /// <summary>
        /// There is no default value besides null, so each change to a different value produces one
        /// trace line, including a change back to null.
        /// </summary>
        public static readonly DependencyProperty OutputProperty = DependencyProperty.RegisterAttached("Output", typeof(Object), typeof(DebugHelper), new PropertyMetadata(OutputPropertyChanged));

        [Category("Selritia Software UI")]
        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        [AttachedPropertyBrowsableForType(typeof(Grid))]
        [AttachedPropertyBrowsableForType(typeof(Border))]
        [AttachedPropertyBrowsableForType(typeof(Label))]
        [AttachedPropertyBrowsableForType(typeof(ListView))]
        [AttachedPropertyBrowsableForType(typeof(ListBox))]
        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        [AttachedPropertyBrowsableForType(typeof(CheckBox))]
        [AttachedPropertyBrowsableForType(typeof(ComboBox))]
        public static Object GetOutput(DependencyObject obj)
        {
            return (Object)obj.GetValue(OutputProperty);
        }
        public static void SetOutput(DependencyObject obj, Object value)
        {
            obj.SetValue(OutputProperty, value);
        }
        private static void OutputPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StringBuilder output = new StringBuilder(256);
            FrameworkElement element = d as FrameworkElement;
            // Unnamed elements fall back to the type name, e.g. a TextBox without Name set to
            // "hello" traces "System.Windows.Controls.TextBox: hello (System.String)".
            if ((element != null) && !String.IsNullOrEmpty(element.Name))
                output.Append(element.Name);
            else
                output.Append(d.GetType());
            output.Append(": ");
            if (e.NewValue != null)
            {
                output.Append(e.NewValue.ToString());
                output.Append(" (");
                output.Append(e.NewValue.GetType());
                output.Append(")");
            }
            else
            {
                // Null has no type to print, so a fixed marker replaces both value and type.
                output.Append("{null}");
            }

            Trace.WriteLine(output.ToString());
        }
    }
}
