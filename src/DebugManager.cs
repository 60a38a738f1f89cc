using UnityEngine;

public class DebugManager : MonoBehaviour
{
  public static void Log( string _text )
  {
#if UNITY_EDITOR
#else
    UIDebugManager.Instance().Log(_text);
#endif
  }

  public static void LogWarning( string _text )
  {
#if UNITY_EDITOR
#else
    UIDebugManager.Instance().LogWarning(_text);
#endif
  }
  
  public static void LogError( string _text )
  {
#if UNITY_EDITOR
#else
    UIDebugManager.Instance().LogError(_text);
#endif
  }
}
