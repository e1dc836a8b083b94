/*
 * Static helpers for skill-description markup and for appending a list to an array.
 */
using System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;

namespace GildedSkins.Modules
{
    internal static class Helpers
    {
        internal const string agilePrefix = "<style=cIsUtility>Agile.</style> ";

        internal static string ScepterDescription(string desc)
        {
            string scepterDescription = "\n<color=#d299ff>SCEPTER: " + desc + "</color>";
            return scepterDescription;
        }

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
            // For example, length 3 plus 2 items gives length 5, with the list copied into slots 3
            // and 4.
            Array.Resize(ref array, oldSize + addSize);
            list.CopyTo(array, oldSize);
            return array;
        }

        public static Func<T[], T[]> AppendDel<T>(List<T> list)
        {
            // The delegate resizes its own parameter and returns the new array. The list is
            // captured, so later changes to it show in later calls.
            return (r) => Append(ref r, list);
        }
    }
}
