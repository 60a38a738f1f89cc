/*
 * Music shuffle modes, default, off, songs or albums, numbered 0 to 3.
 */
using UnityEngine;



public enum MP_MusicShuffleMode {
	Default  = 0,
	Off      = 1,
	Songs    = 2,
	Albums   = 3
}
