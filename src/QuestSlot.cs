using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A quest button: a click runs QuestACT, which a Button does only while interactable (IsAct).
/// </summary>
public class QuestSlot : MonoBehaviour
{
    public UnityAction QuestACT;
    public TextMeshProUGUI RecordText;
    public bool IsAct { set => GetComponent<Button>().interactable = value; }

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() => QuestACT?.Invoke());
    }

    public void SetText(int record)
    {
        RecordText.text = record + "";
    }
}
