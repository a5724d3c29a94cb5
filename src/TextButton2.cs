/*
 * A Button that recolors its child Text from the Constructor's component button colors, using the
 * highlighted color while highlighted or pressed and the normal color otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextButton2 : Button
{
    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        base.DoStateTransition(state, instant);

        Text textBtn = GetComponentInChildren<Text>();

        // A button without a child Text keeps only the base transition.
        if (textBtn == null)
        {
            return;
        }

        // States other than the three below leave the text color unchanged.
        switch (state)
        {
            case SelectionState.Highlighted:
            case SelectionState.Pressed:
                textBtn.color = Constructor.instance.componentButtonTextColorHighlighted;
                break;


            case SelectionState.Normal:
                if (Constructor.instance != null)
                {
                    textBtn.color = Constructor.instance.componentButtonTextColor;
                }
                break;
        }
    }
}
