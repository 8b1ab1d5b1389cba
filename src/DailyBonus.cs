using UnityEngine;

// The daily login bonus popup: seven day slots (child 1 of a slot marks today, child 2 holds its
// amount) and the total received. Lobby.checkDailyBonus fills it.
public class DailyBonus : MonoBehaviour {
	public Transform bonus1;
	public Transform bonus2;
	public Transform bonus3;
	public Transform bonus4;
	public Transform bonus5;
	public Transform bonus6;
	public Transform bonus7;
	public Transform total;
}
