/*
 * Checks that each typed PlayerPrefsEx setter writes a value its matching getter reads back
 * unchanged after PlayerPrefs.Save and a simulated relaunch. The assembly attribute turns off
 * xUnit parallel runs for every test class, because all the tests drive one shared static engine,
 * save and error list.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveTests
{
    [Fact]
    public void PlayerPrefsEx_values_survive_a_save_and_a_new_launch()
    {
        // A fresh random folder under the temp path gives each run an empty save, so nothing left
        // by earlier tests can satisfy the asserts.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
        EngineLoop.Reset();
        PlayerPrefsEx.SetIntArray("INTS", new[] { 4, 0, -7 });
        PlayerPrefsEx.SetFloatArray("FLOATS", new[] { 0.5f, 12.25f });
        PlayerPrefsEx.SetLongArray("LONGS", new[] { 636000000000000000L, 1L });
        PlayerPrefsEx.SetStringArray("STRINGS", new[] { "table_01", "bed_02" });
        PlayerPrefsEx.SetStringList("LIST", new List<string> { "wall_03" });
        PlayerPrefsEx.SetDictionary("DICT", new Dictionary<string, int> { { "chair_01", 2 }, { "floor_04", 1 } });
        PlayerPrefsEx.SetVector3("POS", new Vector3(1.5f, 0, -2));
        PlayerPrefsEx.SetBool("FLAG", true);
        // The values are flushed before the relaunch. The second Reset stands for a new launch, so
        // the getters below can only see what this Save wrote.
        PlayerPrefs.Save();

        EngineLoop.Reset();

        Assert.Equal(new[] { 4, 0, -7 }, PlayerPrefsEx.GetIntArray("INTS"));
        Assert.Equal(new[] { 0.5f, 12.25f }, PlayerPrefsEx.GetFloatArray("FLOATS"));
        Assert.Equal(new[] { 636000000000000000L, 1L }, PlayerPrefsEx.GetLongArray("LONGS"));
        Assert.Equal(new[] { "table_01", "bed_02" }, PlayerPrefsEx.GetStringArray("STRINGS"));
        Assert.Equal(new List<string> { "wall_03" }, PlayerPrefsEx.GetStringList("LIST"));
        Assert.Equal(new Dictionary<string, int> { { "chair_01", 2 }, { "floor_04", 1 } }, PlayerPrefsEx.GetDictionary("DICT"));
        Assert.Equal(new Vector3(1.5f, 0, -2), PlayerPrefsEx.GetVector3("POS"));
        Assert.True(PlayerPrefsEx.GetBool("FLAG"));
    }
}
