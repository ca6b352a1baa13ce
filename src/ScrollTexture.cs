/*
 * Scrolls a RawImage's texture by shifting its UV rectangle each frame, in one of four directions,
 * at scrollSpeed UV units per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollTexture : MonoBehaviour
{
    [SerializeField] private RawImage scrollTexture;

    [SerializeField] private MovementDirection scrollDirection;
    private Vector2 scrollVector;
    [SerializeField] private float scrollSpeed = 5f;

    private void Awake()
    {
        // A direction not matched here leaves scrollVector at zero, so the texture stays still.
        switch (scrollDirection)
        {
            case MovementDirection.UP:
                scrollVector = Vector2.up;
                break;
            case MovementDirection.DOWN:
                scrollVector = Vector2.down;
                break;
            case MovementDirection.LEFT:
                scrollVector = Vector2.left;
                break;
            case MovementDirection.RIGHT:
                scrollVector = Vector2.right;
                break;
        }
    }

    private void Update()
    {
        Vector2 pos = scrollTexture.uvRect.position + scrollVector * scrollSpeed * Time.deltaTime;
        // Width and height are reset to 1 each frame. The offset grows without bound, so whether
        // the texture tiles depends on its wrap mode.
        scrollTexture.uvRect = new Rect(pos.x, pos.y, 1f, 1f);
    }
}
