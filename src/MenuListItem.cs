/*
 * Lets a menu item either scroll its parent ScrollRect or be dragged into the scene as a sprite. A
 * drag that starts mostly vertical moves the item's image onto the MenuDialog and creates a
 * world-space Patch sprite that follows the cursor. On release the image returns, and the patch is
 * parented to whatever 2D collider lies under the cursor, or destroyed if there is none.
 * MenuDialog.DragItem acts as a shared lock: while it holds one item's image, every other item
 * ignores drag events.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.U2D;
using CodeStage.AntiCheat.ObscuredTypes;

public class MenuListItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public Image ImgItem;

    private ScrollRect _scrollRect;

    /// <summary>
    /// Set by BeginDrag and cleared by EndDrag; it routes OnDrag and OnEndDrag to the patch instead
    /// of the ScrollRect.
    /// </summary>
    private bool _draggingToScene;
    private GameObject _patch;
    private Transform _imgParent;

    private void Start()
    {
        _scrollRect = GetComponentInParent<ScrollRect>();
    }

    public void Init(Sprite sprite)
    {
        ImgItem.sprite = sprite;
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        MenuDialog menuDialog = GetComponentInParent<MenuDialog>();
        if (!menuDialog.DragItem)
        {
            // Halts scroll inertia on touch so the item can be grabbed, unless another item is
            // already being dragged.
            _scrollRect.StopMovement();
        }
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        MenuDialog menuDialog = GetComponentInParent<MenuDialog>();
        if (!menuDialog.DragItem)
        {
            Vector2 delta = eventData.delta;
            // Vertical motion picks an item drag, e.g. a delta of (2, 5) drags a patch, while (5,
            // 2) is passed on to scroll the list.
            if (Mathf.Abs(delta.y) >
                Mathf.Abs(delta.x))
            {
                BeginDrag(eventData);
                return;
            }
            _scrollRect.OnBeginDrag(eventData);
        }
    }
    public void OnDrag(PointerEventData eventData)
    {
        MenuDialog menuDialog = GetComponentInParent<MenuDialog>();
        if (!menuDialog.DragItem || menuDialog.DragItem == ImgItem)
        {
            if (_draggingToScene)
            {
                Drag(eventData);
            }
            else
            {
                _scrollRect.OnDrag(eventData);
            }
        }
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        MenuDialog menuDialog = GetComponentInParent<MenuDialog>();
        if (!menuDialog.DragItem || menuDialog.DragItem == ImgItem)
        {
            if (_draggingToScene)
            {
                EndDrag(eventData);
            }
            else
            {
                _scrollRect.OnEndDrag(eventData);
            }
        }
    }
    
    private void BeginDrag(PointerEventData eventData)
    {
        _draggingToScene = true;
        MenuDialog menuDialog = GetComponentInParent<MenuDialog>();
        menuDialog.DragItem = ImgItem;

        // Set dragItem as a child of the dialog. It will be rendered in front of everything that is part of the canvas, but behind all the 3D objects in the world
        _imgParent = ImgItem.transform.parent;
        ImgItem.transform.SetParent(menuDialog.transform, true);

        // Instantiate the patch
        _patch = new GameObject();
        _patch.name = "Patch";
        SpriteRenderer patch = _patch.AddComponent<SpriteRenderer>();
        patch.sprite = ImgItem.sprite;
        // The cursor is converted from screen to world space, and the patch is placed at z -1 so
        // it starts under the cursor.
        Vector3 dragCursor = Camera.main.ScreenToWorldPoint(eventData.position);
        _patch.transform.position = new Vector3(dragCursor.x, dragCursor.y, -1.0f);
    }
    
    private void Drag(PointerEventData eventData)
    {
        Vector3 dragCursor = Camera.main.ScreenToWorldPoint(eventData.position);

        _patch.transform.position = new Vector3(dragCursor.x, dragCursor.y, -1.0f);
    }
    
    private void EndDrag(PointerEventData eventData)
    {
        _draggingToScene = false;
        MenuDialog menuDialog = GetComponentInParent<MenuDialog>();
        menuDialog.DragItem = null;
        // The image goes back to its list parent and keeps its world position.
        ImgItem.transform.SetParent(_imgParent, true);

        Vector3 dragCursor = Camera.main.ScreenToWorldPoint(eventData.position);
        // A zero-direction ray tests only the point under the cursor.
        RaycastHit2D hit2D = Physics2D.Raycast(dragCursor, Vector2.zero, Mathf.Infinity);

        if (hit2D.collider == null)
        {
            Destroy(_patch.gameObject);
            return;
        }

        GameObject collidedGameObj = hit2D.collider.gameObject;
        Debug.Log("Collided = " + collidedGameObj);

        SpriteRenderer patch = _patch.GetComponent<SpriteRenderer>();

        // With this patch will only be rendred over the floor and not above the sky
        patch.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
        _patch.transform.position = new Vector3(dragCursor.x, dragCursor.y, -1.0f);
        // Parenting keeps the world position, so the patch stays where it was dropped and then
        // moves with the hit object.
        _patch.transform.SetParent(collidedGameObj.transform, true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }
}
