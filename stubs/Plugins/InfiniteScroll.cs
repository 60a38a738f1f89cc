// Stand-in for InfiniteScroll, the looping uGUI scroll list: on Start builds copies of its item
// prototype under itself and hands each to the IInfiniteScrollSetup components on its object.
using UnityEngine;

public class InfiniteScroll : MonoBehaviour
{
	public RectTransform itemPrototype;
	public int instantiateItemCount = 9;

	void Start()
	{
		itemPrototype.gameObject.SetActive(false);
		MonoBehaviour[] behaviours = GetComponents<MonoBehaviour>();
		for (int i = 0; i < instantiateItemCount; i++)
		{
			GameObject item = (GameObject)Instantiate(itemPrototype.gameObject);
			item.name = itemPrototype.name + i;
			item.transform.SetParent(transform, false);
			item.SetActive(true);
			foreach (MonoBehaviour b in behaviours)
			{
				IInfiniteScrollSetup setup = b as IInfiniteScrollSetup;
				if (setup != null) setup.OnUpdateItem(i, item);
			}
		}
		foreach (MonoBehaviour b in behaviours)
		{
			IInfiniteScrollSetup setup = b as IInfiniteScrollSetup;
			if (setup != null) setup.OnPostSetupItems();
		}
	}
}
