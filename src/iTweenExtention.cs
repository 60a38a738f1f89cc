/*
 * Plays several iTween calls on one object, one after another. SerialPlay queues alternating
 * action and Hashtable arguments on a SerialPlayer component, which starts each tween with an
 * oncomplete that calls itself back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class iTweenExtention
{
    /// <summary>
    /// iTweenActionとHashtableの組を順番に再生する。最後の組だけ自分のoncompleteを持つ
    /// </summary>
    public static void SerialPlay(GameObject _target, params object[] _pairs)
    {
        SerialPlayer player = _target.GetComponent<SerialPlayer>() ?? _target.AddComponent<SerialPlayer>();
        player.PlayNext(new Queue<object>(_pairs));
    }

    public class SerialPlayer : MonoBehaviour
    {
        public void PlayNext(Queue<object> _rest)
        {
            iTweenAction action = (iTweenAction)_rest.Dequeue();
            Hashtable args = (Hashtable)_rest.Dequeue();
            // While pairs remain, a copy of args has its oncomplete keys replaced, so the caller's
            // table stays untouched and the next pair starts when this tween ends.
            if (_rest.Count > 0)
            {
                args = (Hashtable)args.Clone();
                foreach (string key in new ArrayList(args.Keys))
                {
                    if (key.ToLower().StartsWith("oncomplete")) args.Remove(key);
                }
                args["oncomplete"] = "PlayNext";
                args["oncompletetarget"] = gameObject;
                args["oncompleteparams"] = _rest;
            }
            action(gameObject, args);
        }
    }
}
