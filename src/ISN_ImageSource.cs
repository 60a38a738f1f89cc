/// <summary>
/// Where an image is picked from: library, album or camera, numbered 0 to 2.
/// </summary>
public enum ISN_ImageSource {
	Library = 0,
	Album   = 1,
	Camera  = 2
}
