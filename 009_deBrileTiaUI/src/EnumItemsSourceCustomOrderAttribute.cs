/*
 * Attribute that lists an enum's values in the order they are meant to appear when an items source
 * is built from that enum.
 */
using System;

namespace de.BrileTia.UI
{
    /// <summary>
    /// Custom order for generating ItemsSource of Enum
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum, AllowMultiple = false)]
    public class EnumItemsSourceCustomOrderAttribute : Attribute
    {
        /// <summary>
        /// Copies each argument into an Enum array. It fails on null or empty input and throws
        /// InvalidOperationException naming the index of the first non-enum value; e.g.
        /// (Color.Blue, Color.Red) yields Values [Blue, Red].
        /// </summary>
        public EnumItemsSourceCustomOrderAttribute(params object[] valuesInOrder)
        {
            if (valuesInOrder == null)
            {
                throw new ArgumentNullException(nameof(valuesInOrder));
            }
            if (valuesInOrder.Length == 0)
            {
                throw new ArgumentException($"{nameof(valuesInOrder)} does not have any items!",nameof(valuesInOrder));
            }

            Enum[] arr = new Enum[valuesInOrder.Length];
            for (int i = 0; i < valuesInOrder.Length; i++)
            {
                if (valuesInOrder[i] is Enum e)
                {
                    arr[i] = e;
                    continue;
                }
                throw new InvalidOperationException(string.Format("Value at index {0} is invalid! Value must be a valid {1}",i, typeof(Enum)));
            }

            this.Values = arr;
        }

        public Enum[] Values { get; }
    }
}
