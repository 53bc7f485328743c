/*
 * A smoothed orthographic camera follows the current hero. When no living hero is followed, it
 * picks the first living one from the game manager's Heros list. Awake publishes the component
 * through the static Instance.
 */
using UnityEngine;

public class ControlCamera : MonoBehaviour
{
    public static ControlCamera Instance;
    public float followSpeed = 2f;
    Transform PlayerTransform;
    CtrlUnit _CurHero;
    Vector2 targetPosition;
    public CtrlUnit CurHero { get => _CurHero; set => _CurHero = value; }
    public float Size { get => _Size; set => _Size = value; }
    float _Size = 6;

    private void Awake()
    {
        Instance = this;
    }

    void LateUpdate()
    {
        // SmoothStep eases the orthographic size toward Size. Its t value grows with frame time
        // and is capped at 1.
        Camera.main.orthographicSize = Mathf.SmoothStep(Camera.main.orthographicSize, Size, Time.deltaTime * 10);

        if (CurHero != null && !CurHero.IsDead)
        {
            targetPosition.x = PlayerTransform.position.x;
            targetPosition.y = PlayerTransform.position.y;

            transform.position = Vector2.Lerp(transform.position, targetPosition, followSpeed * Time.deltaTime);
            // The Lerp runs on Vector2 values and drops z, so z is pushed back by 10 to keep the
            // camera in front of the 2D scene.
            transform.position += Vector3.back * 10;
        }
        else if (CtrlGameManager.Instance.Heros.Count > 0)
        {
            for (int i = 0; i < CtrlGameManager.Instance.Heros.Count; i++)
            {
                // The search also assigns dead heroes. If every hero is dead it ends on the last
                // one, and the search runs again next frame.
                CurHero = CtrlGameManager.Instance.Heros[i];
                if (!CurHero.IsDead)
                {
                    PlayerTransform = CtrlGameManager.Instance.Heros[i].transform;
                    break;
                }
            }
        }
    }

    public void SetTarget(CtrlUnit cu)
    {
        CurHero = cu;
        // For a dead unit, PlayerTransform is kept as it was, and LateUpdate goes on to look for a
        // living hero.
        if (!CurHero.IsDead)
            PlayerTransform = cu.transform;
    }
}
