using System.Collections.Generic;
using System;

namespace GildedSkins.Modules
{
    internal static class ArrayHelper
    {
        /// <summary>
        /// 
        /// Appends a List<T> to an Array<T> by assigning the array and returning it
        /// 
        /// </summary>
        /// 
        public static T[] Append<T>(ref T[] array, List<T> list)
        {
            int oldSize = array.Length;
            int addSize = list.Count;
            Array.Resize(ref array, oldSize + addSize);
            list.CopyTo(array, oldSize);
            return array;
        }

        public static Func<T[], T[]> AppendDel<T>(List<T> list)
        {
            // The list is captured, not copied, so items added before the delegate runs are
            // appended too; only the lambda's local r is rebound.
            return (r) => Append(ref r, list);
        }
    }
}
