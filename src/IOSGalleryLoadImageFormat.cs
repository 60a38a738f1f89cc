/*
 * Image encodings, PNG or JPEG, used when loading gallery images.
 */
using UnityEngine;



public enum IOSGalleryLoadImageFormat {
	 PNG,
	 JPEG
}
