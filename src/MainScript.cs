using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mainシーンの管理
/// </summary>
public class MainScript : SingletonMonoBehaviour<MainScript>
{
    [Header("Pockle")]
    public GameObject myPockle;
    public GameObject myPreviousPockle;
    public bool isEvolutionTime;

    [Header("Hungry / Lonely")]
    public int hungryTime;
    public int lonelyPoint;

    [Header("Food")]
    public GameObject FoodBox;
    public int currentFoodValue;
    public int startFoodID;

    [Header("Point")]
    public Image myPointSlot;
    public Text pointText;

    [Header("Room")]
    public GameObject RoomBox;
    public GameObject InteriorBox;
    public Text interiorValueText;
    public GameObject[] myInterior;
    public Dictionary<string, int> DictSetInterior = new Dictionary<string, int>();
    public Material wallpaperMat;
    public Material floorpaperMat;

    [Header("Other")]
    public Text harvestValueText;
    public GameObject god;
    public GameObject god_wand;

    public int CalcReduceHungryTime()
    {
        return 0;
    }

    public void SaveHungryData()
    {
    }

    public void UpdateHungrySlot()
    {
    }

    public void SaveLonelyData()
    {
    }

    public void UpdateLonelyData()
    {
    }

    public bool CheckCanEat()
    {
        return false;
    }

    public void CreateHeart(int _count, Transform _pos, Color _color)
    {
    }

    public void LevelUp()
    {
    }

    public void UpdateSetInteriorValue(string _assetName, bool _isSet)
    {
    }
}
