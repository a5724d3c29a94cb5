using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Links the slider to video position; only drags the user makes seek the video.
/// </summary>
public class VideoSlider : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	public Slider slider;
	public MediaPlayerCtrl mediaPlayer;
	public bool manuallyValueChange;

	void Awake () {
		slider.onValueChanged.AddListener(OnSliderValueChanged);
	}

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Follows playback each frame, except while the user holds the slider, so a drag is not
		// reset to the playing position. The set fires onValueChanged, which seeks only then.
		if (!manuallyValueChange)
			slider.value = mediaPlayer.GetSeekBarValue();
	}

	public void OnPointerUp(PointerEventData e){
		manuallyValueChange = false;
	}

	public void OnPointerDown(PointerEventData e){
		manuallyValueChange = true;
	}

	public void OnSliderValueChanged(float value){  

		if(manuallyValueChange)
			mediaPlayer.SetSeekBarValue(value); 
	}

}
