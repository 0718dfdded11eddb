/*
 * Shows one goal star and switches it from unfilled to filled.
 */
using UnityEngine;

public class SingleStarView : MonoBehaviour
{
	public GameObject Filled;
	public GameObject UnFilled;
	public GameObject particles;

    public void MetGoal()
    {
		// The filled check keeps the sound and the particles from repeating on later calls.
		if(!Filled.gameObject.activeSelf)
        {
			SoundManager.Instance.PlaySound("star_01");
			Filled.SetActive(true);
			UnFilled.SetActive(false);
            GameObject part = Instantiate(particles);
			part.transform.SetParent(transform, true);
			part.transform.localPosition = Vector3.zero;
        }
    }

    public void Reset(Vector3 pos)
    {
		((RectTransform)transform).anchoredPosition = pos;
		Filled.SetActive(false);
		UnFilled.SetActive(true);
    }
}
