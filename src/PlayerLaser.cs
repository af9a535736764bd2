/*
 * Shows whether the object's up axis points at something on screen. UpdateLaser, called from
 * elsewhere since this class has no Update, casts a 2D ray from the object's position along its up
 * direction, up to maxDistance and only against LayerMask. If the ray hits and the hit point
 * projects inside the screen, the on scale and colour are applied, otherwise the off ones.
 */
using UnityEngine;

public class PlayerLaser : MonoBehaviour {
    [SerializeField]
    private LayerMask LayerMask;
    [SerializeField]
    private float maxDistance;
    [SerializeField]
    private SpriteRenderer arrowSprite;
    [SerializeField]
    private Color colorOff;
    [SerializeField]
    private Color colorOn;
    [SerializeField]
    private Vector3 scaleOff;
    [SerializeField]
    private Vector3 scaleOn;
    [SerializeField]
    private Player player;

    private Transform trsf;

    private RaycastHit2D[] hit;

    private Camera mainCamera;

    private void Awake() {
        this.trsf = this.transform;
        // One slot, so the raycast keeps only one hit and needs no new array on each call.
        this.hit = new RaycastHit2D[1];
        this.mainCamera = FindObjectOfType<CameraRoot>().mainCamera;
    }

    public void UpdateLaser() {
        var position = this.trsf.position;
        Vector3 direction = this.trsf.up;
        int count = Physics2D.RaycastNonAlloc(position, direction, this.hit, this.maxDistance, this.LayerMask);

        if (count > 0) {
            Vector3 planetPosition = new Vector3(this.hit[0].point.x, this.hit[0].point.y, 0.0f);
            Vector3 screenPosition = this.mainCamera.WorldToScreenPoint(planetPosition);
            // Screen bounds are in pixels and inclusive, so a point exactly on an edge counts as
            // visible.
            if (screenPosition.x >= 0.0f && screenPosition.x <= Screen.width && screenPosition.y >= 0.0f && screenPosition.y <= Screen.height) {
                this.trsf.localScale = this.scaleOn;
                this.arrowSprite.color = this.colorOn;
            } else {
                this.trsf.localScale = this.scaleOff;
                this.arrowSprite.color = this.colorOff;
            }
        } else {
            this.trsf.localScale = this.scaleOff;
            this.arrowSprite.color = this.colorOff;
        }
    }
}
