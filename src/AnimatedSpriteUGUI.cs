using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// Copies the SpriteRenderer's current sprite into the UI Image each frame, so an animated renderer
/// drives the Image.
/// </summary>
public class AnimatedSpriteUGUI : MonoBehaviour
{
	private Image img;
	private SpriteRenderer sprite;
	// Use this for initialization
	void Start ()
	{
		img = GetComponent<Image>();
		sprite = GetComponent <SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Requires both an Image and a SpriteRenderer on the same GameObject, or this throws every
		// frame.
		img.sprite = sprite.sprite;
	}
}
