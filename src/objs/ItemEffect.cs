/*
 * Holds an item effect's id, effect code, percentage and time behind get/set pairs. Inventory
 * activation matches get_id against the selected item and branches on get_effect values 1 to 3.
 */
using UnityEngine;

namespace objs {
public class ItemEffect : MonoBehaviour {

	int _id;
	int _effect;
	int _percentage;
	int _time;

	public int get_id(){
		return _id;
	}
	public void set_id(int value){
		_id = value;
	}
	public int get_effect(){
		return _effect;
	}
	public void set_effect(int value){
		_effect = value;
	}
	public int get_percentage(){
		return _percentage;
	}
	public void set_percentage(int value){
		_percentage = value;
	}
	public int get_time(){
		return _time;
	}
	public void set_time(int value){
		_time = value;
	}

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}
}
}
