/*
 * Delegate taking a target object and a hashtable of tween arguments.
 */
using System.Collections;
using UnityEngine;

public delegate void iTweenAction(GameObject target, Hashtable args);
