/*
 * Holds four sprite references, one per colour name, set from outside.
 */
using UnityEngine;

public class TransitionControll : MonoBehaviour {
    public Sprite white;
    public Sprite red;
    public Sprite blue;
    public Sprite green;
}
