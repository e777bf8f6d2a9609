/*
 * Holds a search score and the position it belongs to; Set overwrites both and returns the same
 * instance, so one object can be reused.
 */
using UnityEngine;

namespace GeneralReversi{
	public class AlphaBetaInformation{
		public int value;
		public LinkedPosition linkedPosition;

		public AlphaBetaInformation(){
			value = 0;
			linkedPosition = LinkedPosition.Out;
		}

		public AlphaBetaInformation(int value, LinkedPosition linkedPosition){
			this.value = value;
			this.linkedPosition = linkedPosition;
		}

		public AlphaBetaInformation Set(int value, LinkedPosition linkedPosition){
			this.value = value;
			this.linkedPosition = linkedPosition;
			return this;
		}
	}

}
