/*
 * Holds one difference spot's position and whether the player has matched it.
 */
using UnityEngine;

public class PictureAnswer {

	public PictureAnswer(Vector2 position) {
		Position = position;
		Matched = false;
	}

	public PictureAnswer(float x, float y) {
		Position = new Vector2 (x, y);
		Matched = false;
	}
	public Vector2 Position {
		get;
		private set;
	}
	public bool Matched {
		get;
		set;
	}
}
