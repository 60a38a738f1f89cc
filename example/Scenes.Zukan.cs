// The Zukan scene (no scene change leads to it; `load Zukan` does): the wall of 53 picture-book
// cards ZukanManager lays out, each with its pet's model (shown while the card is in view), its
// outlined name and its letter-spaced caption, and the camera that circles a pet kept apart.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Zukan()
    {
        Common();
        var zukan = Obj("ZukanManager").AddComponent<ZukanManager>();

        // the cards hang on a canvas in the world, in front of the camera
        var wall = Obj("ZukanCanvas", null, typeof(RectTransform), typeof(Canvas));
        wall.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        wall.transform.position = new Vector3(0, 1, 0);
        zukan.cardBox = UI("CardBox", wall.transform, typeof(GridLayoutGroup));
        zukan.cardModel = EngineLoop.BuildAsset(() =>
        {
            var card = UI("ZukanCard", null, typeof(Image), typeof(AttachZukanCard));
            var attach = card.GetComponent<AttachZukanCard>();
            attach.pockleModel = BookPetModel();
            attach.pockleModel.name = "PockleModel";
            attach.pockleModel.transform.SetParent(card.transform, false);
            attach.pockleNameText = UI("Name", card.transform, typeof(Text), typeof(Outline8)).GetComponent<Text>();
            attach.pockleNameText.fontSize = 24;
            attach.pockleCaptionText = UI("Caption", card.transform, typeof(Text), typeof(LetterSpacing), typeof(ModifiedShadow)).GetComponent<Text>();
            attach.pockleCaptionText.fontSize = 20;
            attach.pockleCaptionText.alignment = TextAnchor.UpperCenter;
            attach.pockleCaptionText.GetComponent<LetterSpacing>().spacing = 10;
            return card;
        });

        // the pet kept out of the way, and the camera circling it
        zukan.pockleModel = BookPetModel();
        zukan.pockleBox = Obj("PockleBox");
        zukan.pockleBox.transform.position = new Vector3(0, -100, 0);
        GameObject pet = Object.Instantiate(zukan.pockleModel);
        pet.transform.SetParent(zukan.pockleBox.transform, false);
        var render = Obj("RenderCamera", null, typeof(Camera), typeof(RenderCamMove)).GetComponent<RenderCamMove>();
        render.myPockle = pet;
        render.offset = new Vector3(0, 1, -4);
    }
}
