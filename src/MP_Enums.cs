/*
 * Music player playback states and repeat modes, each numbered in order from 0.
 */
using UnityEngine;



public enum MP_MusicPlaybackState {
	Stopped          = 0,
	Playing          = 1,
	Paused           = 2,
	MPMInterrupted   = 3,
	SeekingForward   = 4,
	SeekingBackward  = 5
}

public enum MP_MusicRepeatMode {
	Default  = 0,
	None     = 1,
	One      = 2,
	All      = 3
}
