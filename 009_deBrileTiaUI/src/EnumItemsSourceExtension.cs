/*
 * XAML markup extension that turns an enum type into a read-only list of value/description pairs
 * for an ItemsSource. By default it also points the target control's DisplayMemberPath at
 * Description and its SelectedValuePath at Value, so the list displays and selects without further
 * setup. Item order comes from EnumItemsSourceCustomOrderAttribute on the enum when present,
 * otherwise from Type.GetEnumValues.
 */
using System;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Diagnostics;
using System.Collections.Generic;
using System.Reflection;
using de.BrileTia.Core;

namespace de.BrileTia.UI
{
    public class EnumItemsSourceExtension : MarkupExtension
    {
        /// <summary>
        /// Rejects null and non-enum types at construction, so ProvideValue can rely on EnumType
        /// being an enum.
        /// </summary>
        public EnumItemsSourceExtension(Type type)
        {
            if (type is null)
            {
                throw new ArgumentNullException("Type can not be null");
            }
            if (!type.IsEnum)
            {
                throw new ArgumentException("Type must be enum");
            }
            EnumType = type;
        }

        public Type EnumType { get; }

        public bool SetDisplayMemberPath { get; set; } = true;

        public bool SetSelectedValuePath { get; set; } = true;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (SetDisplayMemberPath || SetSelectedValuePath)
            {
                // Records whether at least one path was set. A Selector is also an ItemsControl,
                // so a ComboBox gets both paths.
                bool flag = false;
                IProvideValueTarget target = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
                if (!(target is null) && !(target.TargetObject is null))
                {
                    if (SetDisplayMemberPath && target.TargetObject is ItemsControl itemsControl)
                    {
                        itemsControl.DisplayMemberPath = nameof(EnumItem.Description);
                        flag = true;
                    }
                    if (SetSelectedValuePath && target.TargetObject is Selector selector)
                    {
                        selector.SelectedValuePath = nameof(EnumItem.Value);
                        flag = true;
                    }
                }
                // A target that accepted neither path, such as a non-control object or a missing
                // target, is only traced as an error, and the list is still returned.
                if (!flag)
                {
                    Trace.TraceError(
                        string.Format(
                            "{0}: Target {1} is not valid! Can not set {2}.{3} or {4}.{5}!",
                            nameof(EnumItemsSourceExtension),
                            target?.TargetObject?.GetType()?.ToString() ?? "{null}",
                            typeof(ItemsControl),
                            nameof(ItemsControl.DisplayMemberPath),
                            typeof(Selector),
                            nameof(Selector.SelectedValuePath)));
                }
            }
            EnumItemsSourceCustomOrderAttribute attr = (EnumItemsSourceCustomOrderAttribute)EnumType.GetCustomAttribute(typeof(EnumItemsSourceCustomOrderAttribute));
            Array originalEnums;
            if (!(attr is null))
            {
                originalEnums = attr.Values;
            }
            else
            {
                originalEnums = EnumType.GetEnumValues();
            }
            // values tracks what has been emitted so each distinct value appears once. For
            // example, an enum with A = 1, B = 1, C = 2 yields two items, because the boxed values
            // of A and B compare equal.
            List<object> values = new List<object>();
            List<EnumItem> result = new List<EnumItem>();
            foreach (object itm in originalEnums)
            {
                if (!values.Contains(itm))
                {
                    values.Add(itm);
                    string desc = (itm as Enum).GetDescription();
                    EnumItem enm = new EnumItem(itm, desc);
                    result.Add(enm);
                }
            }
            return result.AsReadOnly();
        }

        /// <summary>
        /// Immutable pair that the target binds to by name: DisplayMemberPath uses Description and
        /// SelectedValuePath uses Value.
        /// </summary>
        [DebuggerDisplay("{Description ?? Value.ToString()}")]
        public class EnumItem
        {
            internal EnumItem(object value, string description)
            {
                Value = value;
                Description = description;
            }

            public string Description { get; }

            public object Value { get; }
        }
    }
}
