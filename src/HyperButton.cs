/*
 * Extends Button so that hovering, pressing and hit-testing act on links inside a parent
 * TextWithEvents rather than on a rectangle. Start finds that text and the root Canvas and
 * CanvasScaler. IsRaycastLocationValid maps the pointer into the text's local space, tests it
 * against each link's character quads, and stores the hit link's index in hoverId and
 * TextWithEvents.lastClickedIndex. DoStateTransition reads hoverId to tint only that link, so the
 * raycast test must run first. Links are looked up in linksList by this GameObject's name.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[Serializable]
[AddComponentMenu ("UI/HyperButton", 10)]
[RequireComponent (typeof(RectTransform), typeof(CanvasRenderer), typeof(Image))]

public class HyperButton : Button, ICanvasRaycastFilter
{
	//Привязанный TextWithEvents для вызова ссылок
	public TextWithEvents targetText;
    /// <summary>
    /// Index within linksList[name] of the link last hit by the raycast test, or -1 when none was
    /// hit.
    /// </summary>
    private int hoverId = -1;
	//Canvas и CanvasScaler для высчитывания попаданий по ссылкам
	private Canvas canvasInParent;
	private CanvasScaler cScaler;

	void Start ()
	{
		targetText = GetComponentInParent<TextWithEvents> ();
		if (canvasInParent == null) {// Узнаем родительсткий Canvas
			canvasInParent = targetText.rectTransform.root.GetComponent <Canvas> ();
		}
		if (cScaler == null) {// Узнаем родительсткий CanvasScaler
			cScaler = targetText.rectTransform.root.GetComponent <CanvasScaler> ();
		}
		onClick.AddListener (delegate {
			Debug.Log (gameObject.name);
		});
	} // Запишем кнопочку в обработчик onClick для примера

	//Вот она эта кнопочка:
	public void btn_click ()
	{
		Debug.Log (gameObject.name);
	}

	protected override void DoStateTransition (SelectionState state, bool instant)
	{
		// Проверим и приведем в порядок переменные
		if (targetText == null || targetText.linksList == null) {
			return;
		}
		if (targetText.linksList.ContainsKey (name)) {
			for (int i = 0; i < targetText.linksList [name].Count; i++) {
				// Disabled reaches every link; otherwise only the link at hoverId gets the real
				// state and the others go back to Normal.
				InternalDoStateTransition (i, state == SelectionState.Disabled || hoverId == i ? state : SelectionState.Normal, instant);
			}
		}
	}

	// Перещёлкивает состояния
	void InternalDoStateTransition (int id, SelectionState state, bool instant)
	{
		Color tintColor;
		switch (state) {
		case SelectionState.Normal:
			tintColor = colors.normalColor;
			break;
		case SelectionState.Highlighted:
			tintColor = colors.highlightedColor;
			break;
		case SelectionState.Pressed:
			tintColor = colors.pressedColor;
			break;
		case SelectionState.Disabled:
			tintColor = colors.disabledColor;
			break;
		default:
			tintColor = Color.black;
			break;
		}
		if (gameObject.activeInHierarchy) {
			switch (transition) {
			case Transition.ColorTint: // При наведении меняет цвет
				targetText.linksList [name] [id].CrossFadeColor (tintColor * colors.colorMultiplier, true, true, true);
				break;
			}
		}
	}

	// Высчитывает и возвращает true если есть попадание
	public bool IsRaycastLocationValid (Vector2 sp, Camera eventCamera)
	{
		if (targetText.linksList.ContainsKey (name)) {

			Vector2 clickPos;
			var rectTextTransform = targetText.rectTransform;
			RectTransformUtility.ScreenPointToLocalPointInRectangle (rectTextTransform, sp, eventCamera, out clickPos);
			// Undoes the text's curve: x measured from the pivot is normalised over the rect width
			// (width 200 with pivot 0.5 maps x = -100 to 0 and x = 100 to 1), and the curve there
			// times curveMultiplier comes off y.
			clickPos.y -= targetText.m_CurveData.Evaluate ((targetText.rectT.rect.width * targetText.rectT.pivot.x + clickPos.x) / targetText.rectT.rect.width) * targetText.curveMultiplier;
			clickPos.Scale (new Vector2 (rectTextTransform.lossyScale.x / targetText.transform.localScale.x, rectTextTransform.lossyScale.y / targetText.transform.localScale.y));
			if (canvasInParent.renderMode == RenderMode.WorldSpace) {
				clickPos *= cScaler.dynamicPixelsPerUnit;
			}

			var count = 0;
			var inside = false;
            var targetVertex = targetText.cachedTextGenerator.verts ?? targetText.cachedTextGeneratorForLayout.verts;
			if (targetVertex.Count == 0) {
				return false;
			}

			foreach (Link link in targetText.linksList[name])
			{
				if (link.enabled && link != null)
				{
					// Each character has four vertices, so characters linkStartAt[0] up to
					// linkStartAt[1]-1 are visited, clamped to the vertex count; for example [3,
					// 6] gives j = 12, 16, 20.
					for (int j = link.linkStartAt[0] * 4; j < (targetVertex.Count > link.linkStartAt[1] * 4 ? link.linkStartAt[1] * 4 : targetVertex.Count); j += 4)
					{
						if (clickPos.x >= targetVertex[j].position.x - (j < link.linkStartAt[1] * 4 - 8 ? targetText.fontSize * 2 : 0))
						{
							if (clickPos.x <= targetVertex[j + 1].position.x + (j < link.linkStartAt[1] * 4 - 8 ? targetText.fontSize * 2 : 0))
							{
								inside = false;
								var jj = j + 3;
								for (var i2 = 0; i2 < 4; i2++)
								{
									// Forms a polygon from this character's vertices 0 and 1 and
									// the next character's vertices 0 and 3 (offsets 4 and 7),
									// falling back to this character's 0 and 3 near the list end.
									// Endpoints are offset by fontSize*2 and 7, and an even-odd
									// ray cast flips inside for each edge crossing the point's row
									// to its left.
									var OtherIndex = i2 == 1 ? 1 : i2 == 2 ? j < targetVertex.Count - 10 ? 4 : 0 : i2 == 3 ? j < targetVertex.Count - 10 ? 7 : 3 : 0;
									Vector2 A = targetVertex[j + OtherIndex].position;
									Vector2 B = targetVertex[jj].position;
									A.y += 7;
									B.y -= 7;
									B.x -= targetText.fontSize * 2;
									A.x += targetText.fontSize * 2;
									if (((A.y < clickPos.y) && (B.y >= clickPos.y)) || ((B.y < clickPos.y) && (A.y >= clickPos.y)))
									{
										if (A.x + (clickPos.y - A.y) / (B.y - A.y) * (B.x - A.x) < clickPos.x)
										{
											inside = !inside;
										}
									}
									jj = j + OtherIndex;
								}
								if (inside)
								{
									TextWithEvents.lastClickedIndex = hoverId = count;
									return true;
								}
								continue;
							}
						}
					}
				}
				// Counts every link, disabled ones too, so count stays equal to the link's list
				// index.
				count++;
			}
		}
        hoverId = -1;
        return false;
	}
}
