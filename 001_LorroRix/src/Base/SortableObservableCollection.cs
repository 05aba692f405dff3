/*
 * An ObservableCollection that reorders itself in place by a key, ascending or descending, with an
 * optional key comparer. It moves items one by one so that bound views get move notifications.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace LorroRix.Base
{
    [Serializable]
    public class SortableObservableCollection<T> : ObservableCollection<T>
    {
        public SortableObservableCollection() : base() { }
        public SortableObservableCollection(List<T> l) : base(l) { }
        public SortableObservableCollection(IEnumerable<T> l) : base(l) { }
        public void Sort<TKey>(Func<T, TKey> keySelector)
        {
            InternalSort(this.Items.OrderBy(keySelector));
        }
        public void SortDescending<TKey>(Func<T, TKey> keySelector)
        {
            InternalSort(this.Items.OrderByDescending(keySelector));
        }
        public void Sort<TKey>(Func<T, TKey> keySelector, IComparer<TKey> comparer)
        {
            InternalSort(this.Items.OrderBy(keySelector, comparer));
        }
        private void InternalSort(IEnumerable<T> sortedItems)
        {

            // Fixes the sorted order in a list first, so each target index can be looked up while
            // Items is being reordered.
            var sortedItemsList = sortedItems.ToList();

            foreach (var item in sortedItemsList)
            {
                // After each step the leading positions hold their final items. For example,
                // [C,A,B] sorted to [A,B,C]: A moves 1→0 giving [A,C,B], then B moves 2→1 giving
                // [A,B,C], and C stays at 2.
                Move(IndexOf(item), sortedItemsList.IndexOf(item));
            }
        }
    }
}
