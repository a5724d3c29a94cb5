/*
 * A Button that recolors its child Text on visual state changes: white while highlighted or
 * pressed, and the Constructor's button text color when normal.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextButton : Button
{
    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        base.DoStateTransition(state, instant);

        Text textBtn = GetComponentInChildren<Text>();

        // Other states, such as Selected or Disabled, leave the text color as it was.
        switch (state)
        {
            case SelectionState.Highlighted:
            case SelectionState.Pressed:
                textBtn.color = Color.white;
                break;


            case SelectionState.Normal:
                if (Constructor.instance != null)
                {
                    textBtn.color = Constructor.instance.buttonTextColor;
                }
                break;
        }
    }
}
