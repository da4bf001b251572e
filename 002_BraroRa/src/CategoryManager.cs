/*
 * Shows one category panel at a time, matching the selected button of a toggle group.
 */
using UnityEngine;

public class CategoryManager : MonoBehaviour {
    public tk2dUIToggleButtonGroup tgl_Category;
    public GameObject[] go_Category;

    private void OnEnable()
    {
        tgl_Category.OnChange += ChangedCategory;
        // Starts on the second category and applies it at once, so the panels match the selection
        // before any click.
        tgl_Category.SelectedIndex = 1;
        ChangedCategory(tgl_Category);
    }

    private void OnDisable()
    {
        tgl_Category.OnChange -= ChangedCategory;
    }

    private void ChangedCategory(tk2dUIToggleButtonGroup go)
    {
        for(int a = 0; a < go_Category.Length; a++)
        {
            go_Category[a].SetActive(false);
        }
        // SelectedIndex must be a valid index into go_Category.
        go_Category[go.SelectedIndex].SetActive(true);
    }
}
