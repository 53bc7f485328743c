/*
 * Each time this pooled coin is enabled it takes a random value and a sideways push, then pays
 * that value once to the first CtrlUnit it touches and goes back to the "_Items" pool.
 */
using UnityEngine;

public class ControlCoin : MonoBehaviour
{
    int price = 1;
    private Rigidbody2D rb;
    private bool IsAct;
    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();

    }
    private void OnEnable()
    {
        // The integer Range overload excludes its upper bound, so price is 5 to 14.
        price = UnityEngine.Random.Range(5, 15);
        Vector2 v = new Vector2(UnityEngine.Random.Range(-15f, 15f), 0);
        // Reset here because pooled coins are enabled again after being collected.
        IsAct = false;
        rb.AddForce(v, ForceMode2D.Impulse);
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        OnTriggerEnter2D(collision);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (IsAct == false && collision.gameObject.GetComponent<CtrlUnit>())
        {
            // Set before paying so repeated Enter or Stay calls cannot pay twice.
            IsAct = true;
            collision.gameObject.GetComponent<CtrlUnit>().Money += price;
            PoolManager.PoolsArray["_Items"].RecoverGameObject(gameObject);
        }
    }
}
