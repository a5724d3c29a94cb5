/*
 * Every three seconds, moves this UI object to last sibling so it draws above its siblings.
 */
using UnityEngine;

public class Front : MonoBehaviour
{
    private float curTime;

    void Update()
    {
        if (Time.time > curTime)
        {
            this.transform.SetAsLastSibling();
            curTime = Time.time + 3f;
        }
    }
}
