using UnityEngine;
using System.Collections.Generic;

using Usi = UsiBaseReversi;
using Bit = BitBoard;
using Pos = Position;


using Sq = ForSqBoard;
using Bg = BitboardBoard;

namespace GeneralReversi{
	public class DescendingComparer : IComparer<int> {
		public int Compare(int x, int y) {//降順
			// Negating the ascending comparison puts larger numbers first.
			return -x.CompareTo(y);
		}
	}
}
