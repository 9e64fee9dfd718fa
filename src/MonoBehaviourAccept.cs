/*
 * A base behaviour with a virtual Signal(string) hook whose default does nothing.
 */
using UnityEngine;
public class MonoBehaviourAccept : MonoBehaviour
{
    public virtual void Signal(string signal) { }
}
