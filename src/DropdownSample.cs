/*
 * Writes both dropdowns' selected indices into a text label when a button is clicked, or an error
 * if nothing is selected.
 */
using UnityEngine;
using TMPro;

public class DropdownSample : MonoBehaviour
{
#pragma warning disable CS0649
    [SerializeField]
    private TextMeshProUGUI text;
    [SerializeField]
    private TMP_Dropdown dropdownWithoutPlaceholder;
    [SerializeField]
    private TMP_Dropdown dropdownWithPlaceholder;
#pragma warning restore CS0649

    public void OnButtonClick()
    {
        // Only the placeholder dropdown is checked; a value of -1 takes the error branch.
        text.text = dropdownWithPlaceholder.value > -1 ? "Selected values:\n" + dropdownWithoutPlaceholder.value + " - " + dropdownWithPlaceholder.value : "Error: Please make a selection";
    }
}
