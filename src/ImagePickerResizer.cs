/*
 * Works as a resize handle for an image picker: dragging right or down grows the image and left or
 * up shrinks it, by (|dx| + |dy|) / 100 per event, so a delta of (6, -4) gives 0.1. An ImagePicker
 * in a parent is preferred, otherwise ImagePickerDynamic gets the calls. Ending the drag restores
 * the default cursor and calls ResizeTexture.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class ImagePickerResizer : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler
{
    public void OnDrag(PointerEventData eventData)
    {
        Vector2 delta = eventData.delta;

        // A zero delta lands here and passes 0; deltas whose components are both positive or both
        // negative match neither branch and are ignored.
        if (delta.x >= 0 && delta.y <= 0)
        {
            float resizeValue = (delta.x + Math.Abs(delta.y)) / 100;

            ImagePicker imagePicker = GetComponentInParent<ImagePicker>();

            if (imagePicker)
            {
                imagePicker.ResizeImage(resizeValue);
            }
            else
            {
                ImagePickerDynamic imagePickerDynamic = GetComponentInParent<ImagePickerDynamic>();

                imagePickerDynamic.ResizeImage(resizeValue);
            }
        }

        else if (delta.y >= 0 && delta.x <= 0)
        {
            float resizeValue = (Math.Abs(delta.x) + delta.y) / 100;

            ImagePicker imagePicker = GetComponentInParent<ImagePicker>();

            if (imagePicker)
            {
                imagePicker.ResizeImage(-resizeValue);
            }
            else
            {
                ImagePickerDynamic imagePickerDynamic = GetComponentInParent<ImagePickerDynamic>();

                imagePickerDynamic.ResizeImage(-resizeValue);
            }
        }

    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);

        ImagePicker imagePicker = GetComponentInParent<ImagePicker>();

        if (imagePicker)
        {
            imagePicker.ResizeTexture();
        }
        else
        {
            ImagePickerDynamic imagePickerDynamic = GetComponentInParent<ImagePickerDynamic>();

            imagePickerDynamic.ResizeTexture();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Cursor.SetCursor(SelectRect.instance.topLeft, new Vector2(16, 16), CursorMode.Auto);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        bool isDrag = eventData.dragging;

        // While dragging, the resize cursor is kept until OnEndDrag even after the pointer leaves
        // the handle.
        if (!isDrag)
        {
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
    }
}
