using UnityEngine;

public partial class RotationPivot: MonoBehaviour
{
	// The object turned about this pivot, e.g. a clock hand.
	[SerializeField] private Transform target;

	/// <summary>
	/// Turns the target around this pivot's position: the target is parented to the pivot, the
	/// pivot is rotated, and then both parents are put back.
	/// </summary>
	public void SetRotation(Quaternion newRotation)
	{
        // Cache the original parent transforms
        var originalParent = transform.parent;
		var targetOriginalParent = target.transform.parent;

		// Remove the parent transforms
		RemoveParents();

		// Set the target as the child
		target.transform.SetParent(transform);

		// Set the pivot's rotation
		transform.rotation = newRotation;

		// Remove parent transforms for real this time
		RemoveParents();

		// Restore original heirarchy
		transform.SetParent(originalParent);
		// Restoring parents keeps world positions, so the target holds the rotated pose under its
		// original parent.
		target.transform.SetParent(targetOriginalParent);
	}


    private void RemoveParents()
	{
		// doesn't appear to work correctly unless you do it twice
		target.transform.SetParent(null);
		transform.SetParent(null);
	}

}
