using TMPro;
using UnityEngine;

/// <summary>
/// Speech bubble that follows its target and goes back to "_Items" after a few seconds.
/// </summary>
public class ChatBubble : MonoBehaviour
{
    public TextMeshPro BubbleText;
    Transform _Target;
    float _LifeTime;

    public void InitMessage(Transform target, string text)
    {
        _Target = target;
        BubbleText.text = text;
        _LifeTime = 3;
    }

    void LateUpdate()
    {
        if (_Target)
            transform.position = _Target.position + Vector3.up * 2;
        _LifeTime -= Time.deltaTime;
        if (_LifeTime <= 0)
            PoolManager.PoolsArray["_Items"].RecoverGameObject(gameObject);
    }
}
