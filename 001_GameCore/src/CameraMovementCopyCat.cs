/*
 * Moves an object by the main camera's movement each frame, combined with modifier through
 * MemberwiseMultiply. It can also hold its child sprites down near the bottom of the view given by
 * CameraHelper.BottomCenter.
 */
using UnityEngine;

public class CameraMovementCopyCat : MonoBehaviour
{
    [SerializeField] private Vector3 modifier;
    [SerializeField] private bool clampToBottom;
    [SerializeField] private float padding = 5f;
    private Transform mainCam;
    private Vector3? camLastPos;
    
    private float yBank;

    private void Start()
    {
        mainCam = Camera.main.transform;
    }

    private void LateUpdate()
    {
        
        // The last position is null only on the first frame, so the first diff is zero.
        if (camLastPos == null)
            camLastPos = mainCam.position;

        Vector3 diff = mainCam.position - (Vector3)camLastPos;
        transform.Translate(diff.MemberwiseMultiply(modifier));
        camLastPos = mainCam.position;
        
        

        if (clampToBottom)
        {
            // Undo last frame's clamp shift before measuring again; yBank holds the total offset
            // that was applied.
            transform.position += Vector3.down * yBank;
            yBank = 0;
            foreach (Transform child in transform)
            {
                SpriteRenderer r = child.GetComponent<SpriteRenderer>();
                if (r == null)
                    continue;
                // This is negative when a sprite's bottom sits above a line padding units over the
                // view's bottom. For example, a line at -5 and a bottom at -3 give -2, which moves
                // the object down 2.
                float diffBottom = (CameraHelper.BottomCenter + Vector3.up * padding).y - r.bounds.min.y;
                if (diffBottom < 0)
                {
                    yBank += diffBottom;
                    transform.position += Vector3.up * diffBottom;
                }
            }
        }
    }
}
