/*
 * An Image whose rendering material gets its _StencilComp property set to the chosen compare
 * function, NotEqual by default, each time the material is fetched.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;

public class TutorialHighlightFade : Image
{
    [SerializeField] private CompareFunction compareFunction = CompareFunction.NotEqual;
    
    public override Material materialForRendering
    {
        get
        {
            Material modifiedMaterial = base.materialForRendering;
            modifiedMaterial.SetInt("_StencilComp", (int)compareFunction);
            return modifiedMaterial;
        }
    }
}
