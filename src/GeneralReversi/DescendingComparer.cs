/*
 * Orders integers from largest to smallest by negating the ascending CompareTo.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GeneralReversi{
	public class DescendingComparer : IComparer<int> {
		public int Compare(int x, int y) {//降順
			return -x.CompareTo(y);
		}
	}
}
