/*
 * Toggles a cheat menu, created from a prefab under this object, together with a console button.
 * The trigger is five or more touches, or Left Shift held while C is pressed. A latch makes one
 * held gesture toggle only once.
 */
using UnityEngine;

public class CheatMenuActivator : MonoBehaviour
{
    [SerializeField] protected GameObject CheatMenuPrefab;
    protected GameObject CheatMenuInstance;
    [SerializeField] protected GameObject ConsoleButton;
    private bool activationAvailable = true;

    /// <summary>
    /// Schedules destruction of this whole GameObject as soon as it wakes.
    /// </summary>
    void Awake()
    {
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.touchCount >= 5 || Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.C))
        {
            if (activationAvailable)
            {
                if (CheatMenuInstance)
                {
                    Destroy(CheatMenuInstance.gameObject);
                    CheatMenuInstance = null;
                    ConsoleButton.SetActive(false);
                }
                else
                {
                    CheatMenuInstance = Instantiate(CheatMenuPrefab, transform);
                    FixLayout();
                    ConsoleButton.SetActive(true);
                }

                // Latch: no further toggle happens until a frame without the trigger resets it.
                activationAvailable = false;
            }
        }
        else
        {
            if (!(Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.C)))
            {
                if (!activationAvailable)
                {
                    activationAvailable = true;
                }
            }
        }
    }

    private void FixLayout()
    {
        StartCoroutine(DeactivateAndActivate());
    }

    /// <summary>
    /// Shows the new menu at zero scale for one frame and keeps it inactive for the next. It then
    /// restores full scale and reactivates it.
    /// </summary>
    System.Collections.IEnumerator DeactivateAndActivate()
    {
        CheatMenuInstance.transform.localScale = Vector3.zero;
        yield return null;
        CheatMenuInstance.SetActive(false);
        yield return null;
        CheatMenuInstance.transform.localScale = Vector3.one;
        CheatMenuInstance.SetActive(true);
    }
}
