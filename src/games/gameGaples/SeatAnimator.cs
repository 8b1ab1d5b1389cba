/*
 * Runs a per-seat turn timer in two phases, a delay and then a fill, driven by Update in
 * milliseconds taken from Time.time. startAnim enlarges the seat and resets its counter image,
 * while stop restores the seat and detaches it. The stop handler runs once, either at the end of
 * the timer or earlier during the warning beeps.
 */
using UnityEngine;
using UnityEngine.UI;

namespace games.gameGaples
{
	public class SeatAnimator : MonoBehaviour
	{		
		/// <summary>
		/// state 0 is idle; the two constants mark the fill and delay phases.
		/// </summary>
		private const int ST_ANIMATING = 1;
		private const int ST_WAIT_FOR_ANIMATION = 2;
		
		protected Seat seat;
		protected float timerAnimStart;
		protected float timerAnimMax = 20000f;
		protected float timerAnimNow;
		protected float waitToAnimateTimeUp;
		
		public StopHandler stopHandler;
		public float dCounterPos;
		public int state = 0;
		
		
		private Sound_Engine Audio_Engine;
		private bool playSFXOnce;
		private bool playSFXTwice;
		
		void Start () {}
		
		public void startAnim(float maxTime, Seat seat, StopHandler stopHandler, float timeUp)
		{
			if (seat != null) {
			
				this.state = ST_WAIT_FOR_ANIMATION;
				// The fill begins only after timeUp milliseconds from now; timerAnimStart is set
				// again when that moment passes.
				this.waitToAnimateTimeUp = timeUp + Time.time * 1000f;
				this.timerAnimMax = maxTime;
				this.timerAnimStart = Time.time * 1000f;
				this.seat = seat;
				
				this.seat.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
				this.seat.Counter.transform.localPosition = new Vector3(0f, 0f, 0f);
				this.seat.Counter.color = new Color (1f, 1f, 1f, 1f);
				this.seat.Counter.fillAmount = 0f ;
				this.seat.Counter.gameObject.SetActive(true);
				this.seat.play_notif.gameObject.SetActive(true);
				this.stopHandler = stopHandler;
				
				this.Audio_Engine = GameObject.FindWithTag("Audio_Source").GetComponent<Sound_Engine>();
				this.playSFXOnce = false;
				this.playSFXTwice = false;
			}
			else
			{
				throw new System.Exception();
			}
		}

		public void stop()
		{
			this.state = 0;
			
			if (this.seat)
			{
				seat.transform.localScale = new Vector3(1f, 1f, 1f);
				this.seat.Counter.gameObject.SetActive(false);
				this.seat.play_notif.gameObject.SetActive(false);
				this.seat = null;
			}
		}

		private void Update()
		{
			if(this.state == ST_ANIMATING)
			{
				this.timerAnimNow = Time.time * 1000f - this.timerAnimStart;
				if(this.timerAnimNow > this.timerAnimMax)
				{
					this.timerAnimNow = this.timerAnimMax;
					this.state = 0;
					if(this.stopHandler != null)
					{
						this.stopHandler();
						this.stopHandler = null;
					}
				}
				
				
				// Beeps play only for a 20000 ms timer: the first at 16800 ms and the second at
				// 17800 ms. The second also fires and clears the stop handler, so the handler does
				// not run again at 20000.
				if (this.timerAnimMax == 20000f)
				{				
					if(this.playSFXOnce == false)
					{
						if(this.timerAnimNow >= this.timerAnimMax - 3200f)
						{
							this.playSFXOnce = true;
							this.Audio_Engine.eventPlay("sfx/sfx_timer");
						}
					}
					else if(this.playSFXTwice == false)
					{
						if(this.timerAnimNow >= this.timerAnimMax - 2200f)
						{
							this.playSFXTwice = true;
							this.Audio_Engine.eventPlay("sfx/sfx_timer");
							
							if(this.stopHandler != null)
							{
								this.stopHandler();
								this.stopHandler = null;
							}
						}
					}
					else
					{
						// Equality holds only on the frame where the elapsed time was clamped to
						// the maximum above.
						if(this.timerAnimNow == this.timerAnimMax)
						{
							this.Audio_Engine.eventPlay("sfx/sfx_user_turn_end");
						}
					}
				}

				if(this.seat)
				{
					// Fill grows from 0 to 1 while green and blue fall to 0, so the counter turns
					// from white to red; at 10000 of 20000 ms it is half filled with color (1,
					// 0.5, 0.5).
					this.seat.Counter.color = new Color (1f, 1f - this.timerAnimNow / this.timerAnimMax * 1f, 1f - this.timerAnimNow / this.timerAnimMax * 1f, 1f);
					this.seat.Counter.fillAmount = this.timerAnimNow / this.timerAnimMax * 1f;
				}
			}
			
			// Checked after the fill branch, so the frame that leaves the delay does not draw
			// until the next one.
			if(this.state == ST_WAIT_FOR_ANIMATION)
			{
				if(Time.time * 1000f > this.waitToAnimateTimeUp)
				{
					this.state = ST_ANIMATING;
					this.timerAnimStart = Time.time * 1000f;
					this.playSFXOnce = false;
					this.playSFXTwice = false;
				}
			}
		}
	}
}
