using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IntentItem : MonoBehaviour
{
    public Slider _IntSlider;
    public TextMeshProUGUI _NameText;
    public void SetIntentChange(CtrlUnit target)
    {
        ControlEnemy ce = target as ControlEnemy;
        if (ce)
        {
            // Reads the enemy's behavior tree "XLIntense" variable into the slider, then writes
            // slider changes back to it; a unit without a tree leaves the slider as it is.
            _IntSlider.value = (float)(ce.Tree?.GetVariable("XLIntense").GetValue() ?? _IntSlider.value);
            _IntSlider.onValueChanged.RemoveAllListeners();
            _IntSlider.onValueChanged.AddListener((v) =>
            {
                ce.Tree?.SetVariableValue("XLIntense", v);
            });
        }
    }
}
