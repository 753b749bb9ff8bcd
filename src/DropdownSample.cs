/*
 * Reports both dropdown selections on a button press. A value of -1 or less in the placeholder
 * dropdown means nothing is chosen yet, so an error message is shown instead.
 */
using TMPro;
using UnityEngine;

public class DropdownSample : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text = default;

    [SerializeField]
    private TMP_Dropdown dropdownWithoutPlaceholder = default;
    [SerializeField]
    private TMP_Dropdown dropdownWithPlaceholder = default;

    public void OnButtonClick() =>
        text.text = dropdownWithPlaceholder.value <= -1 ?
            $"Error: Please make a selection" :
            $"Selected values:\n{dropdownWithoutPlaceholder.value} - {dropdownWithPlaceholder.value}";
}
