/*
 * Plain class, not a component, so its owner must call Update each frame. start clones the card,
 * places the copy rotated under parent and records the target. Update moves the copy toward the
 * target at speed units per second. Within threshold it snaps, destroys the copy, plays the
 * placing sound and runs the callback if one was given, then resets.
 */
using UnityEngine;
using objs;

namespace objs
{
    /// <summary>
    /// Card animation handler.
    /// </summary>
	public class CardAnim {
		Transform cardTransform;
		float targetX, targetY;
		float startX, startY;	
		bool anim_started;
		Vector3 targetPosition;
		System.Action action_taken;
		Sound_Engine audio;
		public float speed = 1000;
		public float threshold = 100;
		public CardAnim(Sound_Engine audio){
			this.audio = audio;
		}

		
		/// <summary>
		/// Animates the card from the start position to the target position given.
		/// </summary>
		/// <param name="targetx">Targetx.</param>
		/// <param name="targety">Targety.</param>
		public void start(Transform card,Transform parent,float startx,float starty,float targetx,float targety, System.Action action)
		{       
		
			targetX = targetx;
			targetY = targety;
			this.startX = startx;
			this.startY = starty;

			// Only the copy is animated and destroyed; the passed card is left as it is.
			cardTransform = Transform.Instantiate(card);
			cardTransform.transform.position = new Vector3(this.startX, this.startY, 0);

			cardTransform.transform.rotation = Quaternion.AngleAxis(90,Vector3.forward);
			
			// Parenting with worldPositionStays false keeps the copy's local values. startx/starty
			// and the 90-degree turn become local to parent.
			cardTransform.SetParent(parent, false);
			
			targetPosition = new Vector3(targetX, targetY, 0);
			anim_started = true;
			action_taken = action;

		}

		public void Update()
		{
			if (anim_started)
			{         
				Vector3 distance = targetPosition - cardTransform.position;
				// With the defaults and 60 fps, each frame moves about 16.7 units. A copy 500
				// units away snaps after roughly 24 frames, once it is within 100.
				if(distance.magnitude > threshold)
				{
					distance.Normalize();
					cardTransform.position = cardTransform.position+distance*speed*Time.deltaTime;
							
				}
				else
				{
					cardTransform.position = this.targetPosition;	
					GameObject.Destroy(cardTransform.gameObject);
					anim_started = false;
					// The sound plays only when a callback exists.
					if (action_taken != null)
					{
						audio.eventPlay("sfx/sfx_taruh_kartu");  
						action_taken();
					}
					reset();
				}				
			}			
		}
		/// <summary>
		/// Resets the stored start and target positions.
		/// </summary>
		public void reset()
		{
			targetPosition = new Vector3(0, 0, 0);
			startX = 0;
			startY = 0;
			targetX = 0;
			targetY = 0;
		}
	}
}
