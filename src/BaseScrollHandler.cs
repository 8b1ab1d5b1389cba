/*
 * Holds references to a drag button, optional up and down buttons, a ScrollRect and two bar end
 * positions for a scroll bar. setup wires the button clicks to handlers and works out the bar
 * length from the end positions. The drag button's click only raises the pressed flag, and mouseUp
 * or reset lowers it again. resetAfterUpdate and reset keep the drag button active.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseScrollHandler : MonoBehaviour {

	/// <summary>
	/// Orientation codes stored in _orientation, which starts as vertical.
	/// </summary>
	public const int ORI_VERTICAL = 1;
	public const int ORI_HOR = 2;

	protected Sprite _container;
	protected Button _btn;
	protected Button _btnUp;
	protected Button _btnDown;
	public ScrollRect _rect;
	protected long _containerDim;
	protected long _barDim;
	protected long _barPos2;
	protected long _barPos1;
	protected long _rectStep;

	protected bool mouseIsDown = false;
	protected long mouseStartPos;
	protected long btnStartPos;

	protected int _orientation = ORI_VERTICAL;

	public Sprite container {
		get { return _container; }
		set { _container = value; }
	}

	public Button btn {
		get { return _btn; }
		set { _btn = value; }
	}

	public Button btnUp {
		get { return _btnUp; }
		set { _btnUp = value; }
	}

	public Button btnDown {
		get { return _btnDown; }
		set { _btnDown = value; }
	}

	public long rectStep {
		get { return _rectStep; }
		set { _rectStep = value; }
	}

	public long barPos2 {
		get { return _barPos2; }
		set { _barPos2 = value; }
	}

	public long barPos1 {
		get { return _barPos1; }
		set { _barPos1 = value; }
	}

	public int orientation {
		get { return _orientation; }
		set { _orientation = value; }
	}

	// Use this for initialization
	public void setup () {
		// Each listener is attached only if its button is assigned, and calling setup again adds a
		// second listener to the same click.
		if(_btn != null)
		_btn.onClick.AddListener(() =>{
			btnOnDown();
		});

		if ( _btnUp != null )
			_btnUp.onClick.AddListener(() =>{
				btnUpClick();
			});

		if ( _btnDown != null )
			_btnDown.onClick.AddListener(() =>{
				btnDownClick();
			});

		// Set barPos1 and barPos2 before setup, because the bar length is taken once here: 20 and
		// 220 give 200.
		_barDim = _barPos2 - _barPos1;

	}

	/// <summary>
	/// Updates the bar, then the content, then makes the drag button visible, in that order.
	/// </summary>
	public void resetAfterUpdate(){
		barUpdate();
		contUpdate();
		barVisibilityUpdate();
	}

	protected void barVisibilityUpdate(){
		if(_btn != null)_btn.gameObject.SetActive (true);
	}

	/// <summary>
	/// Clears the pressed state so a drag cut off by a reset does not carry over.
	/// </summary>
	public void reset(){
		mouseIsDown = false;
		if ( _btn != null ){
			barVisibilityUpdate();
		}
	}

	//----- Event ----

	protected void btnOnDown(){
		mouseIsDown = true;
	}		

	protected void btnUpClick(){
	}		


	protected void btnDownClick(){
	}		

	protected long getContainerDim(){
		return 0;
	}

	public void contUpdate(){
	}

	public void barUpdate(){
	}

	protected void mouseMove(){
	}		

	protected void mouseUp(){
		// Only a pending press is cleared, so a stray release does nothing.
		if ( mouseIsDown ){
			mouseIsDown = false;
		}
	}		

	void Start () {
	}

	void Update () {
	}
}
