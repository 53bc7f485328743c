/*
 * Fills one chat row with a name, the message text and the local time at the moment InitMessage
 * runs.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace View
{
    public class ChatItem : MonoBehaviour
    {
        public TMP_Text NameText;
        public TMP_Text TimestampText;
        public Text ContentText;

        public void InitMessage(string name, string content)
        {
            NameText.text = name;
            ContentText.text = content;
            TimestampText.text = System.DateTime.Now.ToString();
        }
    }
}
