/*
 * Forwards RunBoardAnimation to the Squirrels component on its parent transform.
 */
using UnityEngine;

public class Squirrel : MonoBehaviour
{
    private Squirrels squirrels;

    private void Start()
    {
        squirrels = transform.parent.GetComponent<Squirrels>();
    }

    public void RunBoardAnimation()
    {
		squirrels.RunBoardAnimation();
    }
}
