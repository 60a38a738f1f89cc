/*
 * Scroll setup callbacks. After items are set up, the parent ScrollRect is switched to
 * unrestricted movement and a flag is set. Item updates pass the item index to the DragFood in the
 * item's children only until that flag is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(InfiniteScroll))]
public class foodCardCreater : UIBehaviour, IInfiniteScrollSetup
{
    bool isSetuped;

    public void OnPostSetupItems()
    {
        GetComponentInParent<ScrollRect>().movementType = ScrollRect.MovementType.Unrestricted;

        isSetuped = true;
    }

    public void OnUpdateItem(int itemCount, GameObject obj)
    {
        if (isSetuped)
        {
            // Once setup has finished, later update calls are ignored, so items keep the index
            // they were given during setup.
            return;
        }

        DragFood _obj = obj.GetComponentInChildren<DragFood>();
        _obj.UpdateItem(itemCount);
    }

}
