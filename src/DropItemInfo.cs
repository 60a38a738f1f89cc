/*
 * Holds an item name and numeric id; no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropItemInfo : MonoBehaviour
{
	public string itemName;     //名前
	public int id;
}
