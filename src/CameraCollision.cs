using UnityEngine;

/// <summary>
/// Script attached to the camera collision; fixes issues for the camera where it goes through walls/fences/ets.
/// </summary>
public class CameraCollision : MonoBehaviour
{
    public static CameraCollision current;
    public float minDistance = 1f;
    public float maxDistance = 4f;
    public float smooth = 10f;
    Vector3 dollyDir;
    public Vector3 dollyDirAdjusted;
    public float distance;
    public bool isColliding;
    private void Awake()
    {
        // The starting local offset sets the dolly direction; distance then only changes how far
        // along it the camera sits.
        dollyDir = transform.localPosition.normalized;
        distance = transform.localPosition.magnitude;

        current = this;
    }

    void Update()
    {
        Vector3 desiredCameraPos = transform.parent.TransformPoint(dollyDir * maxDistance);
        // Lerping toward dollyDir * distance moves the camera in smoothly; distance is set below
        // and used on the next frame.
        transform.localPosition = Vector3.Lerp(transform.localPosition, dollyDir * distance, Time.deltaTime * smooth);
        //maxDistance refers to the minimum distance at which point the camera will clip through anything, originating from the camera's target parent

        if (Physics.Linecast(transform.parent.position, desiredCameraPos, out RaycastHit hit))
        {
            if(hit.collider.CompareTag("target"))
            {
                // Objects tagged target must have a Target in a parent, or this throws.
                if(hit.collider.GetComponentInParent<Target>().targetInf.ignoreCamCollision)
                {
                    return;
                }
            }

            isColliding = true;

            // A hit on the player still counts as colliding but leaves distance as it is.
            if (hit.collider.CompareTag("Player"))
            {
                return;
            }
            // Stopping at 80% of the hit distance keeps the camera in front of the wall; for
            // example, a hit at 3 gives 2.4, clamped between min and max.
            distance = Mathf.Clamp((hit.distance * 0.8f), minDistance, maxDistance);
        }
        else
        {
            isColliding = false;
            distance = maxDistance;
        }

    }
}
