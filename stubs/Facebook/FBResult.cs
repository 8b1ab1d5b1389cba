// Stand-in for the Facebook SDK's FBResult: the answer handed to a request's callback.
using UnityEngine;

public class FBResult {
	public FBResult(string text, string error = null) {
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
	public Texture2D Texture { get { return null; } }
}

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);
public delegate void FacebookDelegate(FBResult result);
