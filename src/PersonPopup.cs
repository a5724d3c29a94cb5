/*
 * Edits a Person's values through the popup's input fields, matched to the values by their order
 * among the children. LoadValues remembers the person, fills the fields from its values or clears
 * them if there are none, then shows the popup. SaveValues writes the fields back to that same
 * person, with the first field also becoming the name label, and hides the popup. LoadValues
 * therefore has to run before SaveValues.
 */
using Dummiesman;
using PygmyMonkey.FileBrowser;
using UnityEngine;
using UnityEngine.UI;

public class PersonPopup : MonoBehaviour
{
    public Person person;
    
    public void LoadValues(Person person)
    {
        this.person = person;
            
        // The popup is still hidden here, so its fields are looked up inactive too.
        InputField[] fields = GetComponentsInChildren<InputField>(true);

        if (person.values.Count == 0)
        {
            for (int i = 0; i < fields.Length; i++)
            {
                fields[i].text = "";
            }
        } else
        {
            for (int i = 0; i < fields.Length; i++)
            {
                // This assumes values has at least as many entries as there are fields.
                fields[i].text = person.values[i];
            }
        }

        gameObject.SetActive(true);
    }

    public void SaveValues()
    {
        // This call passes no inactive flag, so only active fields are gathered.
        InputField[] fields = GetComponentsInChildren<InputField>();

        if (person.values.Count == 0)
        {
            for (int i = 0; i < fields.Length; i++)
            {
                if (i == 0)
                {
                    person.personName.text = fields[i].text;
                }
                // A person's first save appends one value per field, so the next load finds them
                // in field order.
                person.values.Add(fields[i].text);
            }
        }
        else
        {
            for (int i = 0; i < fields.Length; i++)
            {
                if (i == 0)
                {
                    person.personName.text = fields[i].text;
                }
                person.values[i] = fields[i].text;
            }
        }

        gameObject.SetActive(false);
    }
}
