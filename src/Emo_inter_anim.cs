/*
 * Moves an emote from start to target in 50 equal per-frame steps, then plays the interactive
 * sound at index _id. Type 0 (chat) never moves and plays nothing.
 */
using UnityEngine;
using config;

public class Emo_Inter_Anim : MonoBehaviour {

	public Vector2 start;
	public Vector2 target;
	private Vector2 speed;
    public int type;
    private int _id;
	private int frameCount = 50;
	private int frameCr;

    private Sound_Engine Audio_Engine;
    // Use this for initialization
	void Start () {
		
		this.transform.position = start;
		
		// Each step is the distance divided by 50. For example, (0,0) to (100,50) moves (2,1) per
		// frame. Duration therefore depends on frame rate.
		speed.x = (target.x - this.transform.position.x)/ frameCount;
		speed.y = (target.y - this.transform.position.y)/ frameCount;
		frameCr = 0;
        Audio_Engine = GameObject.FindWithTag("Audio_Source").GetComponent<Sound_Engine>();  
	}
	
	// Update is called once per frame
	void Update () {
		
        if(type == 0) //chat
        {
            return;
        }
		if(frameCr < frameCount)
		{
			
			this.transform.position = new Vector2(this.transform.position.x+speed.x,this.transform.position.y + speed.y);
		}
		frameCr ++;


        // frameCr keeps counting past 50, so the sound plays exactly once. set_id must be called
        // before that frame.
        if (frameCr == frameCount)
        {
            Audio_Engine.eventPlay(Main.getInst().interactive_Sfx[_id]); 

        }
		
	}
    public void set_id(int value)
    { _id = value; }
	public void destroy(){
		GameObject.Destroy(this.gameObject);
    }
}
