/*
 * Base component whose overridable Destroy removes its own GameObject.
 */
using UnityEngine;

public class Destroyable: MonoBehaviour
{
    protected virtual void Destroy()
    {
        Object.Destroy(gameObject);
    }
}
