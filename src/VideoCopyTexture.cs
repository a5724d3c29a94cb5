/*
 * Each frame, while the linked MediaPlayerCtrl reports PAUSED or PLAYING and has a video texture,
 * sets that texture as the main texture of this object's MeshRenderer material. It does nothing
 * when m_srcVideo is null or the player is in any other state.
 */
using UnityEngine;

public class VideoCopyTexture : MonoBehaviour
{
    public MediaPlayerCtrl m_srcVideo;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    if(m_srcVideo != null)
        {
            if(m_srcVideo.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED ||
                m_srcVideo.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING)
            {
                if(m_srcVideo.GetVideoTexture() != null)
                {
                    // The assignment only happens when the material shows a different texture
                    // object.
                    if(transform.GetComponent<MeshRenderer>().material.mainTexture != 
                        m_srcVideo.GetVideoTexture())
                    {
                        transform.GetComponent<MeshRenderer>().material.mainTexture =
                            m_srcVideo.GetVideoTexture();
                    }
                }
            }
        }
	}
}
