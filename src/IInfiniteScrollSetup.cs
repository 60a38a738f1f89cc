/*
 * Callbacks for after scroll items are set up and for updating one item object with its item
 * index.
 */
using UnityEngine;

public interface IInfiniteScrollSetup
{
    void OnPostSetupItems();
    void OnUpdateItem(int itemCount, GameObject obj);
}
