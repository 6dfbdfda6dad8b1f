/*
 * Holds a position paired with an integer order value.
 */
using UnityEngine;

public class AnswerPosition {

	public AnswerPosition(Vector3 pos, int order){
		Position = pos;
		Order = order;
	}
	public Vector3 Position {
		get;
		set;
	}
	public int Order {
		get;
		set;
	}
}
