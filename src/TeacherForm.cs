/*
 * Lays out Person cards in a grid under this object and reads and writes them as JSON.
 * createPerson places each new card just before the "Add" child. It also counts cards so the
 * container grows by one row whenever a row fills. SaveTeachers writes every Person child as an
 * object holding the icon's texture name, size, position and a "data" array of its values.
 * LoadTeachers reads that form, or a bare array of values, back through createPerson, so loading
 * goes through the same row counting.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class TeacherForm : MonoBehaviour
{
    public Person personPrefab;
    /// <summary>
    /// Counts cards made by createPerson; only this class changes it, and only by incrementing.
    /// </summary>
    int personCount = 0;

    public void AddPerson()
    {
        createPerson();
    }

    public Person createPerson()
    {
        Person person = Instantiate(personPrefab);
        person.gameObject.SetActive(true);
        person.transform.SetParent(transform, false);
        // Inserts the new card just ahead of the "Add" child.
        int addIndex = transform.Find("Add").GetSiblingIndex();
        person.transform.SetSiblingIndex(addIndex);

        personCount++;

        GridLayoutGroup grid = GetComponent<GridLayoutGroup>();

        // Grows only when a row has just filled. With constraintCount 3, the 3rd, 6th and 9th
        // cards each add one cell height plus the vertical spacing; the 1st, 2nd, 4th and 5th add
        // nothing.
        if (personCount % grid.constraintCount == 0) 
        {
            GetComponent<UIElement>().ResizeByY(grid.cellSize.y + grid.spacing.y);
        }

        return person;
    }

    public JSONObject SaveTeachers()
    {
        JSONObject Teachers = new JSONObject(JSONObject.Type.ARRAY);
        // Inactive cards too, so a page that is not on show saves its teachers.
        foreach (Person person in GetComponentsInChildren<Person>(true))
        {
            JSONObject PersonData = new JSONObject(JSONObject.Type.ARRAY);
            foreach (string value in person.values)
            {
                // Each value is stored after StringUtils.inUtfSequence; LoadTeachers runs
                // Regex.Unescape on what it reads back.
                PersonData.Add(StringUtils.inUtfSequence(value));
            }
            JSONObject personJson = new JSONObject(JSONObject.Type.OBJECT);
            // The texture name is the key that LoadTeachers hands to FileManager.addToRender to
            // restore the image.
            personJson.AddField("image",person.icon.texture.name);
            personJson.AddField("w",person.icon.rectTransform.sizeDelta.x);
            personJson.AddField("h",person.icon.rectTransform.sizeDelta.y);
            personJson.AddField("x", person.icon.rectTransform.anchoredPosition.x);
            personJson.AddField("y", person.icon.rectTransform.anchoredPosition.y);
            personJson.AddField("data", PersonData);
            Teachers.Add(personJson);
        }
        return Teachers;
    }

    public void LoadTeachers(JSONObject teachersJson)
    {
        foreach (JSONObject item in teachersJson.list)
        {
            Person person = createPerson();

            var data = item.GetField("data");
            // An entry with a "data" field carries icon info. Without it, the entry itself is
            // taken as the list of values, and the icon keeps the prefab's image, size and
            // position.
            if(data)
            {
                FileManager.addToRender(item.GetField("image").str, person.icon);
                person.icon.rectTransform.sizeDelta = new Vector2(item.GetField("w").n, item.GetField("h").n);
                person.icon.rectTransform.anchoredPosition = new Vector2(item.GetField("x").n, item.GetField("y").n);
            }
            else
            {
                data = item;
            }


            // The first value also becomes the visible name, and it is still added to values, so
            // values[0] holds the name.
            bool isFirst = true;
            foreach (JSONObject value in data.list)
            {
                if (isFirst)
                {
                    person.personName.text = Regex.Unescape(value.str);
                    isFirst = false;
                }
                person.values.Add(Regex.Unescape(value.str));
            }
        }
        GridLayoutGroup grid = GetComponent<GridLayoutGroup>();
        // Runs once per load, not once per card. It grows the first UIContainer found among this
        // object and its ancestors, inactive ones included, by one row height.
        GetComponentsInParent<UIContainer>(true)[0].GrowsContent(grid.cellSize.y + grid.spacing.y);
    }
}
