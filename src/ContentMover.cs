/*
 * Pans every child RectTransform of this rect when the user drags near its edges. With the mouse
 * button up, each frame resets cursor and state, then checks 20-unit bands around the edges,
 * measuring y downward by negating it: left and right bands choose vertical movement, top and
 * bottom bands horizontal. While held, the state stays fixed and children shift along that axis by
 * the mouse delta divided by the rect's scale.
 */
using UnityEngine;

public class ContentMover : MonoBehaviour {

    public Texture2D leftRight;
    public Texture2D topBottom;

    private State state;

    private RectTransform trans;

    private void Awake()
    {
        trans = GetComponent<RectTransform>();
    }

    private Vector3 lastPos;

    void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            lastPos = Input.mousePosition;
        }

        if (Input.GetMouseButton(0))
        {
            var delta = Input.mousePosition - lastPos;
            lastPos = Input.mousePosition;
            delta /= trans.lossyScale.x;
            switch (state)
            {
                case State.LeftRight:
                    foreach (RectTransform rt in trans)
                        rt.anchoredPosition += new Vector2(delta.x, 0);
                    break;
                case State.TopBottom:
                    foreach (RectTransform rt in trans)
                        rt.anchoredPosition += new Vector2(0, delta.y);
                    break;
            }
        }
        else
        {
            Vector2 pos = transform.InverseTransformPoint(Input.mousePosition);
            if (state != State.None)
            {
                Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
                state = State.None;
            }
            // The test area reaches 20 units outside the rect; corners pass the side-band test
            // first and get TopBottom.
            if (pos.x >= -20f && pos.x <= trans.rect.width + 20f && -pos.y >= -20f && -pos.y <= trans.rect.height + 20f)
            {
                if (pos.x <= 20f || pos.x >= trans.rect.width - 20f)
                {
                    Cursor.SetCursor(topBottom, new Vector2(16, 16), CursorMode.Auto);
                    state = State.TopBottom;
                }
                else if (-pos.y <= 20f || -pos.y >= trans.rect.height - 20f)
                {
                    Cursor.SetCursor(leftRight, new Vector2(16, 16), CursorMode.Auto);
                    state = State.LeftRight;
                }
            }
        }
    }

    enum State { None, LeftRight, TopBottom }
}
