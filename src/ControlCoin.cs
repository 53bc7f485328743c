using UnityEngine;

public class ControlCoin : MonoBehaviour
{
    int price = 1;
    private Rigidbody2D rb;
    private bool IsAct;
    private Vector2 v;
    private void Awake()
    {
        this.rb = this.GetComponent<Rigidbody2D>();

    }
    private void OnEnable()
    {
        // Integer Range excludes 15, so price is 5 to 14.
        this.price = UnityEngine.Random.Range(5, 15);
        this.v = new Vector2(UnityEngine.Random.Range(-15f, 15f), 0);
        this.IsAct = false;
        this.rb.AddForce(v, ForceMode2D.Impulse);
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        // Forwarding lets a unit already overlapping on enable still collect.
        this.OnTriggerEnter2D(collision);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (this.IsAct == false && collision.gameObject.GetComponent<CtrlUnit>())
        {
            // Set first so repeated trigger calls pay only once.
            IsAct = true;
            collision.gameObject.GetComponent<CtrlUnit>().Money += this.price;
            PoolManager.PoolsArray["_Items"].RecoverGameObject(this.gameObject);
        }
    }
}
