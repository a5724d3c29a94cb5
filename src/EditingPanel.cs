/*
 * Backs the editing panel's UI controls. Each button handler forwards to the assigned NTable, and
 * the edge toggle recolors the Image of every cell object found by tag.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditingPanel : MonoBehaviour
{
    public NTable table;

    public InputField colsInputField;
    public InputField rowsInputField;
    public Toggle InvisibleEdges;
    
    #region Defult event methods

    public void Hide()
    {
        // Turns off the first Toggle found on the table or its children.
        table.GetComponentInChildren<Toggle>().isOn = false;
    }
    #endregion Defult event methods

    public void CreateFromInputFields()
    {
        table.CreateFromInputFields();
    }

    public void AddColumn()
    {
        table.AddColumn();
    }

    public void AddRow()
    {
        table.AddRow();
    }

    public void RemoveLastCol()
    {
        table.RemoveLastCol();
    }

    public void RemoveLastRow()
    {
        table.RemoveLastRow();
    }

    public void MergeCells() 
    {
        table.MergeCells();
    }

    public void Divide()
    {
        table.Divide();
    }
    public void InvisibleEdge()
    {
        // Searches the whole scene by tag, so cells of every table change, while inactive objects,
        // which the tag search skips, keep their colour. Clear hides the edges and black shows
        // them.
        if (InvisibleEdges.isOn)
        {
            foreach (GameObject tableCell in GameObject.FindGameObjectsWithTag("TableCell"))
            {
                tableCell.GetComponent<Image>().color = Color.clear;
            }

            foreach (GameObject tableUnitedCell in GameObject.FindGameObjectsWithTag("TableUnitedCell"))
            {
                tableUnitedCell.GetComponent<Image>().color = Color.clear;
            }
        }
        else
        {
            foreach (GameObject tableCell in GameObject.FindGameObjectsWithTag("TableCell"))
            {
                tableCell.GetComponent<Image>().color = Color.black;
            }

            foreach (GameObject tableUnitedCell in GameObject.FindGameObjectsWithTag("TableUnitedCell"))
            {
                tableUnitedCell.GetComponent<Image>().color = Color.black;
            }
        }
        

    }









}
