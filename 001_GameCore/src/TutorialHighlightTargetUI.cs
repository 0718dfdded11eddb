/*
 * While enabled, replaces the sibling Image's material with the TutorialUIHighlight material from
 * Resources, and puts the previous one back on disable. Without an Image, it logs an error and
 * removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialHighlightTargetUI : MonoBehaviour
{
    private Material _material;
    private Image targetImage;
    private Material targetPreviousMaterial;
    
    /// <summary>
    /// Loaded on first use and cached; it stays null if no such resource exists, which OnValidate
    /// reports.
    /// </summary>
    private Material material
    {
        get
        {
            if (_material == null)
                _material = Resources.Load<Material>(MATERIAL_PATH);
            return _material;
        }
    }

    private const string MATERIAL_PATH = "TutorialUIHighlight";

    void OnEnable()
    {
        targetImage = GetComponent<Image>();
        if (targetImage != null)
        {
            targetPreviousMaterial = targetImage.material;
            targetImage.material = material;
        }
        else
        {
            Debug.LogError($"{nameof(TutorialHighlightTargetUI)} was attached to a GameObject with no Image component! Removing itself...", gameObject);
            Destroy(this);
        }
    }

    void OnDisable()
    {
        // This is also reached after Destroy(this) in OnEnable, where targetImage is null and
        // nothing is restored.
        if (targetImage != null)
        {
            targetImage.material = targetPreviousMaterial;
        }
    }

    void OnValidate()
    {
        if (material == null)
            Debug.LogError($"'{nameof(material)}' is unassigned! Please fix this in the inspector.");
    }
}
