/*
 * Lets code look up a tutorial target by its ID. Get scans every active instance in the loaded
 * scenes and returns the first match, or null if none matches.
 */
using UnityEngine;

public class DynamicTutorialObject : MonoBehaviour
{
    public string ID;
    
    public static DynamicTutorialObject Get(string id)
    {
        foreach(DynamicTutorialObject dynamicTutorialObject in FindObjectsOfType<DynamicTutorialObject>())
        {
            if(dynamicTutorialObject.ID == id)
            {
                return dynamicTutorialObject;
            }
        }
        return null;
    }


}
