using UnityEngine;

namespace objs
{
	// Marks one open end of the domino chain on the desk: where the next tile goes (this transform's
	// place and angle), the value it must match, the tile now at that end and its side and direction.
	public class TTargetCard : MonoBehaviour {
		public int value;
		public Transform card;
		public string tailOrHead = string.Empty;
		public int dir;
	}
}
