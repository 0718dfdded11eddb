/*
 * At Start, marks its GameObject so it is not destroyed when scenes load.
 */
using UnityEngine;

public class PermanentObject : MonoBehaviour 
{
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
