// Stands in for UnityEngine.Rendering's CompareFunction (stencil tests; nothing is drawn).
namespace UnityEngine.Rendering
{
    public enum CompareFunction
    {
        NotEqual = 6
    }
}
