// The Main scene's touch parts: the bubble maker, the flower pot, the items lying in the room and the
// zone beyond the walls that takes what leaves the room.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void MainTouch(UIManager ui, MainScript main, TouchManager touch)
    {
        // the hand shown while petting is dimmed through its Image
        touch.handMark.AddComponent<Image>();

        // pressing the floor blows a bubble ("Prefab/Toy/bubble", tagged Toy)
        Obj("ToyCreator").AddComponent<ToyCreator>().FloorLayer = 1 << 8;

        // the flower pot the pet came from: its flower is tagged Flower
        GameObject pot = Obj("FlowerPot", main.RoomBox.transform, typeof(Animator), typeof(FlowerAnimation));
        pot.transform.localPosition = new Vector3(-4, 0, 4);
        var flower = pot.GetComponent<FlowerAnimation>();
        flower.Leaf_R = Obj("Leaf_R", pot.transform, typeof(Animator));
        flower.Leaf_L = Obj("Leaf_L", pot.transform, typeof(Animator));
        flower.Pistil = Obj("Pistil", pot.transform, typeof(Animator));
        flower.FlowerLeaf = new[] { Obj("FlowerLeaf", pot.transform, typeof(Animator)) };
        flower.Sepal = new[] { Obj("Sepal", pot.transform, typeof(Animator)) };
        flower.Baby = Obj("Baby", pot.transform, typeof(Animator));
        GameObject bud = Obj("Flower", pot.transform, typeof(BoxCollider), typeof(MeshRenderer));
        bud.tag = "Flower";
        bud.transform.localPosition = new Vector3(0, 0.5f, 0);

        // the items in the room: ojinaminEX is item 0, ojinamin item 1
        string[] items = { "ojinaminEX", "ojinamin" };
        for (int i = 0; i < items.Length; i++)
        {
            GameObject item = Obj(items[i], null, typeof(Rigidbody), typeof(BoxCollider), typeof(MeshRenderer), typeof(ItemInfo));
            item.tag = "Item";
            item.GetComponent<ItemInfo>().itemId = i;
            item.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
            item.transform.position = new Vector3(i == 0 ? -2.5f : 2.5f, 0.25f, -1.5f);
        }

        // beyond the walls, on each side of the room (on Ignore Raycast: touches pass through it)
        GameObject zone = Obj("DestroyZone", main.RoomBox.transform);
        for (int i = 0; i < 4; i++)
        {
            GameObject side = Obj("DestroyZone" + i, zone.transform, typeof(BoxCollider), typeof(DestroyZone));
            side.layer = 2;
            side.transform.localEulerAngles = new Vector3(0, 90 * i, 0);
            side.GetComponent<BoxCollider>().center = new Vector3(0, 0, 15);
            side.GetComponent<BoxCollider>().size = new Vector3(40, 20, 10);
        }
    }
}
