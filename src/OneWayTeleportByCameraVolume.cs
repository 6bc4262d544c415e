/*
 * Moves an XR rig once when its camera enters this object's box volume, placing the camera at a
 * destination point. Update tests the camera's world position against the box each frame and, on a
 * hit, starts a coroutine that fades in, waits, teleports the rig, waits, and fades out. The
 * teleport first optionally turns the rig about the camera so its yaw matches the destination,
 * then shifts the rig by the offset between rig and camera. The _used flag stops a second
 * teleport, and the component can disable itself afterwards.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class OneWayTeleportByCameraVolume : MonoBehaviour
{
    [Header("Rig to move")]
    [Tooltip("Set this to the XR parent object (XR) if you want to move everything.")]
    [SerializeField] private Transform xrRootToTeleport;

    [Header("Detection")]
    [Tooltip("Usually Main Camera (inside XR rig). If left null, uses Camera.main.")]
    [SerializeField] private Transform cameraTransform;

    [Header("Destination")]
    [SerializeField] private Transform pointB;

    [Header("Fade")]
    [SerializeField] private FadeCanvas fadeCanvas;
    [SerializeField] private bool useQuickFade = true;

    [Header("Timing")]
    [SerializeField] private float preTeleportDelay = 0.1f;
    [SerializeField] private float postTeleportDelay = 0.05f;

    [Header("Rotation")]
    [Tooltip("If true, matches the camera yaw to Point B yaw.")]
    [SerializeField] private bool matchYawToPointB = true;

    [Header("One-way")]
    [SerializeField] private bool disableAfterUse = true;

    /// <summary>
    /// Set at the start of the coroutine, which runs up to its first yield within StartCoroutine,
    /// so Update sees it true before the next frame and cannot start a second routine.
    /// </summary>
    private bool _used;
    private BoxCollider _box;

    private void Awake()
    {
        _box = GetComponent<BoxCollider>();
        // The box serves only as a volume for the point test below, so it is made a trigger and
        // does not block the player physically.
        _box.isTrigger = true;

        if (cameraTransform == null && Camera.main != null)
            cameraTransform = Camera.main.transform;
    }

    private void Update()
    {
        if (_used) return;
        // Without a rig, destination or camera nothing can be moved, so the check waits until all
        // three exist.
        if (xrRootToTeleport == null || pointB == null || cameraTransform == null) return;

        // If camera position is inside A's box collider volume, teleport once.
        if (IsPointInsideBoxCollider(cameraTransform.position, _box))
        {
            StartCoroutine(TeleportRoutine());
        }
    }

    private IEnumerator TeleportRoutine()
    {
        _used = true;

        if (fadeCanvas != null)
        {
            if (useQuickFade) fadeCanvas.QuickFadeIn();
            else fadeCanvas.StartFadeIn();
        }

        // The delay gives the fade time to cover the view before the rig jumps.
        if (preTeleportDelay > 0f) yield return new WaitForSeconds(preTeleportDelay);

        TeleportRigSoCameraLandsOnB();

        if (postTeleportDelay > 0f) yield return new WaitForSeconds(postTeleportDelay);

        if (fadeCanvas != null)
        {
            if (useQuickFade) fadeCanvas.QuickFadeOut();
            else fadeCanvas.StartFadeOut();
        }

        // Disabling stops Update even when the flag alone would already prevent reuse.
        if (disableAfterUse) enabled = false;
    }

    private void TeleportRigSoCameraLandsOnB()
    {
        // Optionally match yaw: rotate rig around the camera so the view faces B's forward.
        if (matchYawToPointB)
        {
            float camYaw = cameraTransform.eulerAngles.y;
            float bYaw = pointB.eulerAngles.y;
            // Example: camera yaw 350 and point B yaw 10 give a delta of 20 degrees, the shortest
            // turn, not -340.
            float deltaYaw = Mathf.DeltaAngle(camYaw, bYaw);

            // Rotating about the camera's position leaves the camera in place, so only the rig
            // around it turns.
            xrRootToTeleport.RotateAround(cameraTransform.position, Vector3.up, deltaYaw);
        }

        // Move rig so the camera ends up exactly at B (compute delta after rotation).
        Vector3 deltaPos = xrRootToTeleport.position - cameraTransform.position;
        xrRootToTeleport.position = pointB.position + deltaPos;
    }

    private static bool IsPointInsideBoxCollider(Vector3 worldPoint, BoxCollider box)
    {
        // Convert point to box-local space (includes rotation), then test against the local box bounds.
        Vector3 local = box.transform.InverseTransformPoint(worldPoint) - box.center;
        Vector3 half = box.size * 0.5f;

        // Comparisons are inclusive, so a point exactly on a face counts as inside.
        return (Mathf.Abs(local.x) <= half.x) &&
               (Mathf.Abs(local.y) <= half.y) &&
               (Mathf.Abs(local.z) <= half.z);
    }
}
