/*
 * Plays the flower's growth by switching Animators on and off. Update keeps the flower, both
 * leaves and, once bloomed, the pistil, petals and sepals animating while timer counts down or for
 * good after the baby appears, and freezes them otherwise. BloomFlower reveals the bloom parts and
 * adds them to the animated set; ApperPockle latches the animation on and shows the baby 1.5
 * seconds later.
 */
using UnityEngine;

//お花のアニメーション管理

public class FlowerAnimation : MonoBehaviour
{
	public bool isAnim;
	/// <summary>
	/// Seconds of animation left; public, and only counted down here.
	/// </summary>
	public float timer;
	public GameObject Leaf_R;
	public GameObject Leaf_L;
	public GameObject Baby;
	public GameObject Pistil;
	public GameObject[] FlowerLeaf;
	public GameObject[] Sepal;

	public bool isAfterBloom;
	public bool isAfterApperPockle;

	/// <summary>
	/// Pistil and petals start hidden and frozen, while sepals stay visible but frozen until
	/// BloomFlower.
	/// </summary>
	void Start()
	{
		//初期化
		Pistil.GetComponent<Animator>().enabled = false;
		Pistil.SetActive(false);
		for (int i = 0; i < FlowerLeaf.Length; i++)
		{
			FlowerLeaf[i].GetComponent<Animator>().enabled = false;
			FlowerLeaf[i].SetActive(false);
		}
		for (int i = 0; i < Sepal.Length; i++)
		{
			Sepal[i].GetComponent<Animator>().enabled = false;
		}
		Baby.SetActive(false);
	}

	void Update()
	{
		// Nothing in this class clears isAfterApperPockle, so once set the timer no longer matters
		// and animation stays on.
		if (isAfterApperPockle)
		{
			isAnim = true;
		}
		else if (timer > 0)
		{
			timer -= Time.deltaTime;
			isAnim = true;
		}
		else
		{
			isAnim = false;
		}

		if (isAnim)
		{
			GetComponent<Animator>().enabled = true;
			Leaf_R.GetComponent<Animator>().enabled = true;
			Leaf_L.GetComponent<Animator>().enabled = true;
			// Bloom parts are toggled only after BloomFlower, since before it they are inactive
			// and kept frozen.
			if(isAfterBloom)
			{
				Pistil.GetComponent<Animator>().enabled = true;
				for (int i = 0; i < FlowerLeaf.Length; i++)
				{
					FlowerLeaf[i].GetComponent<Animator>().enabled = true;
				}
				for (int i = 0; i < Sepal.Length; i++)
				{
					Sepal[i].GetComponent<Animator>().enabled = true;
				}
			}
		}
		else
		{
			GetComponent<Animator>().enabled = false;
			Leaf_R.GetComponent<Animator>().enabled = false;
			Leaf_L.GetComponent<Animator>().enabled = false;
			if (isAfterBloom)
			{
				Pistil.GetComponent<Animator>().enabled = false;
				for (int i = 0; i < FlowerLeaf.Length; i++)
				{
					FlowerLeaf[i].GetComponent<Animator>().enabled = false;
				}
				for (int i = 0; i < Sepal.Length; i++)
				{
					Sepal[i].GetComponent<Animator>().enabled = false;
				}
			}
		}
	}

	private void SurprisedGrowth()
	{
		TextMethod.Instance.Speak41();
	}
	private void BloomFlower()
	{
		isAfterBloom = true;
		Pistil.GetComponent<Animator>().enabled = true;
		Pistil.SetActive(true);
		for (int i = 0; i < FlowerLeaf.Length; i++)
		{
			FlowerLeaf[i].GetComponent<Animator>().enabled = true;
			FlowerLeaf[i].SetActive(true);
		}
		for (int i = 0; i < Sepal.Length; i++)
		{
			Sepal[i].GetComponent<Animator>().enabled = true;
		}
	}
	private void ApperPockle()
	{
		isAfterApperPockle = true;
		// Invoke finds the method by its name string, so renaming ScaleUpPackle stops the baby
		// from appearing without any compile error.
		Invoke("ScaleUpPackle", 1.5f);
	}
	private void ScaleUpPackle()
	{
		SoundManager.Instance.PlaySE(SoundManager.Instance.SE_twinkle);
		Baby.SetActive(true);
		// Baby grows from whatever scale it has in the scene up to 0.5 over 3.5 seconds.
		iTween.ScaleTo(Baby, iTween.Hash("x", 0.5, "y", 0.5, "z", 0.5, "time", 3.5));
		TextMethod.Instance.Speak44();
	}

}
