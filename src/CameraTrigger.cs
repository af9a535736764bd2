/*
 * Points the scene's CameraRoot at a fixed target, at the player with an offset, or at nothing
 * when the player touches this trigger, and can also tween the camera zoom. The root is found by
 * tag in Start, so the collision callbacks need Start to have run first.
 */
using UnityEngine;
public class CameraTrigger : MonoBehaviour,IJumperCollider
{
    public CameraTriggerType TriggerType;
    public Transform CameraTarget;
    public Vector3 Offset;
    [Header("Zoom")]
    public bool UseZoom;
    public float CameraZoom;
    protected CameraRoot _mMyCameraRootTools;
    protected virtual void Start()
    {
        _mMyCameraRootTools = GameObject.FindGameObjectWithTag("CameraRoot").GetComponent<CameraRoot>();
    }
    private void OnTriggerStay2D(Collider2D collider)
    {
        // While something stays inside, a Target trigger sets its target again every physics step.
        if (TriggerType == CameraTriggerType.Target)
        {
            _mMyCameraRootTools.SetTarget(CameraTarget, TriggerType);
        }
    }
    private void OnTriggerExit2D(Collider2D collider)
    {
        if (TriggerType == CameraTriggerType.Target)
        {
            // On exit, the camera follows whatever collider left, with the offset applied.
            _mMyCameraRootTools.SetTarget(collider.transform, TriggerType,Offset);
        }
    }

    public virtual void OnCollid(Player player)
    {
        if (TriggerType == CameraTriggerType.Target)
        {
            _mMyCameraRootTools.SetTarget(CameraTarget, TriggerType);
        }
        if (TriggerType == CameraTriggerType.Player)
        {
            _mMyCameraRootTools.SetTarget(player.transform, TriggerType,Offset);
        }
        if (TriggerType == CameraTriggerType.Fix)
        {
            _mMyCameraRootTools.SetTarget(null, TriggerType);
        }
        if (UseZoom)
        {
            float ChangedZoom = CameraZoom;
            if (PlanetTools.IsIphoneX())
            {
                // On tall-notch phones, a CameraZoom of 6 becomes 10.
                ChangedZoom += 4f;
            }
            TweenCameraSize tween = TweenCameraSize.AddTween(_mMyCameraRootTools.mainCamera.gameObject, _mMyCameraRootTools.mainCamera.orthographicSize, ChangedZoom, 0.8f);
            tween.UnscaledTime = true;
        }
    }
}
